/*
 * Prism event whose payload is a WPF Visibility value for subscribers.
 */
using Prism.Events;
using System.Windows;

namespace SharedStructure.PubSubEvent
{
    public class ShowNotificationViewEvent : PubSubEvent<Visibility> { }
}

/*
 * Fully qualified because, inside this namespace, the bare name PubSubEvent resolves to the
 * namespace.
 */
using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    public class CloseEvent : Prism.Events.PubSubEvent { }
}

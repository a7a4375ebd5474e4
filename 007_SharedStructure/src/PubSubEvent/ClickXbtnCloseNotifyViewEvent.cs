/*
 * Prism event carrying a single int payload to its subscribers.
 */
using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    public class ClickXbtnCloseNotifyViewEvent : PubSubEvent<int> { }
}

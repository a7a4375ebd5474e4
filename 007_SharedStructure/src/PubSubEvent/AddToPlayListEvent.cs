/*
 * Prism event whose payload is an untyped object, so subscribers must cast it.
 */
using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    public class AddToPlayListEvent : PubSubEvent<object> { }
}

/*
 * Prism event carrying a bool array whose length and meaning publishers decide.
 */
using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    public class LocalMusicStringVisibilityEvent : PubSubEvent<bool[]> { };
}

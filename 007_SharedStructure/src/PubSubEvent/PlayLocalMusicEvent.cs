/*
 * Prism event carrying a string-keyed dictionary of untyped values to subscribers.
 */
using System.Collections.Generic;
using Prism.Events;
namespace SharedStructure.PubSubEvent
{
   public class PlayLocalMusicEvent:PubSubEvent<Dictionary<string,object>>
    {
    }
}

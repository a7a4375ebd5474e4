using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    /// <summary>
    /// 播放下一首事件
    /// </summary>
    public class PlayNextEvent : Prism.Events.PubSubEvent
    {
    }
}

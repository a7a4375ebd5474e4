using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    /// <summary>
    /// 小红点显示事件
    /// </summary>
    public class RedDotShowEvent : PubSubEvent<bool>
    {
    }
}

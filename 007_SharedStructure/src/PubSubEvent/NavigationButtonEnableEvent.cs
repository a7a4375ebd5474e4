using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    /// <summary>
    /// 导航按钮启用事件
    /// </summary>
    public class NavigationButtonEnableEvent : PubSubEvent<bool[]>
    {
    }
}

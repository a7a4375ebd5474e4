using System.Windows;
using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    /// <summary>
    /// Shell页面遮罩显隐事件
    /// </summary>
    public class ShellMaskVisibilityEvent : PubSubEvent<Visibility>
    {
    }
}

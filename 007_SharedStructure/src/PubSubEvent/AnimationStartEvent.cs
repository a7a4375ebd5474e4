using System.Windows;
using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    /// <summary>
    /// 启动页出现
    /// </summary>
    public class AnimationStartEvent : PubSubEvent<Visibility>
    {
    }
}

using System.Windows;
using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    /// <summary>
    /// 显示音乐页专用加载等待页面
    /// </summary>
    public class ShowLoadingPageEvent : PubSubEvent<Visibility>
    {
    }
}

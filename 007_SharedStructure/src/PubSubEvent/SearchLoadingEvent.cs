using System.Windows;
using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    /// <summary>
    /// 搜索加载事件
    /// </summary>
    public class SearchLoadingEvent : PubSubEvent<Visibility>
    {
    }
}

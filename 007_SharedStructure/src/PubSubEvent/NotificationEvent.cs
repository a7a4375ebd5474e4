using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    /// <summary>
    /// 刷新服务拿到通知
    /// </summary>
    public class NotificationEvent : Prism.Events.PubSubEvent
    {
    }
}

using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    /// <summary>
    /// 刷新会员中心
    /// </summary>
    public class RefreshMemberCenterEvent : Prism.Events.PubSubEvent
    {
    }
}

using Prism.Events;

namespace SharedStructure.PubSubEvent
{
    /// <summary>
    /// 显示播放列表界面事件
    /// </summary>
    public class ShowPlayMusicListEvent : Prism.Events.PubSubEvent
    {
    }
}

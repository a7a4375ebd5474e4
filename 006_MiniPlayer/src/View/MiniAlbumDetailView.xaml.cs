using System.Windows.Controls;

namespace MiniPlayer.View
{
    /// <summary>
    /// 正在播放: the content of the now-playing window, over the player's view model.
    /// </summary>
    public partial class MiniAlbumDetailView : UserControl
    {
        public MiniAlbumDetailView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind of the player bar; it only loads its XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace MiniPlayer.View
{
    /// <summary>
    /// 迷你播放器
    /// </summary>
    public partial class MiniPlayerView : UserControl
    {
        public MiniPlayerView()
        {
            InitializeComponent();
        }
    }
}

/*
 * User control code-behind holding no logic; constructing it just loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace SyneRix.View
{
    /// <summary>
    /// PlayMusicListView.xaml 的交互逻辑
    /// </summary>
    public partial class PlayMusicListView : UserControl
    {
        public PlayMusicListView()
        {
            InitializeComponent();
        }
    }
}

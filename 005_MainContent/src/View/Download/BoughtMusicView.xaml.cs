/*
 * Code-behind for a user control; construction only calls InitializeComponent to build it from
 * XAML.
 */
using System.Windows.Controls;

namespace MainContent.View.Download
{
    /// <summary>
    /// BoughtMusicView.xaml 的交互逻辑
    /// </summary>
    public partial class BoughtMusicView : UserControl
    {
        public BoughtMusicView()
        {
            InitializeComponent();
        }
    }
}

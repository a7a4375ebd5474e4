/*
 * User control code-behind with no code of its own beyond loading the XAML layout.
 */
using System.Windows.Controls;

namespace MainContent.View.Download
{
    /// <summary>
    /// BoughtMusicDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class BoughtMusicDetailView : UserControl
    {
        public BoughtMusicDetailView()
        {
            InitializeComponent();
        }
    }
}

/*
 * User control code-behind whose constructor does nothing except load the control's XAML markup.
 */
using System.Windows.Controls;

namespace MainContent.View.LatestPlay
{
    /// <summary>
    /// LatestPlayView.xaml 的交互逻辑
    /// </summary>
    public partial class LatestPlayView : UserControl
    {
        public LatestPlayView()
        {
            InitializeComponent();
        }
    }
}

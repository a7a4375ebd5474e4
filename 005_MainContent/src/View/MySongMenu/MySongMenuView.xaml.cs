/*
 * Code-behind for a XAML user control; its constructor just loads the markup via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MainContent.View.MySongMenu
{
    /// <summary>
    /// MySongMenuView.xaml 的交互逻辑
    /// </summary>
    public partial class MySongMenuView : UserControl
    {
        public MySongMenuView()
        {
            InitializeComponent();
        }
    }
}

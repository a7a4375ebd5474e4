/*
 * User control code-behind with no behaviour of its own; InitializeComponent builds everything
 * from XAML.
 */
using System.Windows.Controls;

namespace LeftNavigation.View
{
    /// <summary>
    /// LeftNavigationView.xaml 的交互逻辑
    /// </summary>
    public partial class LeftNavigationView : UserControl
    {
        public LeftNavigationView()
        {
            InitializeComponent();
        }
    }
}

/*
 * WPF user control code-behind; the constructor only builds the control from its XAML.
 */
using System.Windows.Controls;

namespace SyneRix.View
{
    /// <summary>
    /// FreeTrailView.xaml 的交互逻辑
    /// </summary>
    public partial class FreeTrailView : UserControl
    {
        public FreeTrailView()
        {
            InitializeComponent();
        }
    }
}

/*
 * WPF user control code-behind that holds no logic; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace MainContent.View.LatestPlay
{
    /// <summary>
    /// LatestPlayBatchManagementView.xaml 的交互逻辑
    /// </summary>
    public partial class LatestPlayBatchManagementView : UserControl
    {
        public LatestPlayBatchManagementView()
        {
            InitializeComponent();
        }
    }
}

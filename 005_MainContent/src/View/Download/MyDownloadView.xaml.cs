/*
 * User control code-behind; the constructor just builds the control from its XAML markup.
 */
using System.Windows.Controls;

namespace MainContent.View.Download
{
    /// <summary>
    /// MyDownloadView.xaml 的交互逻辑
    /// </summary>
    public partial class MyDownloadView : UserControl
    {
        public MyDownloadView()
        {
            InitializeComponent();
        }
    }
}

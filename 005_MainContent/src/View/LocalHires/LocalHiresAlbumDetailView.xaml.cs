/*
 * User control code-behind with no behaviour; constructing it just builds the control from its
 * XAML.
 */
using System.Windows.Controls;

namespace MainContent.View.LocalHires
{
    /// <summary>
    /// LocalHiresAlbumDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class LocalHiresAlbumDetailView : UserControl
    {
        public LocalHiresAlbumDetailView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the album batch view; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MainContent.View.MyCollection
{
    /// <summary>
    /// AlbumBatchManagementView.xaml 的交互逻辑
    /// </summary>
    public partial class AlbumBatchManagementView : UserControl
    {
        public AlbumBatchManagementView()
        {
            InitializeComponent();
        }
    }
}

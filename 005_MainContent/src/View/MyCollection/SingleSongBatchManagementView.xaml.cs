/*
 * Code-behind for the single-song batch view; the constructor only loads its markup through
 * InitializeComponent, nothing else.
 */
using System.Windows.Controls;

namespace MainContent.View.MyCollection
{
    /// <summary>
    /// SingleSongBatchManagementView.xaml 的交互逻辑
    /// </summary>
    public partial class SingleSongBatchManagementView : UserControl
    {
        public SingleSongBatchManagementView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the song-list batch view; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MainContent.View.MyCollection
{
    /// <summary>
    /// SongMenuBatchManagementView.xaml 的交互逻辑
    /// </summary>
    public partial class SongMenuBatchManagementView : UserControl
    {
        public SongMenuBatchManagementView()
        {
            InitializeComponent();
        }
    }
}

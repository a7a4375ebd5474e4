/*
 * Code-behind for a search-result control that only loads its XAML content in the constructor.
 */
using System.Windows.Controls;


namespace MainContent.Controls.Search
{
    /// <summary>
    /// SearchAlbumControl.xaml 的交互逻辑
    /// </summary>
    public partial class SearchAlbumControl : UserControl
    {
        public SearchAlbumControl()
        {
            InitializeComponent();
        }
    }
}

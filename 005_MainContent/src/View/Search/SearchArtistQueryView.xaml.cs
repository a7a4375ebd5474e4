/*
 * Code-behind for a XAML view; the constructor only loads the markup via InitializeComponent.
 */
namespace MainContent.View.Search
{
    /// <summary>
    /// 音乐人搜索结果
    /// </summary>
    public partial class SearchArtistQueryView
    {
        public SearchArtistQueryView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML view; the constructor just calls InitializeComponent.
 */
namespace MainContent.View.Search
{
    /// <summary>
    /// 搜索结果
    /// </summary>
    public partial class SearchMainView
    {
        public SearchMainView()
        {
            InitializeComponent();
        }
    }
}

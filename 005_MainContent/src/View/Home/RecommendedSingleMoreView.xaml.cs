/*
 * Code-behind with no logic; construction only builds the view from XAML.
 */
namespace MainContent.View.Home
{
    /// <summary>
    /// 单曲推荐更多
    /// </summary>
    public partial class RecommendedSingleMoreView
    {
        public RecommendedSingleMoreView()
        {
            InitializeComponent();
        }
    }
}

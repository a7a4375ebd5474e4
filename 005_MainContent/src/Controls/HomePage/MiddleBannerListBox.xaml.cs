/*
 * Control code-behind; constructing it only loads the layout defined in XAML.
 */
namespace MainContent.Controls.HomePage
{
    /// <summary>
    /// 首页中部Banner.
    /// </summary>
    public partial class MiddleBannerListBox
    {
        public MiddleBannerListBox()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind that adds no behaviour; InitializeComponent builds the control from XAML.
 */
namespace MainContent.Controls.HomePage
{
    /// <summary>
    /// 首页推荐歌单.
    /// </summary>
    public partial class SongMenuListBox
    {
        public SongMenuListBox()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace MainContent.Controls.AlbumDetail
{
    /// <summary>
    /// 专辑详情的歌曲、简介与评论
    /// </summary>
    public partial class AlbumDetailTabCtrl
    {
        public AlbumDetailTabCtrl()
        {
            InitializeComponent();
        }

        private void Tab_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The song lists inside the tabs raise SelectionChanged too; only the tab control's own
            // switch is left unhandled for the tab command.
            if (e.Source.GetType() != typeof(TabControl))
            {
                e.Handled = true;
            }
        }
    }
}

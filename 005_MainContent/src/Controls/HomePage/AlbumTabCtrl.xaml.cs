namespace MainContent.Controls.HomePage
{
    /// <summary>
    /// 首页专辑: new releases and recommended albums.
    /// </summary>
    public partial class AlbumTabCtrl
    {
        public AlbumTabCtrl()
        {
            InitializeComponent();
        }
    }
}

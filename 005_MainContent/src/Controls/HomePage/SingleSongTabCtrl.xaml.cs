namespace MainContent.Controls.HomePage
{
    /// <summary>
    /// 首页单曲: recommended songs and the day, week and month charts.
    /// </summary>
    public partial class SingleSongTabCtrl
    {
        public SingleSongTabCtrl()
        {
            InitializeComponent();
        }
    }
}

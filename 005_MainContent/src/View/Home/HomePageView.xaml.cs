using System.Windows;
using System.Windows.Controls;
using MainContent.ViewModel.Home;

namespace MainContent.View.Home
{
    /// <summary>
    /// 首页
    /// </summary>
    public partial class HomePageView
    {
        public HomePageView()
        {
            InitializeComponent();
            // Row 0 and one row per section the layout can name: latestReleaseAlbum,
            // recommendedMusiclist, hotDayMusic, commonColumn1-15 and middleBanners1-15.
            for (int i = 0; i < 34; i++)
            {
                HomeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            // The view model asked for the page while InitializeComponent auto-wired it, and its
            // reply builds the sections on this thread, so the grid is handed over here, before
            // that can run (Loaded may come after the reply).
            (DataContext as HomePageViewModel)?.LayoutCommand.Execute(HomeGrid);
        }
    }
}

/*
 * Starts the WPF application through Prism's Unity bootstrapper. It adds four modules to the
 * module catalog, pairs view types with view model types for Prism's view-model locator, then
 * resolves Shell from the container and shows it as the main window. Prism's Run calls these
 * overrides in a fixed order: the catalog and the locator are set up before the shell is created
 * and shown, and the listed modules are initialized after that. Views that ask for their view
 * model automatically therefore already find their pairing.
 */
using MiniPlayer;
using MiniPlayer.View;
using MiniPlayer.ViewModel;
using System.Windows;
using Prism.Modularity;
using Prism.Unity;
using Prism.Mvvm;
using CommonServiceLocator;
using LeftNavigation;
using TopActionBar;

using LeftNavigation.View;
using TopActionBar.View;
using LeftNavigation.ViewModel;
using TopActionBar.ViewModel;
using SyneRix.View;
using SyneRix.ViewModel;
using MainContent;
using MainContent.View;
using MainContent.ViewModel;
using MainContent.View.Home;
using MainContent.ViewModel.Home;
// MainContent.ViewModel and .Home both hold a HomePageViewModel; the home page uses the latter.
using HomePageViewModel = MainContent.ViewModel.Home.HomePageViewModel;
using MainContent.View.LocalHires;
using MainContent.ViewModel.LocalHires;
using MainContent.View.Search;
using MainContent.ViewModel.Search;
using MainContent.ViewModel.MySongMenu;
using MainContent.View.LatestPlay;
using MainContent.ViewModel.LatestPlay;
using MainContent.View.MyCollection;
using MainContent.ViewModel.MyCollection;
using MainContent.View.MySongMenu;
using MainContent.View.Coupon;
using MainContent.ViewModel.Coupon;
using MainContent.ViewModel.Setting;
using MainContent.View.Setting;
using MainContent.View.MemberCenter;
using MainContent.ViewModel.MemberCenter;
using MainContent.View.Download;
using MainContent.ViewModel.Download;

namespace SyneRix
{
    /// <summary>
    /// The base class owns the Unity container and calls the overrides below, so none of them is
    /// called directly.
    /// </summary>
    class Bootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// The service locator is pointed at the Unity container by the base bootstrapper, so
        /// Shell's constructor dependencies are injected. The returned object becomes the Shell
        /// property read in InitializeShell.
        /// </summary>
        protected override DependencyObject CreateShell()
        {
            return ServiceLocator.Current.GetInstance<Shell>();
        }
        protected override void InitializeShell()
        {
            base.InitializeShell();

            // The cast assumes Shell is a Window; any other DependencyObject throws
            // InvalidCastException here. From this point App.Current.MainWindow refers to the
            // shell.
            App.Current.MainWindow = (Window)Shell;
            App.Current.MainWindow.Show();
        }
        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();

            // AddModule(Type) is reached by casting the base catalog to ModuleCatalog. The modules
            // are only added here; their initialization runs after the shell has been shown.
            var catalog = (ModuleCatalog)ModuleCatalog;
            catalog.AddModule(typeof(MiniPlayerModule));
            catalog.AddModule(typeof(TopActionBarModule));
            catalog.AddModule(typeof(LeftNavigatonModule));
            catalog.AddModule(typeof(MainContentModule));
        }
        protected override void ConfigureViewModelLocator()
        {
            // The base call goes first because it sets the default view-model factory to resolve
            // through the container. View models such as ShellViewModel then receive constructor
            // arguments like IEventAggregator.
            base.ConfigureViewModelLocator();

            // Each Register maps a view type to the view model type the locator creates when that
            // view asks for one automatically. A view not listed here is left to Prism's
            // name-based lookup.
            ViewModelLocationProvider.Register<MiniPlayerView, MiniPlayerViewModel>();
            ViewModelLocationProvider.Register<Shell, ShellViewModel>();
            ViewModelLocationProvider.Register<PlayMusicListView, PlayMusicListViewModel>();
            ViewModelLocationProvider.Register<FreeTrailView, FreeTrailViewModel>();
            ViewModelLocationProvider.Register<TopActionBarView, TopActionBarViewModel>();
            ViewModelLocationProvider.Register<LeftNavigationView, LeftNavigationViewModel>();
            ViewModelLocationProvider.Register<MainContentTabControlView, MainContentTabControlViewModel>();
            ViewModelLocationProvider.Register<RankingView, RankingViewModel>();
            ViewModelLocationProvider.Register<CategoryView, CategoryViewModel>();
            ViewModelLocationProvider.Register<HomePageView, HomePageViewModel>();
            ViewModelLocationProvider.Register<RecommendedSingleMoreView, RecommendedSingleMoreViewModel>();
            ViewModelLocationProvider.Register<AlbumDetailView, AlbumDetailViewModel>();
            ViewModelLocationProvider.Register<LocalHiresMainView, LocalHiresMainViewModel>();
            ViewModelLocationProvider.Register<SongMenuView, SongMenuViewModel>();
            ViewModelLocationProvider.Register<MusicListDetailView, MusicListDetailViewModel>();
            ViewModelLocationProvider.Register<RankingDetailView, RankingDetailViewModel>();
            ViewModelLocationProvider.Register<LocalHiresAlbumDetailView, LocalHiresAlbumDetailViewModel>();
            ViewModelLocationProvider.Register<LocalHiresArtistDetailView, LocalHiresArtistDetailViewModel>();
            ViewModelLocationProvider.Register<SearchMainView, SearchMainViewModel>();
            ViewModelLocationProvider.Register<LatestPlayView, LatestPlayViewModel>();
            ViewModelLocationProvider.Register<LatestPlayBatchManagementView, LatestPlayBatchManagementViewModel>();
            ViewModelLocationProvider.Register<MyCollectionMainView, MyCollectionMainViewModel>();
            ViewModelLocationProvider.Register<SingleSongBatchManagementView, SingleSongBatchManagementViewModel>();
            ViewModelLocationProvider.Register<AlbumBatchManagementView, AlbumBatchManagementViewModel>();
            ViewModelLocationProvider.Register<SongMenuBatchManagementView, SongMenuBatchManagementViewModel>();
            ViewModelLocationProvider.Register<SongMenuMultiSelectionView, SongMenuMultiSelectionViewModel>();
            ViewModelLocationProvider.Register<ShowMoreAlbumView, ShowMoreAlbumViewModel>();
            ViewModelLocationProvider.Register<CouponView, CouponViewModel>();
            ViewModelLocationProvider.Register<NotificationView, NotificationViewModel>();
            ViewModelLocationProvider.Register<SettingView, SettingViewModel>();
            ViewModelLocationProvider.Register<MySongMenuView, MySongMenuViewModel>();
            ViewModelLocationProvider.Register<SearchArtistQueryView, SearchArtistQueryViewModel>();
            ViewModelLocationProvider.Register<MemberCenterView, MemberCenterViewModel>();
            ViewModelLocationProvider.Register<CouponView, CouponViewModel>();
            ViewModelLocationProvider.Register<BoughtMusicView, BoughtMusicViewModel>();
            ViewModelLocationProvider.Register<BoughtMusicDetailView, BoughtMusicDetailViewModel>();
            ViewModelLocationProvider.Register<MyDownloadView, MyDownloadViewModel>();
        }
    }
}

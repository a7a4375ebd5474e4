/*
 * Plugs the main content area into a Prism application: when the module loader calls Initialize,
 * each page view of the main content area is attached to the region named "MainContentRegion", and
 * the region is then navigated to the tab-control view so it opens on that page. The region
 * manager and Unity container arrive through constructor injection and are kept in read-only
 * fields. The region name string is the only link between this module and the shell that hosts the
 * region, so the two must match exactly.
 */
using Prism.Modularity;
using Prism.Regions;
using Unity;
using System.Windows;
using MainContent.View;
using MainContent.View.Download;
using MainContent.View.Search;
using MainContent.View.LocalHires;
using MainContent.View.MyCollection;
using MainContent.View.Setting;
using System.Data.SQLite;
using MainContent.View.MySongMenu;
using MainContent.View.LatestPlay;
using MainContent.View.Coupon;
using MainContent.View.MemberCenter;
using MainContent.ViewModel.Coupon;
using MainContent.ViewModel.Download;
using MainContent.View.Home;

namespace MainContent
{
    public class MainContentModule : IModule
    {
        /// <summary>
        /// Initialize uses this both to register the views and to request the first navigation.
        /// </summary>
        private readonly IRegionManager regionManager;
        private readonly IUnityContainer container;

        /// <summary>
        /// Prism creates the module through the container, which supplies both arguments; the
        /// constructor only stores them.
        /// </summary>
        public MainContentModule(IRegionManager regionManager, IUnityContainer container) {
            this.regionManager = regionManager;
            this.container = container;
        }

        public void Initialize()
        {
            //注入主内容区域
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(MainContentTabControlView));
            // Registering a type rather than an instance lets Prism resolve each view and its
            // dependencies through the container when the region is created.
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(AlbumDetailView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(LocalHiresMainView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(MusicListDetailView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(RankingDetailView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(LocalHiresAlbumDetailView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(LocalHiresArtistDetailView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(SearchMainView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(LatestPlayView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(LatestPlayBatchManagementView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(MyCollectionMainView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(SingleSongBatchManagementView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(AlbumBatchManagementView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(SongMenuBatchManagementView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(SongMenuMultiSelectionView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(ShowMoreAlbumView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(SettingView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(MySongMenuView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(SearchArtistQueryView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(MemberCenterView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(CouponView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(RecommendedSingleMoreView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(MyDownloadView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(BoughtMusicView));
            regionManager.RegisterViewWithRegion("MainContentRegion", typeof(BoughtMusicDetailView));

            // This runs after every registration so the target view is already known to the
            // region. The string must equal the view's name, or Prism cannot match it to a page.
            regionManager.RequestNavigate("MainContentRegion", "MainContentTabControlView");
        }
    }
}

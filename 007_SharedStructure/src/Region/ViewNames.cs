/*
 * String constants holding view names, one per view. Each value matches its field name, so code
 * that uses the constant and code that looks a view up by the literal string resolve to the same
 * key.
 */
namespace SharedStructure.Region
{
    public static class ViewNames
    {
        /// <summary>
        /// Changing a value breaks any lookup that still uses the old string literal. Code that
        /// refers to the constant follows the change automatically.
        /// </summary>
        public const string AlbumDetailView = "AlbumDetailView";
        public const string MainContentTabControlView = "MainContentTabControlView";
        public const string LocalHiresMainView = "LocalHiresMainView";
        public const string LeftNavigationView = "LeftNavigationView";
        public const string MusicListDetailView = "MusicListDetailView";
        public const string RankingView = "RankingView";
        public const string SettingView = "SettingView";
        public const string MemberCenterView = "MemberCenterView";
        public const string RankingDetailView = "RankingDetailView";
        public const string LocalHiresAlbumDetailView = "LocalHiresAlbumDetailView";
        public const string LocalHiresArtistDetailView = "LocalHiresArtistDetailView";
        public const string SearchMainView = "SearchMainView";
        public const string LatestPlayView = "LatestPlayView";
        /// <summary>
        /// These are plain strings like the rest, so the compiler cannot check that a view is
        /// actually registered under any of them.
        /// </summary>
        public const string LatestPlayBatchManagementView = "LatestPlayBatchManagementView";
        public const string MyCollectionMainView = "MyCollectionMainView";
        public const string SingleSongBatchManagementView = "SingleSongBatchManagementView";
        public const string AlbumBatchManagementView = "AlbumBatchManagementView";
        public const string SongMenuBatchManagementView = "SongMenuBatchManagementView";
        public const string SongMenuMultiSelectionView = "SongMenuMultiSelectionView";
        public const string ShowMoreAlbumView = "ShowMoreAlbumView";
        public const string MySongMenuView = "MySongMenuView";
        public const string SearchArtistQueryView = "SearchArtistQueryView";
        public const string CouponView = "CouponView";
        public const string RecommendedSingleMoreView = "RecommendedSingleMoreView";
        public const string BoughtMusicView = "BoughtMusicView";
        public const string MyDownloadView = "MyDownloadView";
        /// <summary>
        /// Adding a view means adding a constant here and registering the view under exactly the
        /// same string.
        /// </summary>
        public const string BoughtMusicDetailView = "BoughtMusicDetailView";
    }
}

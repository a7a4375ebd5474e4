namespace SharedStructure.Region
{
    /// <summary>
    /// Region导航参数名字定义类
    /// </summary>
    public class NavigationParaKeys
    {
        /// <summary>
        /// 专辑详情的参数名定义
        /// </summary>
        public const string NavPara_AlbumDetailViewModel = "albumId";

        /// <summary>
        /// 歌单详情的参数名定义
        /// </summary>
        public const string NavPara_SongMenuMoreViewModel = "musiclistId";

        /// <summary>
        /// 本地Hires专辑详情的参数名定义
        /// </summary>
        public const string NavPara_LocalHiresAlbum = "localHiresAlbum";

        /// <summary>
        /// 本地Hires音乐人详情的参数名定义
        /// </summary>
        public const string NavPara_LocalHiresArtist = "localHiresArtist";

        /// <summary>
        /// 收藏单曲批量管理的参数名定义
        /// </summary>
        public const string NavPara_MyCollectionSingleSongBatchManagement = "collectedSingleList";

        /// <summary>
        /// 收藏专辑批量管理的参数名定义
        /// </summary>
        public const string NavPara_MyCollectionAlbumBatchManagement = "collectedAlbumList";

        /// <summary>
        /// 收藏歌单批量管理的参数名定义
        /// </summary>
        public const string NavPara_MyCollectionSongMenuBatchManagement = "collectedSongMenuList";

        /// <summary>
        /// 最近播放的参数名定义
        /// </summary>
        public const string NavPara_LatestPlayList = "latestPlayList";

        /// <summary>
        /// 歌单多选的参数名定义
        /// </summary>
        public const string NavPara_SongMenuMultiSelection = "songMenuMultiSelection";

        /// <summary>
        /// 显示更多专辑的参数名定义
        /// </summary>
        public const string NavPara_ShowMoreAlbum = "showMoreAlbum ";

        /// <summary>
        /// 我的歌单详情的参数名定义
        /// </summary>
        public const string NavPara_MySongMenuDetail = "mySongMenuDetail";
    }
}

/*
 * Shows the signed-in user's collected songs, albums and song lists, loaded by three separate
 * requests each time the page is entered. Each list is replaced only when its request reports code
 * "1", so a failed load keeps what was there. Batch-management buttons navigate
 * "MainContentRegion" to a batch view and hand it one of these collections. Play-all rebuilds the
 * shared play queue from the collected songs under the base's LockList and then publishes the
 * first song's id. Removals from the lists, whether from unfollowing here or through the base's
 * album and song-list hooks, are run on the UI dispatcher because they come from request
 * continuations.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.CommonData;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using SharedStructure.Region;

namespace MainContent.ViewModel.MyCollection
{
    /// <summary>
    /// 我的收藏: the collected songs, albums and song lists of the signed-in user. Playing,
    /// opening and unfollowing an album or a song list go through the base commands; an unfollowed
    /// one leaves its list.
    /// </summary>
    public class MyCollectionMainViewModel : ViewModelBase
    {
        public MyCollectionMainViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {

        }

        /// <summary>
        /// Collected songs; replaced wholesale by OnNavigatedTo and shrunk by
        /// CancelCollectionSongCommand.
        /// </summary>
        private ObservableCollection<CollectedSingleSongItem> _collectedSingleList = new ObservableCollection<CollectedSingleSongItem>();
        public ObservableCollection<CollectedSingleSongItem> CollectedSingleList
        {
            get { return _collectedSingleList; }
            set { SetProperty(ref _collectedSingleList, value); }
        }

        /// <summary>
        /// Collected albums; AlbumUnfollowed removes entries from it.
        /// </summary>
        private ObservableCollection<CollectedAlbumItem> _collectedAlbumList = new ObservableCollection<CollectedAlbumItem>();
        public ObservableCollection<CollectedAlbumItem> CollectedAlbumList
        {
            get { return _collectedAlbumList; }
            set { SetProperty(ref _collectedAlbumList, value); }
        }

        /// <summary>
        /// Collected song lists; MusicListUnfollowed removes entries from it.
        /// </summary>
        private ObservableCollection<CollectedSongMenuItem> _collectedSongMenuList = new ObservableCollection<CollectedSongMenuItem>();
        public ObservableCollection<CollectedSongMenuItem> CollectedSongMenuList
        {
            get { return _collectedSongMenuList; }
            set { SetProperty(ref _collectedSongMenuList, value); }
        }

        /// <summary>
        /// Each of the three batch commands is created once and navigates to its own view with its
        /// own list and key; for example the album one opens "AlbumBatchManagementView" with
        /// CollectedAlbumList.
        /// </summary>
        private ICommand _openSingleSongBatchManagementCmd;
        /// <summary>
        /// 单曲批量管理
        /// </summary>
        public ICommand OpenSingleSongBatchManagementCmd => _openSingleSongBatchManagementCmd ?? (_openSingleSongBatchManagementCmd = new DelegateCommand(() =>
            OpenBatchManagement("SingleSongBatchManagementView", NavigationParaKeys.NavPara_MyCollectionSingleSongBatchManagement, CollectedSingleList)));

        private ICommand _openAlbumBatchManagementCmd;
        /// <summary>
        /// 专辑批量管理
        /// </summary>
        public ICommand OpenAlbumBatchManagementCmd => _openAlbumBatchManagementCmd ?? (_openAlbumBatchManagementCmd = new DelegateCommand(() =>
            OpenBatchManagement("AlbumBatchManagementView", NavigationParaKeys.NavPara_MyCollectionAlbumBatchManagement, CollectedAlbumList)));

        private ICommand _openSongMenuBatchManagementCmd;
        /// <summary>
        /// 歌单批量管理
        /// </summary>
        public ICommand OpenSongMenuBatchManagementCmd => _openSongMenuBatchManagementCmd ?? (_openSongMenuBatchManagementCmd = new DelegateCommand(() =>
            OpenBatchManagement("SongMenuBatchManagementView", NavigationParaKeys.NavPara_MyCollectionSongMenuBatchManagement, CollectedSongMenuList)));

        /// <summary>
        /// The collection object itself goes into the parameters, not a copy, so the batch page
        /// works on the same instance this page shows.
        /// </summary>
        private void OpenBatchManagement(string view, string key, object list)
        {
            var p = new NavigationParameters();
            p.Add(key, list);
            RegionManager.RequestNavigate("MainContentRegion", view, p);
        }

        private ICommand _playAllCollectedCmd;
        /// <summary>
        /// 全部播放: the collected songs become the queue and the first one plays.
        /// </summary>
        public ICommand PlayAllCollectedCmd => _playAllCollectedCmd ?? (_playAllCollectedCmd = new DelegateCommand(() =>
            {
                // An empty list returns early, which also keeps PlayListSource[0] below from being
                // read on an empty queue.
                if (CollectedSingleList.Count == 0)
                {
                    return;
                }
                // PlayListSource and RandomList are cleared and refilled inside one lock on
                // LockList, so other code taking the same lock never sees one list rebuilt and the
                // other not.
                lock (LockList)
                {
                    PlayListSource.Clear();
                    RandomList.Clear();
                    foreach (var song in CollectedSingleList)
                    {
                        // Every entry is marked isfollow "true" because each of these songs is
                        // collected; the same object is added to both lists.
                        var playListModel = new PlayListModel()
                        {
                            isfollow = "true",
                            album = song.albumName,
                            artist = song.artist,
                            icon = song.icon,
                            musicId = song.musicId,
                            name = song.name
                        };
                        PlayListSource.Add(playListModel);
                        RandomList.Add(playListModel);
                    }
                }
                // Runs after the lock is released; with three collected songs the queue holds
                // those three in list order and the first one's musicId is published.
                EventAggregator.GetEvent<PlayEvent>().Publish(PlayListSource[0].musicId);
                ShowCurrentPlay();
            }));

        private ICommand _cancelCollectionSongCommand;
        /// <summary>
        /// 取消收藏单曲: on success the song leaves the list.
        /// </summary>
        public ICommand CancelCollectionSongCommand => _cancelCollectionSongCommand ?? (_cancelCollectionSongCommand = new DelegateCommand<CollectedSingleSongItem>(song =>
            {
                // Sends isFollow 0 for this song; the list is only changed once the server
                // answers.
                HttpFactory.MusicFollow(new MusicFollowRequest()
                {
                    header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId },
                    content = new MusicFollowRequestContent()
                    {
                        isFollow = 0,
                        musicId = song.musicId
                    }
                }).ContinueWith(res =>
                {
                    // Code "1" is the success code; any other code leaves the song in the list and
                    // shows the failure tip.
                    if (res.Result.result.code == "1")
                    {
                        // The continuation may run off the UI thread, so the collection change is
                        // marshalled through the dispatcher.
                        Application.Current.Dispatcher.Invoke(() => CollectedSingleList.Remove(song));
                        ShowTipBox("取消收藏成功!");
                    }
                    else
                    {
                        ShowTipBox("取消收藏失败!");
                    }
                });
            }));

        /// <summary>
        /// Finds the album by Equals on the passed id, so its runtime type must match albumId's;
        /// when nothing matches, Remove(null) finds no entry and the list is unchanged.
        /// </summary>
        protected override void AlbumUnfollowed(object albumId) =>
            Application.Current.Dispatcher.Invoke(() => CollectedAlbumList.Remove(CollectedAlbumList.FirstOrDefault(a => albumId.Equals(a.albumId))));

        /// <summary>
        /// Same lookup as AlbumUnfollowed, against musiclistId of the collected song lists.
        /// </summary>
        protected override void MusicListUnfollowed(object musiclistId) =>
            Application.Current.Dispatcher.Invoke(() => CollectedSongMenuList.Remove(CollectedSongMenuList.FirstOrDefault(l => musiclistId.Equals(l.musiclistId))));

        /// <summary>
        /// Fires three independent requests that can finish in any order; each asks for page 0 with
        /// a page size of 999 and sets only its own list.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // One header object is shared by all three requests.
            var header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId };
            HttpFactory.GetCollectedSingleSongs(new CollectedSingleSongsRequest()
            {
                header = header,
                content = new CollectedSingleSongsRequestContent() { pageNo = 0, pageSize = 999 }
            }).ContinueWith(res =>
            {
                if (res.Result.result.code == "1")
                    CollectedSingleList = res.Result.content.list;
            });
            HttpFactory.GetCollectedAlbums(new CollectedAlbumsRequest()
            {
                header = header,
                content = new CollectedAlbumsRequestContent() { pageNo = 0, pageSize = 999 }
            }).ContinueWith(res =>
            {
                if (res.Result.result.code == "1")
                    CollectedAlbumList = res.Result.content.list;
            });
            HttpFactory.GetCollectedSongMenus(new CollectedSongMenusRequest()
            {
                header = header,
                content = new CollectedSongMenusRequestContent() { pageNo = 0, pageSize = 999 }
            }).ContinueWith(res =>
            {
                if (res.Result.result.code == "1")
                    CollectedSongMenuList = res.Result.content.list;
            });
        }
    }
}

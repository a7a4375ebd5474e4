/*
 * Base view model for the music pages. It holds one static play queue, PlayListSource with its
 * twin RandomList, which all instances share, and exposes bindable commands for queuing, playing,
 * following albums and playlists, navigating and selecting check boxes. Queue commands map several
 * row types to PlayListModel, change both lists under LockList and ask the player to play through
 * PlayEvent. Network commands call HttpFactory, test result code "1" in a continuation on a pool
 * thread, and report through ShowTipBox on the UI dispatcher. Commands that need an account call
 * Login first, which signs in modally, stores the user in SQLite and raises UserLogIn.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using SharedStructure.CommonData;
using SharedStructure.Controls;
using SharedStructure.Delegates;
using SharedStructure.Models;
using SharedStructure.PubSubEvent;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Utilities.AesHelper;
using Utilities.JsonTools;
using Utilities.UiTreeHelper;

namespace SharedStructure.ModelBase
{
    public partial class ViewModelBase : BindableBase, INavigationAware
    {
        /// <summary>
        /// The musicId of the track now playing, shared by all instances. NextPlayCommand reads 0
        /// as nothing playing, and ShowCurrentPlay marks the queue entry that has this id.
        /// </summary>
        protected static int NowPlayId;
        private int _tabSelectIndex;
        /// <summary>
        /// Backing fields for the commands below. Each command is built on the first read of its
        /// property, and that same instance is returned afterwards, so every binding to a property
        /// gets one command.
        /// </summary>
        private ICommand _addToPlayListCommand;
        private ICommand _addToPlaylistSingleCommand;
        private ICommand _imageClickCommand;
        private ICommand _scrollChangedCommand;
        private ICommand _nextPlayCommand;
        private ICommand _playCurrentAlbumCommand;
        private ICommand _playCurrentSongMenuCommand;
        private ICommand _showCurrentSongMenuDetailCommand;
        private ICommand _playMusicCommand;
        private ICommand _doubleClickPlayMusicCommand;
        private ICommand _collectionAlbumCommand;
        private ICommand _cencelCollectionAlbumCommand;
        private ICommand _followMusicListCommand;
        private ICommand _cancelFollowMusicListCommand;
        private ICommand _fullSelectedCommand;
        private ICommand _addToSongMenuCommand;
        private ICommand _showCurrentAlbumDetailCommand;
        private ICommand _itemClickCommand;
        /// <summary>
        /// Static, so every instance shares this one download list.
        /// </summary>
        public static List<FileDownload> downList = new List<FileDownload>();
        /// <summary>
        /// Both start Collapsed. The follow commands set them Visible on success and the unfollow
        /// commands set them Collapsed again, so a view can show an unfollow button after a follow
        /// went through.
        /// </summary>
        private Visibility _cancelFollowAlbum = Visibility.Collapsed;
        private Visibility _cancelFollowMusicList = Visibility.Collapsed;
        /// <summary>
        /// Track ids for AddToSongMenuCommand, which joins them into one comma-separated string.
        /// While the list is empty, that command sends nothing.
        /// </summary>
        protected static List<int> MusicIdList = new List<int>();
        private ICommand _musicMoreCommand;
        /// <summary>
        /// Built from the process working directory, which can differ from the program folder. It
        /// ends in a backslash so a file name can be appended directly.
        /// </summary>
        public static string CachePath = Environment.CurrentDirectory + "\\Cache\\";
        public static GlobalData GlobalData = new GlobalData();

        /// <summary>
        /// Static backing field of PlayListSource: one queue for all view models, created on first
        /// read.
        /// </summary>
        private static ObservableCollection<PlayListModel> _playListSource;
        /// <summary>
        /// These events are static, so a handler added through any instance hears raises from every
        /// instance, and the static event keeps it referenced until it is removed. Login,
        /// LogOutEvent and the small raisers near the end fire them.
        /// </summary>
        public static event UserLogInEventHandler UserLogIn;
        public static event UserLogOutEventHandler UserLogOut;
        public static event ClearPlayListEvent ClearPlayList;
        public static event RefreshGrade RefreshGrade;

        /// <summary>
        /// Per-instance key and IV parts. They are protected and writable, so a derived view model
        /// that changes segmentKey2 or segmentIv2 changes what PlayCurrentAlbumCommand decrypts
        /// with.
        /// </summary>
        protected string mainKey2 = "<MAIN_KEY_PART>";
        protected string segmentKey2 = "<SEGMENT_KEY_PART>";
        protected string segmentIv2 = "<SEGMENT_IV_PART>";

        /// <summary>
        /// Written from the pool-thread continuations of CollectionAlbumCommand and
        /// CancelCollectionAlbumCommand.
        /// </summary>
        public Visibility CancelFollowAlbum
        {
            get => _cancelFollowAlbum;
            set => SetProperty(ref _cancelFollowAlbum, value);
        }

        /// <summary>
        /// Written from the pool-thread continuations of FollowMusicListCommand and
        /// CancelFollowMusicListCommand.
        /// </summary>
        public Visibility CancelFollowMusicList
        {
            get => _cancelFollowMusicList;
            set => SetProperty(ref _cancelFollowMusicList, value);
        }

        /// <summary>
        /// 播放列表
        /// </summary>
        public ObservableCollection<PlayListModel> PlayListSource
        {
            // The getter never returns null because the shared collection is created on first
            // read. Because the field is static, a set replaces the collection for every instance.
            get => _playListSource ?? (_playListSource = new ObservableCollection<PlayListModel>());
            set
            {
                SetProperty(ref _playListSource, value);
            }
        }

        /// <summary>
        /// Per-instance, unlike the queue, so each page keeps its own selected tab.
        /// </summary>
        public int TabSelectIndex
        {
            get => _tabSelectIndex;
            set => SetProperty(ref _tabSelectIndex, value);
        }


        /// <summary>
        /// Adds every checked row of the ListBox to the queue. Row fields are read from named
        /// controls in the item template ("ChkItem", "Isfollow", "Artist", "Name", "Id"), so
        /// renaming those controls in XAML silently skips or breaks rows. Rows without a realized
        /// container (virtualized off screen) give no presenters here and are skipped.
        /// </summary>
        public ICommand AddToPlayListCommand => _addToPlayListCommand ?? (_addToPlayListCommand = new DelegateCommand<ListBox>(list =>
             {
                 // Counts only rows that were actually queued, so the tip at the end appears only
                 // when at least one row was new.
                 int operateCount = 0;
                 foreach (var item in list.Items)
                 {
                     List<ContentPresenter> presenters = UiTreeHelper.FindVisualChild<ContentPresenter>(list.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem);
                     if (presenters == null || presenters.Count == 0) continue;

                     // FindName looks up a named element inside this row's own instance of the
                     // item template, which is why each lookup passes the presenter.
                     DataTemplate tpt = presenters[0].ContentTemplate;
                     // Rows whose box is unchecked, indeterminate or not found are skipped.
                     if (tpt.FindName("ChkItem", presenters[0]) is CheckBox chkItem && chkItem.IsChecked == true)
                     {
                         // Each of these values is null when its named TextBlock is absent from
                         // the template.
                         var isfollow = (tpt.FindName("Isfollow", presenters[0]) as TextBlock)?.Text;
                         var artist = (tpt.FindName("Artist", presenters[0]) as TextBlock)?.Text;
                         var name = (tpt.FindName("Name", presenters[0]) as TextBlock)?.Text;
                         var tempId = (tpt.FindName("Id", presenters[0]) as TextBlock)?.Text;
                         // Convert.ToInt32 returns 0 for a null string and throws FormatException
                         // for text that is not a number, such as "abc".
                         int musicId = Convert.ToInt32(tempId);
                         PlayListModel playListModel = new PlayListModel()
                         {
                             isfollow = isfollow,
                             artist = artist,
                             name = name,
                             musicId = musicId
                         };
                         // Scans the whole queue by musicId. A track that is already queued stays
                         // where it is and is not counted.
                         bool flag = false;
                         foreach (var temp in PlayListSource)
                         {
                             if (temp.musicId == playListModel.musicId)
                             {
                                 flag = true;
                             }
                         }
                         if (!flag)
                         {
                             lock (LockList)
                             {
                                 // Contains uses PlayListModel's own equality rather than musicId.
                                 // It is a second check, taken under the lock.
                                 if (!PlayListSource.Contains(playListModel))
                                 {
                                     PlayListSource.Add(playListModel);
                                     // Appending to both lists in one locked step keeps RandomList
                                     // holding the same items as PlayListSource.
                                     RandomList.Add(playListModel);
                                     operateCount++;
                                 }
                             }
                         }
                     }
                 }

                 if (operateCount != 0)
                 {
                     ShowTipBox("已添加到播放列表！");
                 }
             }));
        /// <summary>
        /// Adds one row to the end of the queue. Each type test below runs on its own, so if an
        /// item matched more than one type, the last matching mapping wins. An item of none of
        /// these types does nothing.
        /// </summary>
        public ICommand AddToPlaylistSingleCommand => _addToPlaylistSingleCommand ?? (_addToPlaylistSingleCommand = new DelegateCommand<dynamic>(item =>
            {
                PlayListModel playList = null;
                // Recommended rows give no artist here, so artist is left empty and the title
                // becomes the name.
                if (item is RecommendedMusicItemsItem recommendedMusicItemsItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = recommendedMusicItemsItem.isfollow,
                        artist = "",
                        name = recommendedMusicItemsItem.title,
                        musicId = recommendedMusicItemsItem.musicId,
                    };
                }
                if (item is GetMusicListDetailMusicListItem getMusicListDetailMusicListItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = getMusicListDetailMusicListItem.isfollow,
                        artist = getMusicListDetailMusicListItem.artist,
                        name = getMusicListDetailMusicListItem.name,
                        musicId = getMusicListDetailMusicListItem.musicId,
                    };
                }
                if (item is LatestPlaySingleSong latestPlaySingleSong)
                {
                    // Only recently played rows carry the free-trial flag and rights into the
                    // queue entry. DoubleClickPlayMusicCommand checks these before it plays a
                    // queue row.
                    playList = new PlayListModel()
                    {
                        isfollow = latestPlaySingleSong.isfollow,
                        artist = latestPlaySingleSong.artist,
                        name = latestPlaySingleSong.name,
                        musicId = latestPlaySingleSong.musicId,
                        isFreeTrail = (bool)latestPlaySingleSong.isFree,
                        rights = latestPlaySingleSong.rights
                    };
                }
                if (item is MusiclistItem musiclistItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = musiclistItem.isfollow,
                        artist = musiclistItem.artist,
                        name = musiclistItem.musicName,
                        musicId = musiclistItem.musicId,
                    };
                }
                if (item is HotMusiclistItem hotMusiclistItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = hotMusiclistItem.isfollow,
                        artist = hotMusiclistItem.artist,
                        name = hotMusiclistItem.musicName,
                        musicId = hotMusiclistItem.musicId,
                    };
                }
                if (item is SearchAllTrackContentItem searchAllTrackContentItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = searchAllTrackContentItem.isfollow,
                        artist = searchAllTrackContentItem.artist,
                        name = searchAllTrackContentItem.name,
                        musicId = searchAllTrackContentItem.musicId,
                    };
                }
                if (item is UserPlaylistDetailItem userPlaylistDetailItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = userPlaylistDetailItem.isfollow,
                        artist = userPlaylistDetailItem.artist,
                        name = userPlaylistDetailItem.name,
                        musicId = userPlaylistDetailItem.musicId,
                    };
                }

                if (item is CollectedSingleSongItem collectedSingleSongItem)
                {
                    // Rows from the collected list are marked as followed with the string "true".
                    playList = new PlayListModel()
                    {
                        isfollow = "true",
                        artist = collectedSingleSongItem.artist,
                        name = collectedSingleSongItem.name,
                        musicId = collectedSingleSongItem.musicId,
                    };
                }
                
                if (playList != null)
                {
                    // For a duplicate musicId, the tip says so, the method returns and the queue
                    // is unchanged.
                    foreach (var temp in PlayListSource)
                    {
                        if (temp.musicId == playList.musicId)
                        {
                            ShowTipBox("播放列表中已存在！");
                            return;
                        }
                    }

                    lock (LockList)
                    {
                        // A new track goes to the end of both lists, inside the same lock that
                        // guards the other queue changes.
                        PlayListSource.Add(playList);
                        RandomList.Add(playList);
                        ShowTipBox("已添加到播放列表！");
                    }
                }
            }));

        /// <summary>
        /// Guards PlayListSource and RandomList together. It is static like both lists, so every
        /// view model takes the same lock over them.
        /// </summary>
        protected static object LockList = new object();
        public static List<PlayListModel> RandomList = new List<PlayListModel>();
        public static bool IsLocalMusic { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="regionManager"></param>
        public ViewModelBase(IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            // The event aggregator carries PlayEvent and AddToPlayListEvent, and the region
            // manager performs page navigation, for the commands below.
            EventAggregator = eventAggregator;
            RegionManager = regionManager;

            // Lets WPF bindings read the two static lists while pool-thread continuations change
            // them, provided every change takes LockList. Each instance registers the same two
            // objects again.
            BindingOperations.EnableCollectionSynchronization(PlayListSource, LockList);
            BindingOperations.EnableCollectionSynchronization(RandomList, LockList);
        }

        public ICommand ImageClickCommand =>
            _imageClickCommand ?? (_imageClickCommand = new DelegateCommand<dynamic>(id =>
            {
                // An id of 0 means no album, and nothing happens.
                if ((int)id == 0)
                {
                    return;
                }
                NavigationParameters param = new NavigationParameters
                {
                    { "albumId", id }
                };
                // Opens AlbumDetailView in MainContentRegion, passing the id under the key
                // albumId.
                RegionManager.RequestNavigate("MainContentRegion", "AlbumDetailView", param);
            }));

        public ICommand ScrollChangedCommand => _scrollChangedCommand ?? (_scrollChangedCommand = new DelegateCommand<dynamic>(scroll =>
           {
               ScrollViewer scrollViewer = scroll as ScrollViewer;
               var verticalOffset = scrollViewer.VerticalOffset;
               double offset = scrollViewer.VerticalOffset + scrollViewer.ViewportHeight;
               var scrollHeight = scrollViewer.ExtentHeight;
           }));

        /// <summary>
        /// "Play next": moves or inserts the item right after the track now playing. It maps the
        /// same row types as AddToPlaylistSingleCommand.
        /// </summary>
        public ICommand NextPlayCommand => _nextPlayCommand ?? (_nextPlayCommand = new DelegateCommand<dynamic>(item =>
            {
                // The row types map as in AddToPlaylistSingleCommand. Here CollectedSingleSongItem
                // is tested before UserPlaylistDetailItem, which matters only for an item that
                // matches both.
                PlayListModel playList = null;
                if(item is RecommendedMusicItemsItem recommendedMusicItemsItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = recommendedMusicItemsItem.isfollow,
                        artist = "",
                        name = recommendedMusicItemsItem.title,
                        musicId = recommendedMusicItemsItem.musicId,
                    };
                }
                if (item is GetMusicListDetailMusicListItem getMusicListDetailMusicListItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = getMusicListDetailMusicListItem.isfollow,
                        artist = getMusicListDetailMusicListItem.artist,
                        name = getMusicListDetailMusicListItem.name,
                        musicId = getMusicListDetailMusicListItem.musicId,
                    };
                }
                if (item is LatestPlaySingleSong latestPlaySingleSong)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = latestPlaySingleSong.isfollow,
                        artist = latestPlaySingleSong.artist,
                        name = latestPlaySingleSong.name,
                        musicId = latestPlaySingleSong.musicId,
                        isFreeTrail = (bool)latestPlaySingleSong.isFree,
                        rights = latestPlaySingleSong.rights
                    };
                }
                if (item is MusiclistItem musiclistItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = musiclistItem.isfollow,
                        artist = musiclistItem.artist,
                        name = musiclistItem.musicName,
                        musicId = musiclistItem.musicId,
                    };
                }
                if (item is HotMusiclistItem hotMusiclistItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = hotMusiclistItem.isfollow,
                        artist = hotMusiclistItem.artist,
                        name = hotMusiclistItem.musicName,
                        musicId = hotMusiclistItem.musicId,
                    };
                }
                if (item is SearchAllTrackContentItem searchAllTrackContentItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = searchAllTrackContentItem.isfollow,
                        artist = searchAllTrackContentItem.artist,
                        name = searchAllTrackContentItem.name,
                        musicId = searchAllTrackContentItem.musicId,
                    };
                }

                if (item is CollectedSingleSongItem collectedSingleSongItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = "true",
                        artist = collectedSingleSongItem.artist,
                        name = collectedSingleSongItem.name,
                        musicId = collectedSingleSongItem.musicId,
                    };
                }

                if (item is UserPlaylistDetailItem userPlaylistDetailItem)
                {
                    playList = new PlayListModel()
                    {
                        isfollow = userPlaylistDetailItem.isfollow,
                        artist = userPlaylistDetailItem.artist,
                        name = userPlaylistDetailItem.name,
                        musicId = userPlaylistDetailItem.musicId,
                    };
                }

                // Asking to play next the track that is already playing only shows a tip, and the
                // queue is not touched.
                if (playList != null && playList.musicId == NowPlayId)
                {
                    ShowTipBox("正在播放中！");
                    return;
                }
                if (playList != null)
                {
                    
                    lock (LockList)
                    {
                        // Any existing copy is removed first, from both lists, so the track ends up
                        // in the queue once, at its new place, and the two lists keep one order.
                        for (var i = 0; i < PlayListSource.Count; i++)
                        {
                            if (PlayListSource[i].musicId == playList.musicId)
                            {
                                // RandomList.Remove finds the same object, because the queue
                                // commands add each PlayListModel instance to both lists.
                                RandomList.Remove(PlayListSource[i]);
                                PlayListSource.RemoveAt(i);
                                break;
                            }
                        }

                        // With an empty queue, nothing playing or the playing track not in the
                        // queue, the item goes to the front, which the player takes next.
                        if (PlayListSource.Count == 0 || NowPlayId == 0 || GetNowPlayList(NowPlayId) == null)
                        {
                            PlayListSource.Insert(0, playList);
                            RandomList.Insert(0, playList);
                        }
                        else
                        {
                            // Example: queue [7, 3, 9] with NowPlayId 3 and item 5 gives [7, 3, 5,
                            // 9].
                            for (var i = 0; i < PlayListSource.Count; i++)
                            {
                                if (PlayListSource[i].musicId == NowPlayId)
                                {
                                    PlayListSource.Insert(i + 1, playList);
                                    RandomList.Insert(i + 1, playList);
                                    break;
                                }
                            }
                        }

                        ShowTipBox("添加成功！");
                    }
                }
            }));

        /// <summary>
        /// 全部播放
        /// </summary>
        public ICommand PlayCurrentAlbumCommand => _playCurrentAlbumCommand ?? (_playCurrentAlbumCommand = new DelegateCommand<dynamic>(id =>
             {
                 // Without a signed-in user, the sign-in window opens and the command stops. The
                 // album is not played after signing in, so the user has to trigger the command
                 // again.
                 if (string.IsNullOrEmpty(SharedStructure.CommonData.Sessions.userInfo.sonySelectId))
                 {
                     Login();
                     return;
                 }
                 // The queue is cleared only once the album has come back. A failed request or
                 // empty decrypt leaves the queue as it was.
                 Task.Run(() =>
                 {
                     // The album id is sent as a string. ContinueWith runs its handler on a pool
                     // thread once the request task completes.
                     var tk = HttpFactory.GetAlbumDetail(new AlbumDetailRequest()
                     {
                         header = new Header()
                         {
                             sonySelectId = SharedStructure.CommonData.Sessions.userInfo.sonySelectId
                         },
                         content = new AlbumDetailRequestContent()
                         {
                             albumId = id.ToString()
                         }
                     });
                     tk.ContinueWith(res =>
                     {
                         // A null response, or any code other than "1", leaves the queue unchanged
                         // and shows no tip.
                         if (res.Result?.result.code == "1")
                         {
                             // Encrypted content is AES-decrypted with the key and IV built from
                             // the Constant parts plus this class's parts. An empty result aborts
                             // quietly, before the queue is cleared.
                             if (res.Result.contentEncryption)
                             {
                                 string str = "";
                                 str = AesHelper.AESDecrypt(res.Result.content.encrypcontent, Constant.SegmentKey + segmentKey2, Constant.SegmentIv + segmentIv2);
                                 if (string.IsNullOrEmpty(str))
                                     return;
                                 // The decrypted JSON replaces the content object, so the code
                                 // below reads the same shape whether or not the reply was
                                 // encrypted.
                                 res.Result.content = JsonTools.JsonToObject<AlbumDetailContent>(str);
                             }
                             var content = res.Result.content;
                             lock (LockList)
                             {
                                 PlayListSource.Clear();
                                 RandomList.Clear();
                             }

                             // Tracks are queued disc by disc, in list order. For example, discs
                             // of 2 and 3 tracks give a 5-entry queue with disc 1 first.
                             for (var i = 0; i < content.cdList.Count; ++i)
                             {
                                 foreach (MusiclistItem temp in content.cdList[i].musiclist)
                                 {
                                     var playList = new PlayListModel()
                                     {
                                         isfollow = temp.isfollow,
                                         artist = temp.artist,
                                         musicId = temp.musicId,
                                         name = temp.musicName
                                     };
                                     bool first;
                                     lock (LockList)
                                     {
                                         PlayListSource.Add(playList);
                                         RandomList.Add(playList);
                                         first = PlayListSource.Count == 1;
                                     }

                                     // Playback starts as soon as the first track lands, while the
                                     // rest are still being added. The count is read under the
                                     // lock together with the add, so no other change slips in
                                     // between.
                                     if(first)
                                     {
                                         EventAggregator.GetEvent<PlayEvent>().Publish(playList.musicId);
                                     }
                                 }
                             }

                             // Runs after the whole album is queued and sets isPlay on the entry
                             // whose id equals NowPlayId.
                             ShowCurrentPlay();
                         }
                     });
                 });
             }));

        /// <summary>
        /// Same flow as PlayCurrentAlbumCommand, but for a playlist: sign-in check, fetch, clear,
        /// fill, then play the first track. The response is not decrypted here, and categoryId and
        /// grade are sent as 0.
        /// </summary>
        public ICommand PlayCurrentSongMenuCommand => _playCurrentSongMenuCommand ?? (_playCurrentSongMenuCommand = new DelegateCommand<dynamic>(id =>
            {
                if (string.IsNullOrEmpty(SharedStructure.CommonData.Sessions.userInfo.sonySelectId))
                {
                    Login();
                    return;
                }
                Task.Run(() =>
                {
                    // The command parameter goes into musiclistId as given, without conversion.
                    var tk = HttpFactory.GetMusicListDetail(new GetMusicListDetailRequest()
                    {
                        header = new Header()
                        {
                            sonySelectId = SharedStructure.CommonData.Sessions.userInfo.sonySelectId
                        },
                        content = new GetMusicListDetailRequestAlbumRequestContent()
                        {
                            categoryId = 0,
                            grade = 0,
                            musiclistId = id
                        }
                    });
                    tk.ContinueWith(res =>
                    {
                        // A null response, or any code other than "1", leaves the queue as it was.
                        if (res.Result?.result.code == "1")
                        {
                            var content = res.Result.content;
                            lock (LockList)
                            {
                                PlayListSource.Clear();
                                RandomList.Clear();
                            }
                            // Tracks come from content.ret.musicList and are queued in that order.
                            foreach (GetMusicListDetailMusicListItem temp in content.ret.musicList)
                            {
                                var playList = new PlayListModel()
                                {
                                    isfollow = temp.isfollow,
                                    artist = temp.artist,
                                    icon = temp.icon,
                                    musicId = temp.musicId,
                                    name = temp.name
                                };
                                bool first;
                                lock (LockList)
                                {
                                    PlayListSource.Add(playList);
                                    RandomList.Add(playList);
                                    first = PlayListSource.Count == 1;
                                }
                                
                                // Only the add that brings the count to 1 publishes PlayEvent, so
                                // playback starts once, with the first track.
                                if (first)
                                {
                                    EventAggregator.GetEvent<PlayEvent>().Publish(playList.musicId);
                                }
                            }
                            ShowCurrentPlay();
                        }
                    });
                });
            }));

        public ICommand ShowCurrentSongMenuDetailCommand => _showCurrentSongMenuDetailCommand ?? (_showCurrentSongMenuDetailCommand = new DelegateCommand<ListBoxItem>(l =>
          {
              // Only a row whose content is a RecommendedItemsItem navigates. A null row or any
              // other content does nothing.
              if (l != null && l.Content != null && l.Content is RecommendedItemsItem result)
              {
                  NavigationParameters param = new NavigationParameters
                  {
                      { "musiclistId", result.musiclistId }
                  };
                  // Opens the playlist detail page, passing the list's id under the key
                  // musiclistId.
                  RegionManager.RequestNavigate("MainContentRegion", "MusicListDetailView", param);
              }
          }));

        public ICommand PlayMusicCommand => _playMusicCommand ?? (_playMusicCommand = new DelegateCommand<dynamic>(id =>
            {
                // The view model itself is the payload of AddToPlayListEvent. That event is
                // published before the play request for the id.
                EventAggregator.GetEvent<AddToPlayListEvent>().Publish(this);
                EventAggregator.GetEvent<PlayEvent>().Publish((int)id);
            }));

        /// <summary>
        /// Plays a double-clicked row. Collected, recently played and search rows are appended to
        /// the queue when their musicId is absent and then played. List-style rows go through
        /// AddToPlayListEvent the way PlayMusicCommand does, and a queue row is played as it is.
        /// </summary>
        public ICommand DoubleClickPlayMusicCommand => _doubleClickPlayMusicCommand ?? (_doubleClickPlayMusicCommand = new DelegateCommand<dynamic>(selectedItem =>
            { 
                if (selectedItem is CollectedSingleSongItem selectedItemCollected)
                {
                    var playList1 = new PlayListModel()
                    {
                        isfollow = "true",
                        artist = selectedItemCollected.artist,
                        icon = selectedItemCollected.icon,
                        musicId = selectedItemCollected.musicId,
                        name = selectedItemCollected.name,
                    };
                    // A track that is already queued is played where it is, without adding a
                    // second entry.
                    foreach (var playList in PlayListSource)
                    {
                        if (playList.musicId == playList1.musicId)
                        {
                            EventAggregator.GetEvent<PlayEvent>().Publish(selectedItemCollected.musicId);
                            return;
                        }
                    }

                    lock (LockList)
                    {
                        PlayListSource.Add(playList1);
                        RandomList.Add(playList1);
                    }
                    EventAggregator.GetEvent<PlayEvent>().Publish(selectedItemCollected.musicId);
                    return;
                }

                if (selectedItem is LatestPlaySingleSong selectedItemLatest)
                {
                    // Recently played rows set no isfollow. They copy the album name, the
                    // free-trial flag and the rights instead.
                    var playList1 = new PlayListModel()
                    {
                        album = selectedItemLatest.albumName,
                        artist = selectedItemLatest.artist,
                        icon = selectedItemLatest.icon,
                        musicId = selectedItemLatest.musicId,
                        name = selectedItemLatest.name,
                        isFreeTrail = (bool)selectedItemLatest.isFree,
                        rights = selectedItemLatest.rights
                    };
                    foreach (var playList in PlayListSource)
                    {
                        if (playList.musicId == playList1.musicId)
                        {
                            EventAggregator.GetEvent<PlayEvent>().Publish(selectedItemLatest.musicId);
                            return;
                        }
                    }

                    lock (LockList)
                    {
                        PlayListSource.Add(playList1);
                        RandomList.Add(playList1);
                    }
                    EventAggregator.GetEvent<PlayEvent>().Publish(selectedItemLatest.musicId);
                    return;
                }
                // These four branches do not return, unlike the first two, so the type tests
                // further down still run for the same item.
                if (selectedItem is RecommendedMusicItemsItem recommendedMusicItemsItem)
                {
                    EventAggregator.GetEvent<AddToPlayListEvent>().Publish(this);
                    EventAggregator.GetEvent<PlayEvent>().Publish((int)recommendedMusicItemsItem.musicId);
                }

                if (selectedItem is GetMusicListDetailMusicListItem getMusicListDetailMusicListItem)
                {
                    EventAggregator.GetEvent<AddToPlayListEvent>().Publish(this);
                    EventAggregator.GetEvent<PlayEvent>().Publish((int)getMusicListDetailMusicListItem.musicId);
                }
                if (selectedItem is HotMusiclistItem hotMusiclistItem)
                {
                    EventAggregator.GetEvent<AddToPlayListEvent>().Publish(this);
                    EventAggregator.GetEvent<PlayEvent>().Publish((int)hotMusiclistItem.musicId);
                }
                if (selectedItem is MusiclistItem musiclistItem)
                {
                    EventAggregator.GetEvent<AddToPlayListEvent>().Publish(this);
                    EventAggregator.GetEvent<PlayEvent>().Publish(musiclistItem.musicId);
                }
                if (selectedItem is SearchAllTrackContentItem searchAllTrackContentItem)
                {
                    // Same queue-or-play steps as the collected branch. A match already in the
                    // queue returns at once.
                    foreach (var temp in PlayListSource)
                    {
                        if (temp.musicId == searchAllTrackContentItem.musicId)
                        {
                            EventAggregator.GetEvent<PlayEvent>().Publish(searchAllTrackContentItem.musicId);
                            return;
                        }
                    }

                    PlayListModel playListModel = new PlayListModel
                    {
                        isfollow = searchAllTrackContentItem.isfollow,
                        artist = searchAllTrackContentItem.artist,
                        icon = searchAllTrackContentItem.icon,
                        name = searchAllTrackContentItem.name,
                        musicId = searchAllTrackContentItem.musicId
                    };

                    lock (LockList)
                    {
                        PlayListSource.Add(playListModel);
                        RandomList.Add(playListModel);
                    }
                    EventAggregator.GetEvent<PlayEvent>().Publish(searchAllTrackContentItem.musicId);
                }
                if (selectedItem is PlayListModel playListModel1)
                {
                    // A free-trial track with rights "1" needs a signed-in user. Without one, the
                    // sign-in window opens instead of playback, and the track is not played
                    // afterwards.
                    if (playListModel1.isFreeTrail && playListModel1.rights == "1" &&
                            string.IsNullOrEmpty(SharedStructure.CommonData.Sessions.userInfo.sonySelectId))
                    {
                        Login();
                        return;
                    }

                    EventAggregator.GetEvent<PlayEvent>().Publish(playListModel1.musicId);
                }
            }));

        public ICommand CollectionAlbumCommand => _collectionAlbumCommand ?? (_collectionAlbumCommand = new DelegateCommand<dynamic>(id =>
             {
                 // Following needs a signed-in user. Without one, the sign-in window opens and no
                 // request is sent.
                 if (string.IsNullOrEmpty(SharedStructure.CommonData.Sessions.userInfo.sonySelectId))
                 {
                     Login();
                     return;
                 }
                 Task.Run(() =>
                 {
                     // isFollow 1 asks for a follow. CancelCollectionAlbumCommand sends the same
                     // request with 0.
                     var tk = HttpFactory.AlbumFollow(new AlbumFollowRequest()
                     {
                         header = new Header()
                         {
                             sonySelectId = SharedStructure.CommonData.Sessions.userInfo.sonySelectId
                         },
                         content = new AlbumFollowRequestContent()
                         {
                             albumId = id,
                             isFollow = 1
                         }
                     });
                     tk.ContinueWith(res =>
                     {
                         // Success shows the unfollow button. A null response or any other code
                         // shows a failure tip.
                         if (res.Result?.result.code == "1")
                         {
                             CancelFollowAlbum = Visibility.Visible;
                             ShowTipBox("收藏成功!");
                         }
                         else
                         {
                             ShowTipBox("收藏失败!");
                         }
                     });
                 });
             }));

        /// <summary>
        /// Unfollows an album (isFollow = 0). It has no sign-in check; on success (result code "1")
        /// the unfollow button is hidden and AlbumUnfollowed is called.
        /// </summary>
        public ICommand CancelCollectionAlbumCommand => _cencelCollectionAlbumCommand ?? (_cencelCollectionAlbumCommand = new DelegateCommand<dynamic>(id =>
             {
                 Task.Run(() =>
                 {
                     var tk = HttpFactory.AlbumFollow(new AlbumFollowRequest()
                     {
                         header = new Header()
                         {
                             sonySelectId = SharedStructure.CommonData.Sessions.userInfo.sonySelectId
                         },
                         content = new AlbumFollowRequestContent()
                         {
                             albumId = id,
                             isFollow = 0
                         }
                     });
                     tk.ContinueWith(res =>
                     {
                         // A failed unfollow shows no tip and leaves the button as it was.
                         if (res.Result?.result.code == "1")
                         {
                             CancelFollowAlbum = Visibility.Collapsed;
                             // Casting to object makes this call bind at compile time, not through
                             // dynamic dispatch on the dynamic id.
                             AlbumUnfollowed((object)id);
                             ShowTipBox("已取消收藏!");
                         }
                     });
                 });
             }));

        public ICommand FollowMusicListCommand => _followMusicListCommand ?? (_followMusicListCommand = new DelegateCommand<dynamic>(id =>
            {
                // Following a playlist needs a signed-in user, as following an album does.
                if (string.IsNullOrEmpty(SharedStructure.CommonData.Sessions.userInfo.sonySelectId))
                {
                    Login();
                    return;
                }
                // Unlike the album commands, this request starts on the calling thread without
                // Task.Run. Only the continuation runs on a pool thread.
                var tk = HttpFactory.MusicListFollow(new MusicListFollowRequest()
                {
                    header = new Header()
                    {
                        sonySelectId = SharedStructure.CommonData.Sessions.userInfo.sonySelectId
                    },
                    content = new MusicListFollowRequestContent()
                    {
                        isFollow = 1,
                        musiclistId = id,
                    }
                });
                tk.ContinueWith(res =>
                {
                    // Success shows the unfollow button. A null response or any other code shows a
                    // failure tip.
                    if (res.Result?.result.code == "1")
                    {
                        CancelFollowMusicList = Visibility.Visible;
                        ShowTipBox("收藏成功！");
                    }
                    else
                    {
                        ShowTipBox("收藏失败！");
                    }
                });
            }));

        /// <summary>
        /// Unfollows a playlist; on success (result code "1") MusicListUnfollowed is called. There is
        /// no sign-in check.
        /// </summary>
        public ICommand CancelFollowMusicListCommand => _cancelFollowMusicListCommand ?? (_cancelFollowMusicListCommand = new DelegateCommand<dynamic>(id =>
            {
                var tk = HttpFactory.MusicListFollow(new MusicListFollowRequest()
                {
                    header = new Header()
                    {
                        sonySelectId = SharedStructure.CommonData.Sessions.userInfo.sonySelectId
                    },
                    content = new MusicListFollowRequestContent()
                    {
                        isFollow = 0,
                        musiclistId = id,
                    }
                });
                tk.ContinueWith(res =>
                {
                    // A failed unfollow shows no tip and leaves the button as it was.
                    if (res.Result?.result.code == "1")
                    {
                        CancelFollowMusicList = Visibility.Collapsed;
                        // Casting to object binds the hook call at compile time rather than
                        // dynamically.
                        MusicListUnfollowed((object)id);
                        ShowTipBox("已取消收藏！");
                    }
                });
            }));

        /// <summary>
        /// After the server accepted an album's or a song list's unfollow (on a pool thread); a page
        /// listing the collected ones drops it.
        /// </summary>
        protected virtual void AlbumUnfollowed(object albumId) { }

        /// <summary>
        /// Playlist counterpart of AlbumUnfollowed. CancelFollowMusicListCommand calls it after a
        /// successful unfollow, and the base does nothing.
        /// </summary>
        protected virtual void MusicListUnfollowed(object musiclistId) { }

        public ICommand FullSelectedCommand => _fullSelectedCommand ?? (_fullSelectedCommand = new DelegateCommand<ListBox>(list =>
            {
                bool isAllSelect = false;
                // Collects every CheckBox in the list's visual tree. Only rows with a realized
                // container take part, and any other check box inside the template counts too.
                var chkboxGoods = UiTreeHelper.FindVisualChild<CheckBox>(list);
                // When no check boxes are found, nothing happens.
                if (chkboxGoods.Count != 0)
                {
                    foreach (CheckBox item in chkboxGoods)
                    {
                        // Only IsChecked == false counts as unchecked, so an indeterminate box
                        // (null) is treated as checked here.
                        if (item.IsChecked == false)
                        {
                            isAllSelect = true;
                            break;
                        }
                    }

                    // Works as a toggle: if any box is unchecked, all are checked, otherwise all
                    // are cleared. For example, [checked, unchecked] becomes both checked, and
                    // [checked, checked] becomes both cleared.
                    if (isAllSelect)
                    {
                        //全选
                        foreach (CheckBox item in chkboxGoods)
                        {
                            item.IsChecked = true;
                        }

                    }
                    else
                    {
                        //全不选
                        foreach (CheckBox item in chkboxGoods)
                        {
                            item.IsChecked = false;
                        }
                    }
                }
            }));

        public ICommand AddToSongMenuCommand => _addToSongMenuCommand ?? (_addToSongMenuCommand = new DelegateCommand<UserPlayListItem>(item =>
            {
                // With no ids collected, there is nothing to add and no request is made.
                if (MusicIdList.Count == 0)
                {
                    return;
                }

                string s = "";
                foreach (int temp in MusicIdList)
                {
                    // Each id is followed by a comma, so ids 12 and 40 give "12,40," with a
                    // trailing comma.
                    s += temp + ",";
                }

                // Sends the ids to the chosen playlist by its id and sends its current name with
                // them.
                var tk = HttpFactory.SaveUserPlayList(new SaveUserPlaylistRequest()
                {
                    header = new Header()
                    {
                        sonySelectId = SharedStructure.CommonData.Sessions.userInfo.sonySelectId
                    },
                    content = new SaveUserPlaylistRequestContent()
                    {
                        playlistId = item.playlistId,
                        musicIds = s,
                        name = item.name
                    }
                });
                tk.ContinueWith(res =>
                {
                    // Only success is reported. A failed save shows nothing.
                    if (res.Result?.result.code == "1")
                    {
                        ShowTipBox("添加成功！");
                    }
                });
            }));

        public ICommand MusicMoreCommand => _musicMoreCommand ?? (_musicMoreCommand = new DelegateCommand<dynamic>(id =>
             {
                 // Opens the playlist detail page with the parameter as given.
                 NavigationParameters param = new NavigationParameters
                 {
                     { "musiclistId", id },
                 };
                 RegionManager.RequestNavigate("MainContentRegion", "MusicListDetailView", param);
             }));

        public ICommand ShowCurrentAlbumDetailCommand => _showCurrentAlbumDetailCommand ?? (_showCurrentAlbumDetailCommand = new DelegateCommand<ListBoxItem>(l =>
             {
                 // A null row, or content of none of the four types below, does nothing.
                 if (l != null && l.Content != null)
                 {
                     // Latest, collected and recommended album rows carry albumId directly.
                     if (l.Content is LatestItemsItem latestItemsItem)
                     {
                         if (latestItemsItem is LatestItemsItem result)
                         {
                             NavigationParameters param = new NavigationParameters
                             {
                                 { "albumId", result.albumId }
                             };
                             RegionManager.RequestNavigate("MainContentRegion", "AlbumDetailView", param);
                         }
                     }

                     // Search results give the album id in indexId, which is passed on under the
                     // albumId key.
                     if (l.Content is SearchAllAlbumContentItem)
                     {
                         if (l.Content is SearchAllAlbumContentItem result)
                         {
                             NavigationParameters param = new NavigationParameters
                             {
                                 { "albumId", result.indexId }
                             };
                             RegionManager.RequestNavigate("MainContentRegion", "AlbumDetailView", param);
                         }
                     }
                     if (l.Content is CollectedAlbumItem)
                     {
                         if (l.Content is CollectedAlbumItem result)
                         {
                             NavigationParameters param = new NavigationParameters
                             {
                                 { "albumId", result.albumId }
                             };
                             RegionManager.RequestNavigate("MainContentRegion", "AlbumDetailView", param);
                         }
                     }

                     if (l.Content is AlbumRecommendedItemsItem)
                     {
                         if (l.Content is AlbumRecommendedItemsItem result)
                         {
                             NavigationParameters param = new NavigationParameters
                             {
                                 { "albumId", result.albumId }
                             };
                             RegionManager.RequestNavigate("MainContentRegion", "AlbumDetailView", param);
                         }
                     }
                 }
             }));

        public ICommand ItemClickCommand => _itemClickCommand ?? (_itemClickCommand = new DelegateCommand<CheckBox>(chk =>
            {
                if(chk != null)
                {
                    // Negating a bool? keeps null as null, so an indeterminate box stays
                    // indeterminate, while true and false swap.
                    chk.IsChecked = !chk.IsChecked;
                }
            }));

        /// <summary>
        /// 展示消息框
        /// </summary>
        /// <param name="msg"></param>
        protected void ShowTipBox(string msg)
        {
            // Invoke runs the window creation on the UI thread and blocks the caller until that
            // returns, so pool-thread continuations can call this method.
            Application.Current.Dispatcher.Invoke(() =>
            {
                TipBox tipbox = new TipBox(msg);
                tipbox.Show();
            });
        }

        /// <summary>
        /// 展示提示框
        /// </summary>
        protected void ShowOKDialog(string msg)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // ShowDialog is modal, so the calling thread, whether UI or pool, waits until the
                // user closes the dialog.
                OKDialog okDialog = new OKDialog("", msg);
                okDialog.ShowDialog();
            });
        }

        /// <summary>
        /// 显示当前播放
        /// </summary>
        protected void ShowCurrentPlay()
        {
            // Marks exactly the entries whose id matches. For example, with NowPlayId 9 and queue
            // ids [7, 9, 3], isPlay becomes [0, 1, 0].
            foreach (var item in PlayListSource)
            {
                if (item.musicId == NowPlayId)
                {
                    item.isPlay = 1;
                }
                else
                {
                    item.isPlay = 0;
                }
            }
        }

        protected PlayListModel GetNowPlayList(int id)
        {
            // A linear scan that returns the first entry with that musicId, or null when there is
            // none. NextPlayCommand reads null as the playing track not being queued.
            foreach (PlayListModel temp in PlayListSource)
            {
                if (temp.musicId == id)
                {
                    return temp;
                }
            }

            return null;
        }

        /// <summary>
        /// 登录
        /// </summary>
        protected void Login()
        {
            LogIn logInUser = new LogIn
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            // ShowDialog blocks until the sign-in window closes. Success is then judged only by
            // whether the session user's select id is set.
            logInUser.ShowDialog();

            if (!string.IsNullOrEmpty(SharedStructure.CommonData.Sessions.userInfo.sonySelectId))
            {
                // The database file is created only when it is missing.
                if (!File.Exists(SharedStructure.CommonData.Sessions.DbPath))
                {
                    SharedStructure.CommonData.Sessions.SqLiteHelper.CreateDB();
                }
                // Creating the table only if it is absent lets this run on a fresh database or an
                // existing one.
                string sql = "CREATE TABLE IF NOT EXISTS UserInfo(UserName string,UserIcon string,SonySelectId string,Id int)";
                SharedStructure.CommonData.Sessions.SqLiteHelper.ExecuteReader(sql);

                // Deleting every row first means that after a sign-in the table holds only this
                // user.
                sql = "DELETE FROM UserInfo";
                SharedStructure.CommonData.Sessions.SqLiteHelper.ExecuteReader(sql);

                sql = "INSERT INTO UserInfo(UserName,UserIcon,SonySelectId,Id) VALUES (@UserName,@UserIcon,@SonySelectId,@Id)";
                SQLiteParameter[] parameters =
                {
                        new SQLiteParameter("@UserName", System.Data.DbType.String),
                        new SQLiteParameter("@UserIcon", System.Data.DbType.String),
                        new SQLiteParameter("@SonySelectId", System.Data.DbType.String),
                        new SQLiteParameter("@Id", System.Data.DbType.Int32)
                    };
                // A null name, icon or id text is stored as an empty string. Parameters keep the
                // values out of the SQL text.
                parameters[0].Value = SharedStructure.CommonData.Sessions.userInfo.userName ?? "";
                parameters[1].Value = SharedStructure.CommonData.Sessions.userInfo.userIcon ?? "";
                parameters[2].Value = SharedStructure.CommonData.Sessions.userInfo.sonySelectId ?? "";
                parameters[3].Value = SharedStructure.CommonData.Sessions.userInfo.id;

                SharedStructure.CommonData.Sessions.SqLiteHelper.ExecuteNonQuery(sql, parameters);
                // Raised only after the user row is saved, so handlers can rely on the stored
                // user.
                UserLogIn?.Invoke();
            }
        }

        protected void ClearPlayListEvent()
        {
            // These raisers do nothing when no handler is attached.
            ClearPlayList?.Invoke();
        }

        protected void LogInEvent()
        {
            UserLogIn?.Invoke();
        }

        protected void RefreshGradeEvent()
        {
            RefreshGrade?.Invoke();
        }

        protected void LogOutEvent()
        {
            // The session user is replaced before the stored row is deleted and UserLogOut is
            // raised, so handlers already see the new User.
            SharedStructure.CommonData.Sessions.userInfo = new User();
            string sql = "DELETE FROM UserInfo";
            SharedStructure.CommonData.Sessions.SqLiteHelper.ExecuteReader(sql);
            UserLogOut?.Invoke();
        }

        protected void PutPageViewRecord(string pageName)
        {
            // Sends a page-view record with fixed manufacturer, channel and sdk strings and the
            // current session id. The call returns at once, and the reply is not acted on.
            var tk = HttpFactory.PutPageViewRecord(new PutPageViewRecordRequest()
            {
                header = new PutRecordDataHeader()
                {
                    sonySelectId = SharedStructure.CommonData.Sessions.userInfo.sonySelectId,
                    manufacturer = "Sony",
                    channel = "win",
                    sdkNo = "1.0"
                },
                content = new PutPageViewRecordRequestContent()
                {
                    name = pageName
                }
            });
            tk.ContinueWith(res =>
            {
                if (res != null)
                {
                    if (res.Result.result.code == "1")
                    {
                    }
                }
            });
        }

        protected void PutClickRecord(PutClickRecordRequestContent content)
        {
            // Uses the same record header as PutPageViewRecord, and the caller builds the click
            // content.
            var tk = HttpFactory.PutClickRecord(new PutClickRecordRequest()
            {
                header = new PutRecordDataHeader()
                {
                    sonySelectId = SharedStructure.CommonData.Sessions.userInfo.sonySelectId,
                    manufacturer = "Sony",
                    channel = "win",
                    sdkNo = "1.0"
                },
                content = content
            });
            tk.ContinueWith(res =>
            {
                if (res != null)
                {
                    if (res.Result.result.code == "1")
                    {
                    }
                }
            });
        }

        
        #region INavigationAware 接口实现

        /// <summary>
        /// 显示此页面
        /// </summary>
        /// <param name="navigationContext"></param>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// 是否为导航对象
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse an existing instance of the view when navigating to
            // it again, instead of creating a new one. Derived pages may override this.
            return true;
        }

        /// <summary>
        /// 显示结束此页面销毁
        /// </summary>
        /// <param name="navigationContext"></param>
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion
    }
}

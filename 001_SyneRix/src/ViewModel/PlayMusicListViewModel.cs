/*
 * Keeps the player's current queue. Other view models publish themselves through
 * AddToPlayListEvent, and AddPlayList rebuilds PlayListSource and RandomList from the sender's
 * list before calling ShowCurrentPlay. Changes to the two lists are taken under LockList, and a
 * Reset on PlayListSource bumps a counter that lets the asynchronous ranking fetch drop replies
 * meant for an older queue. The commands play from the top, follow or unfollow a track on the
 * server, remove a row, or clear the queue after a confirmation popup. The view model passes
 * itself to that popup as the Prism notification, so the popup gets its texts and OK and Cancel
 * commands from here.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilities;
using static SharedStructure.CommonData.Sessions;
using HttpService;
using HttpService.Models;
using HttpService.Models.Response;
using HttpService.Models.Request;
using MainContent.ViewModel.LocalHires;
using static MainContent.Utils.LocalHiresOperation;
using MainContent.ViewModel.Home;
using MainContent.ViewModel;
// MainContent.ViewModel and .Home both hold a HomePageViewModel; the home page uses the latter.
using HomePageViewModel = MainContent.ViewModel.Home.HomePageViewModel;
using MainContent.ViewModel.MySongMenu;


namespace SyneRix.ViewModel
{
    /// <summary>
    /// 当前播放ViewModel
    /// </summary>
    public class PlayMusicListViewModel : ViewModelBase, IInteractionRequestAware,INotification
    {
        /// <summary>
        /// Starts as Collapsed, so the panel stays hidden until ShowPlayList first toggles it.
        /// </summary>
        private Visibility _playListVisibility = Visibility.Collapsed;

        /// <summary>
        /// 同步音乐界面的推送消息通知
        /// </summary>
        public InteractionRequest<INotification> SyncInterruptNotificationRequest { get; set; }

        /// <summary>
        /// TitleText, OKText and CancelText are fixed texts. The confirmation popup can read them
        /// because ClearCommand passes this object as the notification.
        /// </summary>
        public string TitleText
        {
            get { return "清空播放列表所有音乐？"; }
        }
        public string OKText
        {
            get { return "清空"; }
        }
        public string CancelText
        {
            get { return "取消"; }
        }

        /// <summary>
        /// ShowPlayList is the only code shown that sets this, and it moves it only between
        /// Collapsed and Visible.
        /// </summary>
        public Visibility PlayListVisibility
        {
            get { return _playListVisibility; }
            set
            {
                SetProperty(ref _playListVisibility, value);
            }
        }

        /// <summary>
        /// Counts the clears of PlayListSource. Every new list, and the clear command, starts with a
        /// clear, so a reply that finds another count than when it was asked for is for an older list.
        /// </summary>
        private int _playListClears;

        /// <summary>
        /// Starts as Visible, the default value of the Visibility enum, until the first collection
        /// change sets it from the count.
        /// </summary>
        private Visibility _haveList;
        /// <summary>
        /// Inverse of what the name suggests: it is Visible when the queue is empty and Hidden when
        /// it holds tracks. Hidden keeps its layout space, which Collapsed would not.
        /// </summary>
        public Visibility HaveList
        {
            get { return _haveList; }
            set
            {
                SetProperty(ref _haveList, value);
            }
        }

        #region Command

        #region CloseCommand
        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // Each command is built on the first get and then cached, so every binding shares
                // one instance.
                if (_closeCommand == null)
                    _closeCommand = new DelegateCommand(ShowPlayList);
                return _closeCommand;
            }
        }
        #endregion

        #region OKCommand
        private ICommand _okCommand;
        public ICommand OKCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new DelegateCommand(() =>
                    {
                        // The lists are cleared under LockList so that a ranking reply adding
                        // items on another thread cannot interleave with the clear. The clear's
                        // Reset also bumps _playListClears, so a reply still in flight adds
                        // nothing afterwards.
                        lock (LockList)
                        {
                            // The null-conditional calls make this a no-op when either list is
                            // null.
                            PlayListSource?.Clear();
                            RandomList?.Clear();
                        }
                        // Runs only after the lock is released and both lists are already empty.
                        ClearPlayListEvent();
                        // The Prism popup host sets FinishInteraction while the popup is open, and
                        // calling it closes the popup.
                        this.FinishInteraction();
                    });
                }
                return _okCommand;
            }
        }
        #endregion

        #region CancelCommand
        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new DelegateCommand(() =>
                    {
                        // Closes the popup and leaves both lists untouched.
                        this.FinishInteraction();
                    });
                }
                return _cancelCommand;
            }
        }
        #endregion

        #region PlayAllCommand
        private ICommand _playAllCommand;
        public ICommand PlayAllCommand
        {
            get
            {
                if (_playAllCommand == null)
                    _playAllCommand = new DelegateCommand(() =>
                    {
                        // An empty queue publishes nothing. Otherwise playback starts from the
                        // first row's musicId, not from the current track.
                        if (PlayListSource.Count > 0)
                            EventAggregator.GetEvent<PlayEvent>().Publish(PlayListSource[0].musicId);
                    });
                return _playAllCommand;
            }
        }
        #endregion

        #region CollectionCommand
        private ICommand _collectionCommand;
        public ICommand CollectionCommand
        {
            get
            {
                if (_collectionCommand == null)
                {
                    _collectionCommand = new DelegateCommand<object>((item) =>
                    {
                        // An empty sonySelectId means no user is logged in, so the command routes
                        // to Login and sends no request.
                        if (string.IsNullOrEmpty(userInfo.sonySelectId))
                        {
                            Login();
                            return;
                        }
                        // The parameter is the bound row. Anything other than a PlayListModel is
                        // ignored.
                        var song = item as PlayListModel;
                        if (song != null)
                        {
                            // isfollow is a string flag. Null or empty means the command does
                            // nothing, "false" sends a follow (isFollow 1), and any other value,
                            // such as "true", sends an unfollow (isFollow 0). Local tracks built
                            // in AddPlayList never set isfollow, so this command does nothing for
                            // them.
                            if (!string.IsNullOrEmpty(song.isfollow))
                            {
                                if (song.isfollow == "false")
                                {
                                    HttpFactory.MusicFollow(new MusicFollowRequest()
                                    {
                                        header = new Header()
                                        {
                                            sonySelectId = userInfo.sonySelectId
                                        },
                                        content = new MusicFollowRequestContent()
                                        {
                                            isFollow = 1,
                                            musicId = song.musicId
                                        }
                                    }).ContinueWith(res =>
                                    {
                                        // The local flag flips only when the server accepts the
                                        // request, so a failed call leaves the heart state as it
                                        // was.
                                        if (res.Result?.result?.code == "1")
                                        {
                                            song.isfollow = "true";
                                            ShowTipBox("添加收藏成功!");
                                        }
                                        else
                                        {
                                            ShowTipBox("收藏失败!");
                                        }
                                    });
                                }
                                else
                                {
                                    HttpFactory.MusicFollow(new MusicFollowRequest()
                                    {
                                        header = new Header()
                                        {
                                            sonySelectId = userInfo.sonySelectId
                                        },
                                        content = new MusicFollowRequestContent()
                                        {
                                            isFollow = 0,
                                            musicId = song.musicId
                                        }
                                    }).ContinueWith(res =>
                                    {
                                        // Uses the same rule as the follow branch: only code "1"
                                        // flips the flag back to "false", and any other reply
                                        // leaves it unchanged and shows the failure tip.
                                        if (res.Result?.result?.code == "1")
                                        {
                                            song.isfollow = "false";
                                            ShowTipBox("取消收藏成功!");
                                        }
                                        else
                                        {
                                            ShowTipBox("取消收藏失败!");
                                        }
                                    });
                                }
                            }
                        }
                    });
                }
                return _collectionCommand;
            }
        }
        #endregion

        #region ClearCommand
        private ICommand _clearCommand;
        public ICommand ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                    _clearCommand = new DelegateCommand(() =>
                    {
                        // No popup is raised for a null or empty queue, since there would be
                        // nothing to clear.
                        if (PlayListSource == null || PlayListSource.Count == 0) return;
                        // Title and Content are the INotification members and are emptied before
                        // each raise.
                        Title = "";
                        Content = "";
                        // Passes this object as the notification, so the popup's OK runs
                        // OKCommand, which clears the queue, and Cancel runs CancelCommand, which
                        // only closes.
                        SyncInterruptNotificationRequest.Raise(this);
                    });
                return _clearCommand;
            }
        }
        #endregion

        #region RemoveCommand
        private ICommand _removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                    _removeCommand = new DelegateCommand<object>((selecteditem) =>
                    {
                        // The parameter is the clicked Button, and its DataContext is the row's
                        // model.
                        var selectedmusic = (selecteditem as Button).DataContext as PlayListModel;
                        // A single removal raises a Remove, not a Reset, so _playListClears is
                        // unchanged and a pending ranking reply for this queue still lands.
                        PlayListSource.Remove(selectedmusic);
                        // RandomList holds the same items as PlayListSource, so the row is taken
                        // out of both.
                        if (RandomList.Contains(selectedmusic)) RandomList.Remove(selectedmusic);
                    });
                return _removeCommand;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Subscribes to two events: ShowPlayMusicListEvent toggles the panel and
        /// AddToPlayListEvent rebuilds the queue. PlayListSource must already exist here, because
        /// the handler is hooked to it before any list is loaded, so HaveList and the clear counter
        /// see every change.
        /// </summary>
        public PlayMusicListViewModel(IEventAggregator eventAggregator, IRegionManager regionManager)
            : base(eventAggregator, regionManager)
        {
            eventAggregator.GetEvent<ShowPlayMusicListEvent>().Subscribe(ShowPlayList);
            eventAggregator.GetEvent<AddToPlayListEvent>().Subscribe(AddPlayList);
            PlayListSource.CollectionChanged += PlayListSource_CollectionChanged;

            //同步音乐界面的订阅推送消息通知
            SyncInterruptNotificationRequest = new InteractionRequest<INotification>();
        }

        private void PlayListSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For example, an empty queue gives Visible, and a queue with one or more tracks gives
            // Hidden.
            HaveList = PlayListSource.Count == 0 ? Visibility.Visible : Visibility.Hidden;
            // Each clear starts a new list; the ranking reply in AddPlayList checks this count.
            if (e.Action == NotifyCollectionChangedAction.Reset) _playListClears++;
        }

        /// <summary>
        /// Takes the publishing view model, tests its type against each source in turn, and copies
        /// that source's tracks into both lists. A sender of any other type ends with an empty
        /// queue.
        /// </summary>
        private void AddPlayList(object viewModel)
        {
            // A publish from this class returns before the clear, so the current queue is kept.
            if (viewModel is PlayMusicListViewModel) return;
            lock (LockList)
            {
                // The clear comes before any type test, so an unmatched sender or an empty source
                // still leaves an empty queue. Its Reset also bumps _playListClears.
                PlayListSource.Clear();
                RandomList.Clear();
            }
            if (viewModel is LocalHiresMainViewModel)
            {
                LocalHiresMainViewModel vm = (viewModel as LocalHiresMainViewModel);

                // An empty local list leaves the queue empty, plays nothing and skips
                // ShowCurrentPlay.
                if (vm.AlphabeticalSingleSongList.MusicList.Count > 0)  //=>Add
                {
                    // Local tracks get musicIds 1..n in list order; for example, three songs get
                    // 1, 2 and 3.
                    int i = 0;
                    foreach (var item in vm.AlphabeticalSingleSongList.MusicList)
                    {
                        PlayListModel music = new PlayListModel()
                        {
                            artist = item.title,
                            icon = item.imageData,
                            path = item.path,
                            name = item.name,
                            year = item.year,
                            isLocal = true,
                            musicId = ++i
                        };
                        lock (LockList)
                        {
                            PlayListSource.Add(music);
                            RandomList.Add(music);
                        }
                    }

                    // Carries the first queued track's fields to the local player through
                    // PlayLocalMusicEvent, so local playback starts at once, unlike the other
                    // branches.
                    var dir = new Dictionary<string, object>()
                    {
                        {"path",PlayListSource[0].path },
                        {"album",PlayListSource[0].album },
                        {"name",PlayListSource[0].name },
                        {"image",PlayListSource[0].icon },
                        {"artist",PlayListSource[0].artist },
                        {"year",PlayListSource[0].year },
                    };
                    EventAggregator.GetEvent<PlayLocalMusicEvent>().Publish(dir);
                    // 1 matches the musicId that the numbering above gives the first track.
                    NowPlayId = 1;
                    ShowCurrentPlay();
                }
            }
            else if (viewModel is HomePageViewModel)
            {
                var vm = viewModel as HomePageViewModel;
                // _selectId picks the home tab's list: 0 recommended, 1 day, 2 week and 3 month.
                // Any other value leaves the queue empty and skips ShowCurrentPlay.
                if (vm._selectId == 0)
                {
                    foreach (var item in vm.RecommendedHotSingleList)
                    {
                        PlayListModel music = new PlayListModel()
                        {
                            isfollow = item.isfollow,
                            artist = item.subTitle,
                            icon = item.icon,
                            musicId = item.musicId,
                            name = item.title
                        };
                        lock (LockList)
                        {
                            PlayListSource.Add(music);
                            RandomList.Add(music);
                        }
                    }
                    ShowCurrentPlay();
                }
                else if (vm._selectId == 1)
                {
                    foreach (var item in vm.DayHotSingleList)
                    {
                        PlayListModel music = new PlayListModel()
                        {
                            isfollow = item.isfollow,
                            artist = item.subTitle,
                            icon = item.icon,
                            musicId = item.musicId,
                            name = item.title
                        };
                        lock (LockList)
                        {
                            PlayListSource.Add(music);
                            RandomList.Add(music);
                        }
                    }
                    ShowCurrentPlay();
                }
                else if (vm._selectId == 2)
                {
                    foreach (var item in vm.WeekHotSingleList)
                    {
                        PlayListModel music = new PlayListModel()
                        {
                            isfollow = item.isfollow,
                            artist = item.subTitle,
                            icon = item.icon,
                            musicId = item.musicId,
                            name = item.title
                        };
                        lock (LockList)
                        {
                            PlayListSource.Add(music);
                            RandomList.Add(music);
                        }
                    }
                    ShowCurrentPlay();
                }
                else if (vm._selectId == 3)
                {
                    foreach (var item in vm.MonthHotSingleList)
                    {
                        PlayListModel music = new PlayListModel()
                        {
                            isfollow = item.isfollow,
                            artist = item.subTitle,
                            icon = item.icon,
                            musicId = item.musicId,
                            name = item.title
                        };
                        lock (LockList)
                        {
                            PlayListSource.Add(music);
                            RandomList.Add(music);
                        }
                    }
                    ShowCurrentPlay();
                }
            }
            else if (viewModel is RankingDetailViewModel)
            {
                // This branch and the ones after it copy isfollow, artist, icon, musicId and name
                // from each source item, in source order.
                RankingDetailViewModel vm = viewModel as RankingDetailViewModel;
                foreach (var item in vm.RankingSource.items)
                {
                    PlayListModel music = new PlayListModel()
                    {
                        isfollow = item.isfollow,
                        artist = item.artist,
                        icon = item.icon,
                        musicId = item.musicId,
                        name = item.name
                    };
                    lock (LockList)
                    {
                        PlayListSource.Add(music);
                        RandomList.Add(music);
                    }
                }
                ShowCurrentPlay();
            }
            else if (viewModel is MusicListDetailViewModel)
            {
                var vm = viewModel as MusicListDetailViewModel;
                foreach (var item in vm.MusicListDetail.musicList)
                {
                    PlayListModel music = new PlayListModel()
                    {
                        isfollow = item.isfollow,
                        artist = item.artist,
                        icon = item.icon,
                        musicId = item.musicId,
                        name = item.name
                    };
                    lock (LockList)
                    {
                        PlayListSource.Add(music);
                        RandomList.Add(music);
                    }
                }
                ShowCurrentPlay();
            }
            else if (viewModel is RankingViewModel)
            {
                var vm = viewModel as RankingViewModel;
                // Read after the clear at the top of the method, so this value identifies the
                // queue being built. For example, if the count is 4 here and the user starts
                // another list before the reply, the count becomes 5 and the reply adds nothing.
                int clears = _playListClears;
                // Requests page 0 with a page size of 100 for the ranking's category and type.
                HttpFactory.GetHotMusic(new HotMusicRequest()
                {
                    header = new Header()
                    {
                        sonySelectId = userInfo.sonySelectId
                    },
                    content = new HotMusicRequestContent()
                    {
                        categoryId = vm.CatagoryId,
                        type = vm.NowRankingType,
                        pageNo = 0,
                        pageSize = 100
                    }
                }).ContinueWith(res =>
                {
                    // A null reply adds nothing and skips ShowCurrentPlay, leaving the queue empty
                    // from the clear.
                    if (res.Result != null)
                    {
                        foreach (var item in res.Result.content.items)
                        {
                            PlayListModel music = new PlayListModel()
                            {
                                isfollow = item.isfollow,
                                artist = item.artist,
                                icon = item.icon,
                                musicId = item.musicId,
                                name = item.name
                            };
                            // This continuation may run off the UI thread, which is why the adds
                            // are taken under LockList like the others. A list cleared since the
                            // request, for a newer list or by the user, gets none of this reply.
                            lock (LockList)
                            {
                                // The return leaves the whole continuation, so ShowCurrentPlay is
                                // skipped as well. Items added before a clear in mid-loop were
                                // already wiped by that clear.
                                if (clears != _playListClears) return;
                                PlayListSource.Add(music);
                                RandomList.Add(music);
                            }
                        }
                        // Runs on whatever thread the continuation runs on, once every item has
                        // been added.
                        ShowCurrentPlay();
                    }
                });
            }
            else if (viewModel is AlbumDetailViewModel)
            {
                var vm = viewModel as AlbumDetailViewModel;
                // Album tracks are flattened in CD order, then track order within each CD. This
                // branch sets no icon.
                foreach (var cd in vm.AlbumDetail.cdList)
                {
                    foreach (var item in cd.musiclist)
                    {
                        PlayListModel music = new PlayListModel()
                        {
                            isfollow = item.isfollow,
                            artist = item.artist,
                            musicId = item.musicId,
                            name = item.musicName
                        };
                        lock (LockList)
                        {
                            PlayListSource.Add(music);
                            RandomList.Add(music);
                        }
                    }
                }
                ShowCurrentPlay();
            }
            else if (viewModel is RecommendedSingleMoreViewModel)
            {
                var vm = viewModel as RecommendedSingleMoreViewModel;
                foreach (var item in vm.MusicListSource)
                {
                    PlayListModel music = new PlayListModel()
                    {
                        isfollow = item.isfollow,
                        artist = item.artist,
                        icon = item.icon,
                        musicId = item.musicId,
                        name = item.name
                    };
                    lock (LockList)
                    {
                        PlayListSource.Add(music);
                        RandomList.Add(music);
                    }
                }
                ShowCurrentPlay();
            }
            else if (viewModel is MySongMenuViewModel)
            {
                var vm = viewModel as MySongMenuViewModel;
                foreach (var item in vm.MySongMenuItemList)
                {
                    PlayListModel music = new PlayListModel()
                    {
                        isfollow = item.isfollow,
                        artist = item.artist,
                        icon = item.icon,
                        musicId = item.musicId,
                        name = item.name
                    };
                    lock (LockList)
                    {
                        PlayListSource.Add(music);
                        RandomList.Add(music);
                    }
                }
                ShowCurrentPlay();
            }
        }

        /// <summary>
        /// Both CloseCommand and ShowPlayMusicListEvent reach this toggle. Any value other than
        /// Collapsed or Visible, such as Hidden, is left as it is.
        /// </summary>
        private void ShowPlayList()
        {
            if (PlayListVisibility == Visibility.Collapsed)
                PlayListVisibility = Visibility.Visible;
            else if (PlayListVisibility == Visibility.Visible)
                PlayListVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Notification and FinishInteraction belong to IInteractionRequestAware, and Title and
        /// Content belong to INotification.
        /// </summary>
        public INotification Notification { get; set; }
        public Action FinishInteraction { get; set; }
        public string Title { get; set; }
        public object Content { get; set; }
    }
}

/*
 * Backs the song-list detail page. Navigating in with a list id loads the list, its follow state
 * and its comment count. The view then drives tabs, likes, favourites, comments and a multi-select
 * mode through the commands here. MusicListDetail is set only by a successful load and cleared on
 * leaving, and the tab and comment commands check it before sending requests. Checked song ids go
 * into the inherited MusicIdList, which the single-song context menu clears and refills, so the
 * two selection paths share it. Server calls return tasks whose continuations update properties
 * and show tips, and only result code "1" is treated as success.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure;
using CommonData = SharedStructure.CommonData;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Utilities.LogHelper;
using Utilities.UiTreeHelper;

namespace MainContent.ViewModel
{
    public class MusicListDetailViewModel : ViewModelBase
    {
        #region Property

        /// <summary>
        /// Null until a detail load succeeds and again after navigating away; the tab, comment and
        /// batch-page commands all read it.
        /// </summary>
        private GetMusicListDetailRet _musicListDetail;

        public GetMusicListDetailRet MusicListDetail
        {
            get { return _musicListDetail; }
            set { SetProperty(ref _musicListDetail, value); }
        }

        /// <summary>
        /// Replaced as a whole by each comment load rather than appended to, so it holds only the
        /// latest page returned.
        /// </summary>
        private ObservableCollection<AlbumCommentContentItemItem> _musicListCommentSource;

        public ObservableCollection<AlbumCommentContentItemItem> MusicListCommentSource
        {
            get { return _musicListCommentSource; }
            set { SetProperty(ref _musicListCommentSource, value); }
        }

        /// <summary>
        /// Collapsed by default and again on every navigation in; MultiCommand shows the
        /// multi-select controls and CancelMultiCommand hides them.
        /// </summary>
        private Visibility _multiVisibility = Visibility.Collapsed;

        public Visibility MultiVisibility
        {
            get { return _multiVisibility; }
            set { SetProperty(ref _multiVisibility, value); }
        }

        /// <summary>
        /// Shown until the detail load succeeds, then replaced by the same word followed by the
        /// list's hasComment value in parentheses, e.g. 评论(12) when that value is 12.
        /// </summary>
        private string _commentTitle = "评论";

        public string CommentTitle
        {
            get { return _commentTitle; }
            set { SetProperty(ref _commentTitle, value); }
        }

        /// <summary>
        /// Number of ticked song boxes, moved by one per check or uncheck in CheckedCommand and
        /// reset to 0 on each navigation in.
        /// </summary>
        private int _selectCount = 0;

        public int SelectCount
        {
            get { return _selectCount; }
            set { SetProperty(ref _selectCount, value); }
        }

        #endregion Property

        #region Command

        private ICommand _multiCommand;

        /// <summary>
        /// Like every command here, built on first read and then cached in its backing field so
        /// bindings get the same instance; this one only reveals the multi-select controls and
        /// leaves the selection untouched.
        /// </summary>
        public ICommand MultiCommand
        {
            get
            {
                if (_multiCommand == null)
                {
                    _multiCommand = new DelegateCommand(() =>
                    {
                        MultiVisibility = Visibility.Visible;
                    }
                   );
                }
                return _multiCommand;
            }
        }

        private ICommand _multiSelectionCommand;

        /// <summary>
        /// Opens the batch page of this song list (SongMenuMultiSelectionView), handing it the
        /// loaded list.
        /// </summary>
        public ICommand MultiSelectionCommand
        {
            get
            {
                if (_multiSelectionCommand == null)
                {
                    _multiSelectionCommand = new DelegateCommand(() =>
                    {
                        // The key must match the one SongMenuMultiSelectionViewModel reads; that
                        // page keeps its earlier list when the value passed here is null.
                        var parameters = new NavigationParameters { { "songMenuMultiSelection", MusicListDetail } };
                        RegionManager.RequestNavigate("MainContentRegion", "SongMenuMultiSelectionView", parameters);
                    }
                   );
                }
                return _multiSelectionCommand;
            }
        }

        private ICommand _multiAddToSongMenuCommand;

        public ICommand MultiAddToSongMenuCommand
        {
            get
            {
                if (_multiAddToSongMenuCommand == null)
                {
                    _multiAddToSongMenuCommand = new DelegateCommand<Popup>(pop =>
                    {
                        // An empty global song-menu list leaves nowhere to add songs, so a tip is
                        // shown and the popup stays shut.
                        if (GlobalData.SongMenuList.Count == 0)
                        {
                            ShowTipBox("请先新建歌单！");
                            return;
                        }
                        // Closing before opening makes the popup open again even if it is already
                        // open, since setting IsOpen to its current value changes nothing.
                        pop.IsOpen = false;
                        pop.IsOpen = true;
                    }
                   );
                }
                return _multiAddToSongMenuCommand;
            }
        }

        private ICommand _checkedCommand;

        public ICommand CheckedCommand
        {
            get
            {
                if (_checkedCommand == null)
                {
                    _checkedCommand = new DelegateCommand<CheckBox>(chk =>
                    {
                        if (chk != null)
                        {
                            // The box's DataContext is the row's song. Checking adds its id and
                            // counts up, and unchecking removes it and counts down. For example,
                            // ticking two songs and then unticking one leaves SelectCount at 1 and
                            // one id in MusicIdList.
                            var song = chk.DataContext as GetMusicListDetailMusicListItem;
                            if (chk.IsChecked == true)
                            {
                                SelectCount++;
                                MusicIdList.Add(song.musicId);
                            }
                            else
                            {
                                SelectCount--;
                                MusicIdList.Remove(song.musicId);
                            }
                        }
                    }
                   );
                }
                return _checkedCommand;
            }
        }

        private ICommand _cancelMultiCommand;

        public ICommand CancelMultiCommand
        {
            get
            {
                if (_cancelMultiCommand == null)
                {
                    _cancelMultiCommand = new DelegateCommand<ListBox>(list =>
                    {
                        // Every CheckBox found under the ListBox is unticked before the mode is
                        // hidden, and then the id list is emptied.
                        var chkList = UiTreeHelper.FindVisualChild<CheckBox>(list);
                        if (chkList.Count > 0)
                        {
                            foreach (var item in chkList)
                            {
                                item.IsChecked = false;
                            }
                        }
                        MultiVisibility = Visibility.Collapsed;
                        MusicIdList.Clear();
                    }
                   );
                }
                return _cancelMultiCommand;
            }
        }

        private ICommand _thumbUpCommand;

        public ICommand ThumbUpCommand
        {
            get
            {
                if (_thumbUpCommand == null)
                {
                    _thumbUpCommand = new DelegateCommand<AlbumCommentContentItemItem>(item =>
                    {
                        // Without a logged-in user id in the session, the login flow runs and no
                        // request is sent; the favourite and comment commands make the same check.
                        if (string.IsNullOrEmpty(CommonData.Sessions.userInfo.sonySelectId))
                        {
                            Login();
                            return;
                        }
                        // isThumbUp is a string; Convert.ToBoolean reads "true" or "false"
                        // case-insensitively and reads null as false, and the result is the state
                        // sent to the server.
                        var isThumb = Convert.ToBoolean(item.isThumbUp);
                        HttpFactory.MusicListCommentThumbUp(new CommentThumbUpRequest()
                        {
                            header = new HttpService.Models.Header()
                            {
                                sonySelectId = CommonData.Sessions.userInfo.sonySelectId,
                            },
                            content = new HttpService.Models.Request.CommentThumbUpContent()
                            {
                                commentId = item.commentId,
                                isThumbUp = isThumb
                            }
                        }).ContinueWith(res =>
                        {
                            // On success the count moves one step toward the sent state, e.g.
                            // sending true at 5 likes gives 6. On a null response or any other
                            // code, the string flag is set to the opposite of the sent state.
                            if (res.Result != null && res.Result.result.code == "1")
                            {
                                if (isThumb)
                                {
                                    item.thumbUpCount++;
                                }
                                else
                                {
                                    item.thumbUpCount--;
                                }
                            }
                            else
                            {
                                item.isThumbUp = (!Convert.ToBoolean(item.isThumbUp)).ToString();
                            }
                        });
                    }
                   );
                }
                return _thumbUpCommand;
            }
        }

        private ICommand _tabChangedCommand;

        public ICommand TabChangedCommand
        {
            get
            {
                if (_tabChangedCommand == null)
                {
                    _tabChangedCommand = new DelegateCommand<TabControl>(tab =>
                    {
                        // The tab header is read as text, so only TabItem tabs are handled.
                        var tabItem = tab.SelectedItem as TabItem;
                        // The tabs also change while no list is loaded (a failed load, or a
                        // switch while it loads).
                        if (tabItem == null || MusicListDetail == null)
                        {
                            return;
                        }
                        // Contains rather than equality also matches a header that has text after
                        // the word, as CommentTitle does once loaded; other tabs need no loading.
                        switch (tabItem.Header.ToString())
                        {
                            case string pro when pro.Contains("评论"):
                                // Only the first page of up to 100 comments is requested for the
                                // current list.
                                HttpFactory.GetMusicListComment(new GetMusicListCommentRequest()
                                {
                                    header = new HttpService.Models.Header()
                                    {
                                        sonySelectId = CommonData.Sessions.userInfo.sonySelectId,
                                    },
                                    content = new GetMusicListCommentRequestContent()
                                    {
                                        musiclistId = MusicListDetail.musiclistId,
                                        pageNo = 0,
                                        pageSize = 100,
                                    }
                                }).ContinueWith(res =>
                                {
                                    if (res.Result != null)
                                    {
                                        // A null response leaves the current comments in place;
                                        // otherwise the response's item collection becomes the
                                        // source as it is.
                                        MusicListCommentSource = res.Result.content.item;
                                    }
                                });
                                break;

                            default:
                                break;
                        }
                    }
                  );
                }
                return _tabChangedCommand;
            }
        }

        private ICommand _collectionCommand;

        public ICommand CollectionCommand
        {
            get
            {
                if (_collectionCommand == null)
                {
                    _collectionCommand = new DelegateCommand<object>(item =>
                    {
                        if (string.IsNullOrEmpty(CommonData.Sessions.userInfo.sonySelectId))
                        {
                            Login();
                            return;
                        }
                        // Only a song row with a non-empty isfollow is handled. The exact string
                        // "false" means not yet favourited and sends isFollow 1; any other value
                        // sends 0 to remove it.
                        if (item is GetMusicListDetailMusicListItem song && !string.IsNullOrEmpty(song.isfollow))
                        {
                            if (song.isfollow == "false")
                            {
                                HttpFactory.MusicFollow(new MusicFollowRequest()
                                {
                                    header = new HttpService.Models.Header()
                                    {
                                        sonySelectId = CommonData.Sessions.userInfo.sonySelectId,
                                    },
                                    content = new MusicFollowRequestContent()
                                    {
                                        isFollow = 1,
                                        musicId = song.musicId
                                    }
                                }).ContinueWith(res =>
                                {
                                    // Only result code "1" counts as success, as for the like and
                                    // load calls.
                                    if (res.Result?.result?.code == "1")
                                    {
                                        // The row's isfollow changes only after the server
                                        // confirms, so a failure leaves the shown state as it was.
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
                                    header = new HttpService.Models.Header()
                                    {
                                        sonySelectId = CommonData.Sessions.userInfo.sonySelectId,
                                    },
                                    content = new MusicFollowRequestContent()
                                    {
                                        isFollow = 0,
                                        musicId = song.musicId
                                    }
                                }).ContinueWith(res =>
                                {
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
                   );
                }
                return _collectionCommand;
            }
        }

        private ICommand _multiAddToPlayListCommand;

        public ICommand MultiAddToPlayListCommand
        {
            get
            {
                if (_multiAddToPlayListCommand == null)
                {
                    _multiAddToPlayListCommand = new DelegateCommand<ListBox>(list =>
                    {
                        // Checked boxes are walked from last to first, and each new song is
                        // inserted at the same spot, so the added block keeps list order. Ticks on
                        // A, B and C are handled as C, B, A, and three inserts at index 0 leave A,
                        // B, C at the top.
                        var chkList = UiTreeHelper.FindVisualChild<CheckBox>(list);
                        if (chkList.Count > 0)
                        {
                            int resultCount = 0;
                            for (var count = chkList.Count() - 1; count >= 0; count--)
                            {
                                var chk = chkList[count];
                                if (chk.IsChecked == true)
                                {
                                    var song = chk.DataContext as GetMusicListDetailMusicListItem;
                                    if (song != null)
                                    {
                                        // A song already in PlayListSource under the same musicId
                                        // is skipped, which also drops a repeat of a song handled
                                        // earlier in this loop.
                                        var ifAdd = false;
                                        foreach (var item in PlayListSource)
                                        {
                                            if (item.musicId == song.musicId)
                                            {
                                                ifAdd = true;
                                                continue;
                                            }
                                        }

                                        if (!ifAdd)
                                        {
                                            ///歌单添加到播放列表
                                            var playlistmodel = new PlayListModel()
                                            {
                                                album = song.icon,
                                                icon = song.icon,
                                                artist = song.artist,
                                                isfollow = song.isfollow,
                                                musicId = song.musicId,
                                                name = song.musicName
                                            };
                                            // PlayListSource and RandomList are changed together
                                            // under LockList, always at the same index.
                                            lock (LockList)
                                            {
                                                // With an empty play list or no current song
                                                // (NowPlayId 0), the song goes to the front;
                                                // continue then moves on to the next checkbox.
                                                if (PlayListSource.Count == 0 || NowPlayId == 0)
                                                {
                                                    PlayListSource.Insert(0, playlistmodel);
                                                    RandomList.Insert(0, playlistmodel);
                                                    resultCount++;
                                                    continue;
                                                }

                                                var nowPlayingIndex = 0;
                                                // Otherwise the song goes right after the playing
                                                // one, e.g. a song playing at index 3 puts the new
                                                // entry at 4. If no entry matches NowPlayId, the
                                                // song is neither inserted nor counted.
                                                for (int y = 0; y < PlayListSource.Count; y++)
                                                {
                                                    if (PlayListSource[y].musicId == NowPlayId)
                                                    {
                                                        nowPlayingIndex = y;
                                                        PlayListSource.Insert(nowPlayingIndex + 1, playlistmodel);
                                                        RandomList.Insert(nowPlayingIndex + 1, playlistmodel);
                                                        resultCount++;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The tip appears only if at least one song was actually inserted.
                            if (resultCount != 0)
                            {
                                ShowTipBox("添加成功！");
                            }
                        }
                    }
                    );
                }
                return _multiAddToPlayListCommand;
            }
        }

        private ICommand _commentCommand;

        public ICommand CommentCommand
        {
            get
            {
                if (_commentCommand == null)
                {
                    _commentCommand = new DelegateCommand<TextBox>(text =>
                    {
                        if (string.IsNullOrEmpty(CommonData.Sessions.userInfo.sonySelectId))
                        {
                            Login();
                            return;
                        }
                        // Empty text, text made only of spaces, and a comment while no list is
                        // loaded are ignored.
                        if (string.IsNullOrWhiteSpace(text.Text) || MusicListDetail == null)
                        {
                            return;
                        }

                        // The trimmed text is sent with an empty title, and a "1" result shows a
                        // success tip.
                        HttpFactory.SaveMusicListComment(new SaveMusicListCommentRequest()
                        {
                            header = new HttpService.Models.Header()
                            {
                                sonySelectId = CommonData.Sessions.userInfo.sonySelectId,
                            },
                            content = new SaveMusicListCommentRequestContent()
                            {
                                musiclistId = MusicListDetail.musiclistId,
                                content = text.Text.Trim(),
                                title = ""
                            }
                        }).ContinueWith(res =>
                        {
                            if (res.Result?.result?.code == "1")
                            {
                                ShowTipBox("发表成功！");
                                var commentId = res.Result.content.commentId;
                            }
                        });
                    }
                   );
                }
                return _commentCommand;
            }
        }

        private ICommand _showContextMenuCommand;

        public ICommand ShowContextMenuCommand
        {
            get
            {
                if (_showContextMenuCommand == null)
                {
                    _showContextMenuCommand = new DelegateCommand<Button>(btn =>
                    {
                        // The id list is emptied first so the context menu acts on this one song
                        // only, discarding any ids ticked in multi-select mode.
                        MusicIdList.Clear();
                        if (btn.Parent is StackPanel stackPanel)
                        {
                            // The button must sit in a StackPanel whose parent Grid holds the
                            // row's popup; the first Popup found there is reopened with the same
                            // close-then-open step.
                            var grid = stackPanel.Parent as Grid;
                            var popups = UiTreeHelper.FindVisualChild<Popup>(grid);

                            popups[0].IsOpen = false;
                            popups[0].IsOpen = true;
                        }

                        // The song id is added only when the button's DataContext is a song row;
                        // otherwise MusicIdList stays empty.
                        if (btn.DataContext is GetMusicListDetailMusicListItem song)
                        {
                            MusicIdList.Add(song.musicId);
                        }
                    }
                   );
                }
                return _showContextMenuCommand;
            }
        }

        #endregion Command

        #region Override

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Multi-select mode, the tab and the count are reset on each arrival, so a newly
            // opened list does not inherit the previous list's state.
            MultiVisibility = Visibility.Collapsed;
            TabSelectIndex = 0;
            SelectCount = 0;
            // The caller must pass musiclistId as a boxed int; a missing or differently typed
            // value makes this cast throw before any request starts.
            var musiclistId = (int)navigationContext.Parameters["musiclistId"];

            #region ---http---

            // The loading overlay is hidden again after a success, after a non-"1" code and in the
            // catch, so every path through the continuation hides it.
            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
            HttpFactory.GetMusicListDetail(new GetMusicListDetailRequest()
            {
                header = new HttpService.Models.Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId,
                },
                content = new GetMusicListDetailRequestAlbumRequestContent()
                {
                    musiclistId = musiclistId,
                },
            }).ContinueWith(res =>
            {
                try
                {
                    // A faulted task, or a missing result member, throws when read here and lands
                    // in the catch, which logs the stack trace.
                    if (res.Result != null && res.Result.result.code == "1")
                    {
                        MusicListDetail = res.Result.content.ret;
                        // CancelFollowMusicList is visible only when the loaded list is already
                        // followed.
                        CancelFollowMusicList = MusicListDetail.isFollow ? Visibility.Visible : Visibility.Collapsed;
                        CommentTitle = $"评论({res.Result.content.ret.hasComment})";
                    }
                    EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                }
                catch (Exception ex)
                {
                    LogHelper.Info(ex.StackTrace);
                    EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                }
            });

            #endregion ---http---

            // The page view is recorded as soon as the request starts, without waiting for its
            // result.
            PutPageViewRecord("歌单详情");
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Clearing the detail makes the tab and comment commands ignore input until the next
            // load succeeds, and clearing the ids drops any selection.
            MusicListDetail = null;
            MusicIdList.Clear();
        }

        public MusicListDetailViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
        }

        #endregion Override
    }
}

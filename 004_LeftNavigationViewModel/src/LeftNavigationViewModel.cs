/*
 * Backs the left navigation pane: its commands move the MainContentRegion between views through
 * Prism's region manager, open the membership purchase dialog, load free-trial tracks into the
 * play queue and manage the user's song lists in GlobalData.SongMenuList through HttpFactory
 * calls. Login state is read from Sessions.userInfo; a non-empty user id means logged in, and
 * commands that need an account call Login() when it is empty. Server replies are handled in task
 * continuations and count as successful only when result.code is "1". The play queues
 * PlayListSource and RandomList are shared with other code and are changed under LockList.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure;
using SharedStructure.CommonData;
using SharedStructure.Controls;
using SharedStructure.Models;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilities.UiTreeHelper;

namespace LeftNavigation.ViewModel
{
    /// <summary>
    /// View model for the left pane; its state is set from the session at construction and
    /// refreshed through the base-class hooks UserLogIn and RefreshGrade and two aggregated events.
    /// </summary>
    public class LeftNavigationViewModel : ViewModelBase
    {
        /// <summary>
        /// Handlers are attached before the session check, so a later login or grade refresh
        /// reaches this instance. With a user id already in the session, grade info is fetched and
        /// LogInEvent is called at once; otherwise only the login text is made visible.
        /// </summary>
        public LeftNavigationViewModel(IRegionManager regionManager, IEventAggregator eventAggregator) : base(eventAggregator, regionManager)
        {
            UserLogIn += LeftNavigationViewModel_UserLogIn;
            RefreshGrade += GetBasicInfo;
            // AnimationStartEvent carries the Visibility for the left-arrow animation;
            // RedDotShowEvent carries the red-dot flag, which OpenLocalHiResCommand clears by
            // publishing false.
            EventAggregator.GetEvent<AnimationStartEvent>().Subscribe(p => LeftArrowAniVisibility = p);
            EventAggregator.GetEvent<RedDotShowEvent>().Subscribe(p => IsRedDotShow = p);
            if (!string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
            {
                GetBasicInfo();
                LogInEvent();
            }
            else
            {
                LoginTextVisible = Visibility.Visible;
            }
        }

        /// <summary>
        /// Backing fields for the commands below; each command is created on the first get of its
        /// property and returned unchanged afterwards, so bindings receive the same instance every
        /// time.
        /// </summary>
        private ICommand _couponCommand;
        private ICommand _buyMemberCommand;
        private ICommand _addNewSongMenuCommand;

        private ICommand _menuItemPlayAllCommand;
        private ICommand _menuItemRenameCommand;
        private ICommand _menuItemDeleteCommand;

        private ICommand _mySongMenuListSelectionChangedCommand;
        private ICommand _mySongMenuListMouseLeftButtonDownCommand;
        private ICommand _mySongMenuListKeyDownCommand;
        private ICommand _mySongMenuListItemMlbdCommand;

        private ICommand _freeTrailCommand;
        private ICommand _findMusicCommand;
        private ICommand _logInCommand;
        private ICommand _logoutCommand;
        /// <summary>
        /// These two public auto-properties are the lazy backing stores for OpenLocalHiResCommand
        /// and OpenLatestPlayCommand; the private setter lets only this class assign them.
        /// </summary>
        public ICommand _openLocalHiResCommand { get; private set; }
        public ICommand _openLatestPlayCommand { get; private set; }
        private ICommand _openMyCollectionCmd;
        private ICommand _getPaidGoodsCommand;
        private ICommand _myDownloadCommand;
        private ICommand _myAccountCommand;

        /// <summary>
        /// 打开Local Hi-Res命令
        /// </summary>
        public ICommand OpenLocalHiResCommand
        {
            get
            {
                if (_openLocalHiResCommand == null)
                {
                    _openLocalHiResCommand = new DelegateCommand(() =>
                    {
                        // Publishing false hides the red dot for every subscriber, including this
                        // view model's own IsRedDotShow.
                        EventAggregator.GetEvent<RedDotShowEvent>().Publish(false);
                        // Navigation is requested only when the region's current journal entry is
                        // not already this view, so a repeated click does not navigate to the view
                        // already shown.
                        if (RegionManager.Regions["MainContentRegion"].NavigationService.Journal.CurrentEntry.Uri.ToString() != "LocalHiresMainView")
                        {
                            RegionManager.RequestNavigate("MainContentRegion", "LocalHiresMainView");
                        }
                    });
                }
                return _openLocalHiResCommand;
            }
        }

        /// <summary>
        /// 兑换券命令
        /// </summary>
        public ICommand CouponCommand
        {
            get
            {
                if (_couponCommand == null)
                {
                    _couponCommand = new DelegateCommand(() =>
                    {
                        // Unlike most navigation commands here, this one requests CouponView even
                        // when it is already current.
                        RegionManager.RequestNavigate("MainContentRegion", "CouponView");
                    });
                }
                return _couponCommand;
            }
        }

        /// <summary>
        /// 购买会员命令
        /// </summary>
        public ICommand BuyMemberCommand
        {
            get
            {
                if (_buyMemberCommand == null)
                {
                    _buyMemberCommand = new DelegateCommand(() =>
                    {
                        // ShowDialog blocks until the purchase window is closed; GetBasicInfo then
                        // reloads the grade so a completed purchase shows up in the pane.
                        var webView = new WebBrowserControl(Constant.BuyMember);
                        webView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        webView.ShowDialog();
                        GetBasicInfo();
                    });
                }
                return _buyMemberCommand;
            }
        }

        /// <summary>
        /// 新建歌单命令
        /// </summary>
        public ICommand AddNewSongMenuCommand
        {
            get
            {
                if (_addNewSongMenuCommand == null)
                {
                    _addNewSongMenuCommand = new DelegateCommand(() =>
                    {
                        // Without a user id the click starts login instead of adding a blank song
                        // list row.
                        if (string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
                        {
                            Login();
                        }
                        else
                        {
                            AddNewSongMenu();
                        }
                    });
                }
                return _addNewSongMenuCommand;
            }
        }

        /// <summary>
        /// 歌单菜单播放全部命令
        /// </summary>
        public ICommand MenuItemPlayAllCommand
        {
            get
            {
                if (_menuItemPlayAllCommand == null)
                {
                    // The parameter is the TextBlock of a context-menu row; its DataContext is
                    // taken as the UserPlayListItem, and that item's position in
                    // GlobalData.SongMenuList gives the playlistId to play.
                    _menuItemPlayAllCommand = new DelegateCommand<TextBlock>((TextBlock tb) =>
                    {
                        if (tb.DataContext != null)
                        {
                            if (GlobalData.SongMenuList.Count > 0)
                            {
                                int i = GlobalData.SongMenuList.IndexOf(tb.DataContext as UserPlayListItem);
                                PlayUserPlayList(GlobalData.SongMenuList[i].playlistId);
                            }
                        }
                    });
                }
                return _menuItemPlayAllCommand;
            }
        }
        /// <summary>
        /// 歌单菜单重命名
        /// </summary>
        public ICommand MenuItemRenameCommand
        {
            get
            {
                if (_menuItemRenameCommand == null)
                {
                    // Rename only puts the row into edit mode; the new name is saved when Return
                    // is pressed, in MySongMenuListKeyDownCommand.
                    _menuItemRenameCommand = new DelegateCommand<TextBlock>((TextBlock tb) =>
                    {
                        if (tb != null && tb.DataContext != null)
                        {
                            if (GlobalData.SongMenuList.Count > 0)
                            {
                                int i = GlobalData.SongMenuList.IndexOf(tb.DataContext as UserPlayListItem);
                                GlobalData.SongMenuList[i].isEditing = true;
                            }
                        }
                    });
                }
                return _menuItemRenameCommand;
            }
        }

        /// <summary>
        /// 歌单菜单删除命令
        /// </summary>
        public ICommand MenuItemDeleteCommand
        {
            get
            {
                if (_menuItemDeleteCommand == null)
                {
                    _menuItemDeleteCommand = new DelegateCommand<TextBlock>((TextBlock tb) =>
                    {
                        if (tb != null && tb.DataContext != null)
                        {
                            if (GlobalData.SongMenuList.Count > 0)
                            {
                                UserPlayListItem userPlayListItem = tb.DataContext as UserPlayListItem;
                                if (userPlayListItem != null)
                                {
                                    // The delete request takes an array of ids; here it holds just
                                    // this playlist. The row is removed from the local list right
                                    // away, without waiting for the server reply.
                                    int[] playlistIdList = new int[] { userPlayListItem.playlistId };
                                    DeleteUserPlayList(playlistIdList);
                                    GlobalData.SongMenuList.Remove(userPlayListItem);
                                }
                            }
                        }
                    });
                }
                return _menuItemDeleteCommand;
            }
        }

        /// <summary>
        /// 歌单选择改变命令
        /// </summary>
        public ICommand MySongMenuListSelectionChangedCommand
        {
            get
            {
                if (_mySongMenuListSelectionChangedCommand == null)
                {
                    _mySongMenuListSelectionChangedCommand = new DelegateCommand<ListBox>((ListBox l) =>
                    {
                        // Any selection change takes every row out of edit mode and drops rows
                        // with a blank name, just as a left click on the list does.
                        ChangeEditStatusAndDeleteEmptyOrWhiteSpace();
                    });
                }
                return _mySongMenuListSelectionChangedCommand;
            }
        }

        /// <summary>
        /// 鼠标左键选择改变命令
        /// </summary>
        public ICommand MySongMenuListMouseLeftButtonDownCommand
        {
            get
            {
                if (_mySongMenuListMouseLeftButtonDownCommand == null)
                {
                    _mySongMenuListMouseLeftButtonDownCommand = new DelegateCommand(() =>
                    {
                        ChangeEditStatusAndDeleteEmptyOrWhiteSpace();
                    });
                }
                return _mySongMenuListMouseLeftButtonDownCommand;
            }
        }

        /// <summary>
        /// 我的歌单菜单列表键盘按下事件
        /// </summary>
        public ICommand MySongMenuListKeyDownCommand
        {
            get
            {
                if (_mySongMenuListKeyDownCommand == null)
                {
                    _mySongMenuListKeyDownCommand = new DelegateCommand<KeyEventArgs>((KeyEventArgs e) =>
                    {
                        // Only Return is acted on; other keys are left to the TextBox.
                        if (e.Key == Key.Return)
                        {
                            // The key must come from the editing TextBox; keys raised by other
                            // elements are ignored.
                            TextBox tb = e.Source as TextBox;
                            if (tb == null)
                            {
                                return;
                            }
                            // A blank or space-only name is refused with a tip, and because the
                            // method returns here the row stays in edit mode so the user can type
                            // again.
                            if (tb.Text.Trim() == string.Empty)
                            {
                                ShowTipBox("歌单名称不能为空");
                                return;
                            }
                            UserPlayListItem userPlayListItem = tb.DataContext as UserPlayListItem;
                            // The TextBox's DataContext supplies the row's playlistId; the name is
                            // saved with an empty music id string, and the list is reloaded from
                            // the server once the save call has finished.
                            SaveUserPlayListWithRefresh(userPlayListItem.playlistId, tb.Text, "");
                            // Edit mode ends and blank rows are removed at once, before the reload
                            // replaces the whole list.
                            ChangeEditStatusAndDeleteEmptyOrWhiteSpace();
                            // Marking the key handled keeps Return from reaching handlers further
                            // along the event route.
                            e.Handled = true;
                        }
                    });
                }
                return _mySongMenuListKeyDownCommand;
            }
        }

        /// <summary>
        /// 歌单菜单列表项鼠标左键单击命令
        /// </summary>
        public ICommand MySongMenuListItemMlbdCommand
        {
            get
            {
                if (_mySongMenuListItemMlbdCommand == null)
                {
                    _mySongMenuListItemMlbdCommand = new DelegateCommand<MouseButtonEventArgs>((MouseButtonEventArgs e) =>
                    {
                        // Only single clicks open the detail view; the second click of a double
                        // click has ClickCount 2 and is ignored.
                        if (e.ClickCount == 1)
                        {
                            // The click source can be any element inside the item template, so the
                            // visual tree is walked upward to the enclosing ListBoxItem.
                            ListBoxItem listBoxItem = UiTreeHelper.FindVisualParent<ListBoxItem>(e.Source as DependencyObject);
                            if (listBoxItem != null && listBoxItem.Content != null)
                            {
                                if (listBoxItem.Content is UserPlayListItem)
                                {
                                    UserPlayListItem userPlayListItem = listBoxItem.Content as UserPlayListItem;
                                    IRegionNavigationJournal Journal = RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
                                    NavigationParameters parms = new NavigationParameters();
                                    // The clicked UserPlayListItem is passed to MySongMenuView as
                                    // the navigation parameter named mySongMenuDetail.
                                    parms.Add("mySongMenuDetail", userPlayListItem);
                                    RegionManager.RequestNavigate("MainContentRegion", "MySongMenuView", parms);
                                }
                            }
                        }
                    });
                }
                return _mySongMenuListItemMlbdCommand;
            }
        }

        /// <summary>
        /// 新建歌单
        /// </summary>
        private void AddNewSongMenu()
        {
            // With an empty list a blank editing row is inserted here; the block below then finds
            // that blank row at index 0 and returns, so a single new row results.
            if (GlobalData.SongMenuList.Count == 0)
            {
                UserPlayListItem collection = new UserPlayListItem
                {
                    name = "",
                    isEditing = true,
                };
                GlobalData.SongMenuList.Insert(0, collection);//插入新行
            }
            if (GlobalData.SongMenuList.Count >= 1)
            {
                // A blank top row means a new row is already waiting for a name, so no second one
                // is added; clicking New twice therefore leaves one blank row.
                if (GlobalData.SongMenuList[0].name.Trim() == string.Empty)
                {
                    return;
                }
                // All existing rows leave edit mode so only the newly inserted row shows an input
                // box.
                foreach (var item in GlobalData.SongMenuList)
                {
                    UserPlayListItem userPlayListItem = item as UserPlayListItem;
                    if (userPlayListItem != null)
                    {
                        userPlayListItem.isEditing = false;
                    }
                }
                UserPlayListItem collection = new UserPlayListItem()
                {
                    name = "",
                    isEditing = true,
                };
                GlobalData.SongMenuList.Insert(0, collection);//插入新行
            }
        }

        /// <summary>
        /// 清除编辑按钮和输入框并删除空的歌单
        /// </summary>
        private void ChangeEditStatusAndDeleteEmptyOrWhiteSpace()
        {
            // Runs after selection changes, left clicks and a saved rename; it ends editing on
            // every row and removes any row whose name is empty or only spaces.
            if (GlobalData.SongMenuList.Count > 0)
            {
                foreach (var item in GlobalData.SongMenuList)
                {
                    item.isEditing = false;
                }
                //当值为 空字符串或者只有空格时 删除
                System.Collections.Generic.List<int> emptyIndexList = new System.Collections.Generic.List<int>();
                // Indexes are collected first and removed from the highest down, so earlier
                // removals do not shift positions still to be removed; with blanks at 0 and 2,
                // index 2 is removed first, then 0.
                for (int i = 0; i < GlobalData.SongMenuList.Count; i++)
                {
                    if (GlobalData.SongMenuList[i].name.Trim() == string.Empty)
                    {
                        emptyIndexList.Add(i);
                    }
                }
                for (int i = emptyIndexList.Count - 1; i >= 0; i--)
                {
                    GlobalData.SongMenuList.RemoveAt(emptyIndexList[i]);
                }
            }
        }

        /// <summary>
        /// 获取用户歌单列表
        /// </summary>
        private void GetUserPlayLists()
        {
            // Requests the user's song lists with only the session user id in the header.
            var result = HttpFactory.GetUserPlayLists(new CommonRequest
            {
                header = new Header
                {
                    sonySelectId = Sessions.userInfo.sonySelectId
                }
            });
            // On success the server list replaces GlobalData.SongMenuList as a whole, which also
            // discards local rows such as blank unsaved ones; a null reply or a code other than 1
            // keeps the current list.
            result.ContinueWith((res) =>
            {
                if (res.Result == null)
                {
                    return;
                }
                if (res.Result.result.code != "1")
                {
                    return;
                }
                GlobalData.SongMenuList = res.Result.content.list;
            });
        }

        /// <summary>
        /// 播放用户歌单: its tracks replace the queue and the first one is played
        /// </summary>
        /// <param name="playlistId"></param>
        private void PlayUserPlayList(int playlistId)
        {
            var result = HttpFactory.GetUserPlayListDetail(new UserPlaylistDetailRequest
            {
                header = new Header
                {
                    sonySelectId = Sessions.userInfo.sonySelectId
                },
                content = new UserPlaylistDetailRequestContent
                {
                    playlistId = playlistId
                }
            });
            // A failed request or an empty playlist leaves the queue as it is.
            result.ContinueWith((res) =>
            {
                if (res.Result == null)
                {
                    return;
                }
                if (res.Result.result.code != "1" || res.Result.content.list.Count == 0)
                {
                    return;
                }
                // Both queues are cleared and refilled inside one lock, so readers that also take
                // LockList do not see a half-filled queue; RandomList receives the same model
                // objects as PlayListSource.
                lock (LockList)
                {
                    PlayListSource.Clear();
                    RandomList.Clear();
                    foreach (var item in res.Result.content.list)
                    {
                        PlayListModel model = new PlayListModel
                        {
                            isfollow = item.isfollow,
                            artist = item.artist,
                            icon = item.icon,
                            musicId = item.musicId,
                            name = item.name
                        };
                        PlayListSource.Add(model);
                        RandomList.Add(model);
                    }
                }
                // Playback starts with the first track by publishing its musicId; the empty-list
                // check above keeps index 0 in range.
                EventAggregator.GetEvent<PlayEvent>().Publish(PlayListSource[0].musicId);
                ShowCurrentPlay();
            });
        }

        /// <summary>
        /// 保存用户歌单
        /// </summary>
        /// <param name="playlistId"></param>
        /// <param name="name"></param>
        /// <param name="musicIds"></param>
        private void SaveUserPlayList(int playlistId, string name, string musicIds)
        {
            // Sends the playlist id, name and music ids; success shows a tip, and any other
            // outcome is silent.
            var result = HttpFactory.SaveUserPlayList(new SaveUserPlaylistRequest
            {
                header = new Header
                {
                    sonySelectId = Sessions.userInfo.sonySelectId
                },
                content = new SaveUserPlaylistRequestContent
                {
                    playlistId = playlistId,
                    musicIds = musicIds,
                    name = name
                }
            });
            result.ContinueWith((res) =>
            {
                if (res.Result == null)
                {
                    return;
                }
                if (res.Result.result.code != "1")
                {
                    return;
                }
                var flag = res.Result.content;
                if (res.Result.result.code == "1")
                {
                    ShowTipBox("保存成功");
                }
            });
        }

        /// <summary>
        /// 删除用户歌单
        /// </summary>
        /// <param name="playlistIdList"></param>
        private void DeleteUserPlayList(int[] playlistIdList)
        {
            // Called by the delete menu command; it shows a tip on success but does not touch
            // GlobalData.SongMenuList, since the caller has already removed the row.
            var result = HttpFactory.DeleteUserPlayList(new DeleteUserPlaylistRequest
            {
                header = new Header
                {
                    sonySelectId = Sessions.userInfo.sonySelectId
                },
                content = new DeleteUserPlaylistRequestContent
                {
                    playlistIdList = playlistIdList
                }
            });
            result.ContinueWith((res) =>
            {
                if (res.Result == null)
                {
                    return;
                }
                if (res.Result.result.code != "1")
                {
                    return;
                }
                var flag = res.Result.content;
                if (res.Result.result.code == "1")
                {
                    ShowTipBox("删除成功");
                }
            });
        }

        /// <summary>
        /// 保存用户歌单且刷新
        /// </summary>
        /// <param name="playlistId"></param>
        /// <param name="name"></param>
        /// <param name="musicIds"></param>
        private void SaveUserPlayListWithRefresh(int playlistId, string name, string musicIds)
        {
            // Same request as SaveUserPlayList, followed by a reload of the song lists from the
            // server.
            var result = HttpFactory.SaveUserPlayList(new SaveUserPlaylistRequest
            {
                header = new Header
                {
                    sonySelectId = Sessions.userInfo.sonySelectId
                },
                content = new SaveUserPlaylistRequestContent
                {
                    playlistId = playlistId,
                    musicIds = musicIds,
                    name = name
                }
            });
            result.ContinueWith((res) =>
            {
                if (res.Result == null)
                {
                    return;
                }
                if (res.Result.result.code != "1")
                {
                    return;
                }
                var flag = res.Result.content;
                if (res.Result.result.code == "1")
                {
                    ShowTipBox("保存成功");
                }
            }).ContinueWith(t =>
            {
                GetUserPlayLists();
            });
        }

        /// <summary>
        /// 删除用户歌单且刷新
        /// </summary>
        /// <param name="playlistIdList"></param>
        private void DeleteUserPlayListWithRefresh(int[] playlistIdList)
        {
            // Same request as DeleteUserPlayList, followed by a reload of the song lists.
            var result = HttpFactory.DeleteUserPlayList(new DeleteUserPlaylistRequest
            {
                header = new Header
                {
                    sonySelectId = Sessions.userInfo.sonySelectId
                },
                content = new DeleteUserPlaylistRequestContent
                {
                    playlistIdList = playlistIdList
                }
            });
            result.ContinueWith((res) =>
            {
                if (res.Result == null)
                {
                    return;
                }
                if (res.Result.result.code != "1")
                {
                    return;
                }
                var flag = res.Result.content;
                if (res.Result.result.code == "1")
                {
                    ShowTipBox("删除成功");
                }
            }).ContinueWith(t =>
            {
                // Runs after the first continuation in every case, so the list is reloaded even
                // when the delete failed.
                GetUserPlayLists();
            });
        }


        /// <summary>
        /// 免费试听命令
        /// </summary>
        public ICommand FreeTrailCommand
        {
            get
            {
                if (_freeTrailCommand == null)
                {
                    _freeTrailCommand = new DelegateCommand(() =>
                    {
                        // The request is started on a pool thread, so the command returns to the
                        // UI at once.
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            var result = HttpFactory.GetFreeTrail(new CommonRequest
                            {
                                header = new Header
                                {
                                    sonySelectId = Sessions.userInfo.sonySelectId
                                }
                            });

                            result.ContinueWith((res) =>
                            {
                                // Only a code of "1" with a non-null items list replaces the
                                // queues; the null-conditional checks make a null reply, result or
                                // content count as failure and leave the queues as they are.
                                if (res.Result?.result?.code == "1" && res.Result.content?.items != null)
                                {
                                    // Clearing and each later addition take LockList separately,
                                    // whereas PlayUserPlayList fills the queues inside a single
                                    // lock.
                                    lock (LockList)
                                    {
                                        PlayListSource.Clear();
                                        RandomList.Clear();
                                    }
                                    foreach (var item in res.Result.content.items)
                                    {
                                        // Tracks are marked isFreeTrail so that
                                        // LeftNavigationViewModel_UserLogIn can find them after
                                        // login and reset their rights; rights is kept as the text
                                        // form of the server value.
                                        PlayListModel model = new PlayListModel
                                        {
                                            artist = item.artist,
                                            icon = item.smallIcon,
                                            musicId = item.musicId,
                                            name = item.name,
                                            album = item.albumName,
                                            isFreeTrail = true,
                                            rights = item.rights.ToString()
                                        };
                                        lock (LockList)
                                        {
                                            PlayListSource.Add(model);
                                            RandomList.Add(model);
                                        }
                                    }
                                    // The tip appears only when at least one track was added; an
                                    // empty items list clears the queues without a message.
                                    if (PlayListSource.Count > 0)
                                    {
                                        ShowTipBox("已添加到播放列表！");
                                    }
                                }
                            });
                        });
                    });
                }
                return _freeTrailCommand;
            }
        }
        /// <summary>
        /// 发现音乐命令
        /// </summary>
        public ICommand FindMusicCommand
        {
            get
            {
                if (_findMusicCommand == null)
                {
                    _findMusicCommand = new DelegateCommand(() =>
                    {
                        if (RegionManager.Regions["MainContentRegion"].NavigationService.Journal.CurrentEntry.Uri.ToString() != "MainContentTabControlView")
                        {
                            RegionManager.RequestNavigate("MainContentRegion", "MainContentTabControlView");
                        }
                        // The tab index is reset to 0 even when the view was already shown, so the
                        // command also returns to the first tab.
                        GlobalData.MainTabSelectedIndex = 0;
                    });
                }
                return _findMusicCommand;
            }
        }

        /// <summary>
        /// 登录命令
        /// </summary>
        public ICommand LogInCommand
        {
            get
            {
                if (_logInCommand == null)
                {
                    _logInCommand = new DelegateCommand(() =>
                    {
                        // With a user id already present there is nothing to do.
                        if (!string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
                        {
                            return;
                        }
                        Login();
                    });
                }
                return _logInCommand;
            }
        }

        /// <summary>
        /// 退出命令
        /// </summary>
        public ICommand LogOutCommand
        {
            get
            {
                if (_logoutCommand == null)
                {
                    _logoutCommand = new DelegateCommand(() =>
                    {
                        // This icon path matches the initializer of _userInfo, restoring the
                        // logged-out avatar.
                        UserInfo.userIcon = "/SharedStructure;component/Resource/Images/icn_menu_account profile.png";
                        UserInfo.gradeName = "";
                        UserInfo.userName = "";
                        // Clearing the session user id is what the other commands check to treat
                        // the user as logged out.
                        Sessions.userInfo.sonySelectId = "";
                        Sessions.userInfo.gradeName = "";
                        LogOutEvent();
                        // RefreshMemberCenterEvent is published only after the session fields have
                        // been cleared.
                        EventAggregator.GetEvent<RefreshMemberCenterEvent>().Publish();
                        LoginTextVisible = Visibility.Visible;
                        IsPlus = Visibility.Collapsed;
                        // Local song lists are dropped; GetUserPlayLists loads them again after
                        // the next login.
                        GlobalData.SongMenuList.Clear();
                    });
                }
                return _logoutCommand;
            }
        }

        /// <summary>
        /// Lastest play命令
        /// </summary>
        public ICommand OpenLatestPlayCommand
        {
            get
            {
                if (_openLatestPlayCommand == null)
                {
                    _openLatestPlayCommand = new DelegateCommand(() =>
                    {
                        if (RegionManager.Regions["MainContentRegion"].NavigationService.Journal.CurrentEntry.Uri.ToString() != "LatestPlayView")
                        {
                            RegionManager.RequestNavigate("MainContentRegion", "LatestPlayView");
                        }
                    });
                }
                return _openLatestPlayCommand;
            }
        }

        /// <summary>
        /// 打开MyCollection命令
        /// </summary>
        public ICommand OpenMyCollectionCmd
        {
            get
            {
                if (_openMyCollectionCmd == null)
                {
                    _openMyCollectionCmd = new DelegateCommand(() =>
                    {
                        // This view needs an account: without a user id it starts login; otherwise
                        // it navigates unless the view is already current.
                        if (string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
                        {
                            Login();
                        }
                        else
                        {
                            if (RegionManager.Regions["MainContentRegion"].NavigationService.Journal.CurrentEntry.Uri.ToString() != "MyCollectionMainView")
                            {
                                RegionManager.RequestNavigate("MainContentRegion", "MyCollectionMainView");
                            }
                        }
                    });
                }
                return _openMyCollectionCmd;
            }
        }

        /// <summary>
        /// getpaid命令
        /// </summary>
        public ICommand GetPaidGoodsCommand
        {
            get
            {
                if (_getPaidGoodsCommand == null)
                {
                    _getPaidGoodsCommand = new DelegateCommand(() =>
                    {
                        // Same login check as OpenMyCollectionCmd, leading to BoughtMusicView.
                        if (string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
                        {
                            Login();
                        }
                        else
                        {
                            if (RegionManager.Regions["MainContentRegion"].NavigationService.Journal.CurrentEntry.Uri.ToString() != "BoughtMusicView")
                            {
                                RegionManager.RequestNavigate("MainContentRegion", "BoughtMusicView");
                            }
                        }
                    });
                }
                return _getPaidGoodsCommand;
            }
        }

        /// <summary>
        /// myDownload命令
        /// </summary>
        public ICommand MyDownloadCommand
        {
            get
            {
                if (_myDownloadCommand == null)
                {
                    _myDownloadCommand = new DelegateCommand(() =>
                    {
                        // Needs no login; it navigates only when MyDownloadView is not already
                        // current.
                        if (RegionManager.Regions["MainContentRegion"].NavigationService.Journal.CurrentEntry.Uri.ToString() != "MyDownloadView")
                        {
                            RegionManager.RequestNavigate("MainContentRegion", "MyDownloadView");
                        }
                    });
                }
                return _myDownloadCommand;
            }
        }

        /// <summary>
        /// 账户命令
        /// </summary>
        public ICommand MyAccountCommand
        {
            get
            {
                if (_myAccountCommand == null)
                {
                    _myAccountCommand = new DelegateCommand(() =>
                    {
                        // Needs an account; with one, MemberCenterView is requested even when it
                        // is already shown.
                        if (string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
                        {
                            Login();
                        }
                        else
                        {
                            RegionManager.RequestNavigate("MainContentRegion", "MemberCenterView");
                        }
                    });
                }
                return _myAccountCommand;
            }
        }

        /// <summary>
        /// Set only from AnimationStartEvent in the constructor.
        /// </summary>
        private Visibility _leftArrowAniVisibility = Visibility.Collapsed;
        public Visibility LeftArrowAniVisibility
        {
            get
            {
                return _leftArrowAniVisibility;
            }
            set
            {
                SetProperty(ref _leftArrowAniVisibility, value);
            }
        }

        private Visibility _isPLus = Visibility.Collapsed;
        /// <summary>
        /// Visible only for grade 200 with a grade name left after the overdue check in
        /// GetBasicInfo; logout collapses it.
        /// </summary>
        public Visibility IsPlus
        {
            get
            {
                return _isPLus;
            }
            set
            {
                SetProperty(ref _isPLus, value);
            }
        }

        private bool _isRedDotShow;
        /// <summary>
        /// Set from RedDotShowEvent, which OpenLocalHiResCommand publishes with false.
        /// </summary>
        public bool IsRedDotShow
        {
            get
            {
                return _isRedDotShow;
            }
            set
            {
                SetProperty(ref _isRedDotShow, value);
            }
        }

        /// <summary>
        /// 用户信息
        /// </summary>
        private User _userInfo = new User { userIcon = "/SharedStructure;component/Resource/Images/icn_menu_account profile.png" };
        /// <summary>
        /// Starts as a placeholder carrying only the default avatar; after login it is set to
        /// Sessions.userInfo, and GetBasicInfo writes gradeName and endData through it.
        /// </summary>
        public User UserInfo
        {
            get { return _userInfo; }
            set
            {
                SetProperty(ref _userInfo, value);
            }
        }

        private Visibility _buyMemberVisible = Visibility.Hidden;
        /// <summary>
        /// 购买会员可见性
        /// </summary>
        public Visibility BuyMemberVisible
        {
            get { return _buyMemberVisible; }
            set
            {
                SetProperty(ref _buyMemberVisible, value);
            }
        }

        private Visibility _endDataVisible = Visibility.Hidden;
        /// <summary>
        /// 到期时间可见性
        /// </summary>
        public Visibility EndDataVisible
        {
            get { return _endDataVisible; }
            set
            {
                SetProperty(ref _endDataVisible, value);
            }
        }

        private Visibility _loginTextVisible = Visibility.Collapsed;
        /// <summary>
        /// LogIn文字可见性
        /// </summary>
        public Visibility LoginTextVisible
        {
            get { return _loginTextVisible; }
            set
            {
                SetProperty(ref _loginTextVisible, value);
            }
        }

        /// <summary>
        /// 用户登录成功后执行
        /// </summary>
        private void LeftNavigationViewModel_UserLogIn()
        {
            // Handler for the base-class UserLogIn hook; nothing happens if the session still has
            // no user id.
            if (!string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
            {
                UserInfo = Sessions.userInfo;
                // Logged-in users no longer see the free-trial control.
                GlobalData.FreeTrailControlVisible = Visibility.Hidden;
                // Grade, playlists and the trial-track rights update run off the UI thread. The
                // loop below reads PlayListSource under LockList, as other threads may be adding.
                System.Threading.Tasks.Task.Run(() =>
                {
                    GetBasicInfo();
                    GetUserPlayLists();
                    lock (LockList)
                    {
                        foreach (var item in PlayListSource)
                        {
                            if (item.isFreeTrail)
                            {
                                // Free-trial tracks already in the queue get their rights set to
                                // "0" once the user has logged in.
                                item.rights = "0";
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 获取个人基本信息
        /// </summary>
        private void GetBasicInfo()
        {
            // Also serves as the RefreshGrade handler and runs again after the purchase dialog
            // closes.
            var result = HttpFactory.GetBasicInfo(new CommonRequest
            {
                header = new Header
                {
                    sonySelectId = Sessions.userInfo.sonySelectId
                }
            });
            result.ContinueWith(res =>
            {
                // A null reply, a null result or a code other than "1" changes nothing, so the
                // pane keeps its previous grade text.
                if (res.Result?.result?.code == "1")
                {
                    // Grades 100 and 200 get fixed display names; any other grade shows the
                    // gradeName sent by the server.
                    if (res.Result.content.grade == 100)
                    {
                        UserInfo.gradeName = "音乐会员";
                    }
                    else if (res.Result.content.grade == 200)
                    {
                        UserInfo.gradeName = "音乐PLUS会员";
                    }
                    else
                    {
                        UserInfo.gradeName = res.Result.content.gradeName;
                    }
                    // isOverdue is compared as the string "true"; an overdue membership blanks the
                    // name whatever the grade.
                    if (res.Result.content.isOverdue == "true")
                    {
                        UserInfo.gradeName = "";
                    }
                    // The PLUS badge follows grade 200 while a grade name is left, so an overdue
                    // membership, whose name was cleared just above, shows no badge.
                    IsPlus = res.Result.content.grade == 200 && !string.IsNullOrEmpty(UserInfo.gradeName) ? Visibility.Visible : Visibility.Collapsed;
                    // The session copy takes the name before the placeholder text below is filled
                    // in, so Sessions.userInfo.gradeName stays empty for users without an active
                    // membership.
                    Sessions.userInfo.gradeName = UserInfo.gradeName;
                    Sessions.userInfo.isRenewal = res.Result.content.isRenewal;
                    // An empty name here means no membership or an expired one: the pane shows a
                    // fixed placeholder, the purchase prompt and no end date. For example, grade
                    // 200 with isOverdue "true" ends here with the name cleared, IsPlus collapsed
                    // and BuyMemberVisible Visible.
                    if (string.IsNullOrEmpty(UserInfo.gradeName))
                    {
                        UserInfo.gradeName = "尚未开通会员";
                        BuyMemberVisible = Visibility.Visible;
                        EndDataVisible = Visibility.Hidden;
                    }
                    else
                    {
                        BuyMemberVisible = Visibility.Hidden;
                        EndDataVisible = Visibility.Visible;
                    }
                    // The end date is copied into the session whether or not a membership is
                    // active.
                    UserInfo.endData = res.Result.content.endDataString;
                    Sessions.userInfo.endData = UserInfo.endData;
                    // Published after the session grade, renewal flag and end date have been
                    // updated.
                    EventAggregator.GetEvent<RefreshMemberCenterEvent>().Publish();
                    // After a successful info reply, LogInDevice is sent with the same session
                    // user id.
                    var t = HttpFactory.LogInDevice(new CommonRequest
                    {
                        header = new Header
                        {
                            sonySelectId = Sessions.userInfo.sonySelectId
                        }
                    });
                    t.ContinueWith(r =>
                    {
                    });
                    // A successful reply means a user is logged in, so the login text is hidden.
                    LoginTextVisible = Visibility.Collapsed;
                }
            });
        }
    }
}

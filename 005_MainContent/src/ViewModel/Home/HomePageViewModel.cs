/*
 * Drives the home page of a music client: it loads the home data once, fills the lists that the
 * page's controls bind to, and builds the page's sections in code from a server-supplied layout.
 * The constructor calls GetHomePageData, which shows the loading overlay and requests the home
 * data. On success, its continuation fills the banner, song-list, album, recommended-song and
 * chart collections, then switches to the UI thread to lay out the sections and hide the overlay.
 * SetHomePageLayout adds one control per layout entry to the grid that LayoutCommand stored, so
 * the view must run LayoutCommand before that continuation reaches the layout step. The commands
 * handle the carousel offset, chart category changes, "more" navigation, the row context menu,
 * follow toggling and banner clicks; BannerDetail opens the banner's target and records the click.
 */
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using MainContent.Controls.HomePage;
using Prism.Events;
using Prism.Regions;
using SharedStructure.CommonData;
using SharedStructure.ModelBase;
using Prism.Commands;
using SharedStructure.PubSubEvent;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Utilities.LogHelper;
using Utilities.UiTreeHelper;


namespace MainContent.ViewModel.Home
{
    /// <summary>
    /// 筋斗云首页
    /// </summary>
    public class HomePageViewModel : ViewModelBase
    {
        #region MemberVariables
        /// <summary>
        /// 首页对象
        /// </summary>
        private HomeContent homePage = null;
        /// <summary>
        /// 当前选中tab的索引
        /// </summary>
        public int _selectId = 0;

        /// <summary>
        /// Each command field below starts null and is filled the first time its property getter
        /// runs; later reads of the property return the same DelegateCommand instance.
        /// </summary>
        private ICommand _backListBoxItemCommand = null;

        private ICommand _nextListBoxItemCommand = null;

        /// <summary>
        /// Backs MusicCategorySelectionChanged, which maps the category picked in the ComboBox back
        /// to a chart index shared by the day, week and month charts.
        /// </summary>
        private ICommand _musicCategorySelectionChanged = null;

        private ICommand _singSongSelectionChangedCommand = null;


        private ICommand _showMoreAlbumCommand = null;

        /// <summary>
        /// Backs ShowContextMenuCommand, which refills MusicIdList with the clicked row's music id
        /// and reopens that row's popup.
        /// </summary>
        private ICommand _showContextMenuCommand = null;

        /// <summary>
        /// Backs CollectionCommand, which flips a row's follow state through a server call and
        /// updates the row's isfollow only after a success reply.
        /// </summary>
        private ICommand _collectionCommand = null;

        private ICommand _showMoreSingleSongCommand = null;

        private ICommand _showMoreSongMenuCommand = null;

        /// <summary>
        /// Backs OpenTopBannerContentCommand; BannerDetail records top-banner clicks with position
        /// "0".
        /// </summary>
        private ICommand _openTopBannerContentCommand = null;

        /// <summary>
        /// Backs OpenMiddleBannerContentCommand, whose click position comes from the Tag that
        /// SetHomePageLayout gives each middle banner box.
        /// </summary>
        private ICommand _openMiddleBannerContentCommand = null;



        /// <summary>
        /// Backs LayoutCommand; the Grid it receives becomes _homeGrid, the container that
        /// SetHomePageLayout fills with section controls.
        /// </summary>
        private ICommand _layoutCommand = null;

        /// <summary>
        /// 【自定义布局】首页grid
        /// </summary>
        private Grid _homeGrid = null;



        /// <summary>
        /// 首页数据实体类
        /// </summary>
        private HttpService.Models.Response.Home _homePage = new HttpService.Models.Response.Home();

        /// <summary>
        /// 最新专辑的上线时间字段
        /// </summary>
        private string _latestAlbumsReleasedTime = string.Empty;

        /// <summary>
        /// 用于打开外部链接
        /// </summary>
        private Process Pro = new Process();

        /// <summary>
        /// 前偏移量
        /// </summary>
        private double _offset = 0.5;

        /// <summary>
        /// 音乐类别列表
        /// </summary>
        private ObservableCollection<string> _musicCategoryList = new ObservableCollection<string>();

        /// <summary>
        /// 顶部Banner数据集
        /// </summary>
        private ObservableCollection<ItemsItem> _topBannerList = new ObservableCollection<ItemsItem>();

        /// <summary>
        /// 推荐歌单数据集
        /// </summary>
        private ObservableCollection<RecommendedItemsItem> _recommendedSongMenuList = new ObservableCollection<RecommendedItemsItem>();

        /// <summary>
        /// 最新专辑数据集
        /// </summary>
        private ObservableCollection<LatestItemsItem> _latestReleaseAlbumList = new ObservableCollection<LatestItemsItem>();

        /// <summary>
        /// 最新发行专辑专辑根节点数据
        /// </summary>
        private LatestReleaseAlbum _latestReleasedAlbums = new LatestReleaseAlbum();

        /// <summary>
        /// 推荐专辑数据集
        /// </summary>
        private ObservableCollection<LatestItemsItem> _recommendedAlbumList = new ObservableCollection<LatestItemsItem>();

        /// <summary>
        /// 推荐单曲数据集
        /// </summary>
        private ObservableCollection<RecommendedMusicItemsItem> _recommendedHotSingleList = new ObservableCollection<RecommendedMusicItemsItem>();

        /// <summary>
        /// 热门单曲日榜数据集
        /// </summary>
        private ObservableCollection<RecommendedMusicItemsItem> _dayHotSingleList = new ObservableCollection<RecommendedMusicItemsItem>();

        /// <summary>
        /// 热门单曲周榜数据集
        /// </summary>
        private ObservableCollection<RecommendedMusicItemsItem> _weekHotSingleList = new ObservableCollection<RecommendedMusicItemsItem>();

        /// <summary>
        /// 热门单曲月榜数据集
        /// </summary>
        private ObservableCollection<RecommendedMusicItemsItem> _monthHotSingleList = new ObservableCollection<RecommendedMusicItemsItem>();
        #endregion MemberVariables  
        #region ICommand

        /// <summary>
        /// 前偏移量
        /// </summary>
        public double Offset
        {
            // Starts at 0.5, and both carousel commands move it in whole steps, so it always ends
            // in .5, for example 0.5, then -0.5 after one back step. This class does not clamp it
            // in either direction.
            get { return _offset; }
            set
            {
                // SetProperty stores the value and passes the name "Offset", so the bound carousel
                // updates after each step.
                this.SetProperty(ref _offset, value, "Offset");
            }
        }

        /// <summary>
        /// 将最后一条移到第一条
        /// </summary>
        public ICommand BackListBoxItemCommand
        {
            get
            {
                if (_backListBoxItemCommand == null)
                {
                    _backListBoxItemCommand = new DelegateCommand(() =>
                    {
                        // One back step lowers the offset by a whole item: from 0.5 a single click
                        // gives -0.5 and a second gives -1.5.
                        Offset -= 1;
                    });
                }
                return _backListBoxItemCommand;
            }
        }

        /// <summary>
        /// 将第一条移到最后一条
        /// </summary>
        public ICommand NextListBoxItemCommand
        {
            get
            {
                if (_nextListBoxItemCommand == null)
                {
                    _nextListBoxItemCommand = new DelegateCommand(() =>
                    {
                        // One forward step raises the offset by a whole item: from 0.5 a single
                        // click gives 1.5.
                        Offset += 1;
                    });
                }
                return _nextListBoxItemCommand;
            }
        }


        /// <summary>
        /// 音乐类别列表
        /// </summary>
        public ObservableCollection<string> MusicCategoryList
        {
            // GetHomePageData adds names to this same instance one at a time on the UI dispatcher.
            // Replacing it through the setter would drop the names already added.
            get { return _musicCategoryList; }
            set
            {
                // The name argument must match the property name, or a binding to
                // MusicCategoryList would not refresh when the collection is replaced.
                this.SetProperty(ref _musicCategoryList, value, "MusicCategoryList");
            }
        }

        /// <summary>
        /// 音乐类别下拉列表变化委托
        /// </summary>
        public ICommand MusicCategorySelectionChanged
        {
            get
            {
                if (this._musicCategorySelectionChanged == null)
                {
                    // The ComboBox's SelectedIndex is turned back into the position of that
                    // category in hotDayMusic, skipping the blank or missing names that
                    // MusicCategoryList left out, and that position is the index into all three
                    // charts. An index of -1, when nothing is selected, would throw.
                    this._musicCategorySelectionChanged = new DelegateCommand<ComboBox>(p =>
                    {
                        // homePage stays null until a successful response has been stored, so a
                        // selection change that arrives earlier does nothing.
                        if (this.homePage != null)
                        {
                            // Example: if the day chart items are [A, null, "", B], the ComboBox
                            // shows A and B. Picking B gives SelectedIndex 1, ElementAt(1) returns
                            // B, and IndexOf returns 3, the raw position used for all three
                            // charts.
                            int index = homePage.hotDayMusic.items.IndexOf(homePage.hotDayMusic.items.Where(x => x != null && !string.IsNullOrWhiteSpace(x.categoryName)).ElementAt(p.SelectedIndex));
                            // The chart lists are replaced with the musiclist collections from the
                            // response, not copied, so the bound tabs switch to the new category's
                            // songs.
                            DayHotSingleList = homePage.hotDayMusic.items[index].musiclist;
                            // This reuses the index found in the day chart; the week chart must
                            // have at least that many items, or the indexer throws.
                            WeekHotSingleList = homePage.hotWeekMusic.items[index].musiclist;
                            // This also reuses the day-chart index; the month chart must have at
                            // least that many items too.
                            MonthHotSingleList = homePage.hotMonthMusic.items[index].musiclist;
                        }

                    });
                }

                return this._musicCategorySelectionChanged;
            }
        }


        /// <summary>
        /// tab切换
        /// </summary>
        public ICommand SingSongSelectionChangedCommand
        {
            get
            {
                if (_singSongSelectionChangedCommand == null)
                {
                    _singSongSelectionChangedCommand = new DelegateCommand<object>((obj) =>
                    {
                        // The parameter is read with an "as" cast. If it is not a TabControl, the
                        // cast gives null and SelectedIndex throws a NullReferenceException inside
                        // the command.
                        _selectId = (obj as TabControl).SelectedIndex;
                    });
                }
                return _singSongSelectionChangedCommand;
            }
        }

        /// <summary>
        /// 查看更多专辑
        /// </summary>
        public ICommand ShowMoreAlbumCommand
        {
            get
            {
                if (_showMoreAlbumCommand == null)
                {
                    _showMoreAlbumCommand = new DelegateCommand<TabControl>((tab) =>
                    {
                        // The region's navigation journal shows which view is current, so the
                        // check below can skip navigating to the view that is already showing.
                        IRegionNavigationJournal journal = this.RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
                        NavigationParameters navigationParameters = new NavigationParameters();
                        // The key is "showMoreAlbum " with a trailing space, and the receiving
                        // view must read it with that exact key. The value passed is the album
                        // TabControl itself.
                        navigationParameters.Add("showMoreAlbum ", tab);
                        // The comparison uses the current entry's Uri text, so a second click
                        // while ShowMoreAlbumView is showing neither navigates again nor adds a
                        // journal entry.
                        if (journal.CurrentEntry.Uri.ToString() != "ShowMoreAlbumView")
                        {
                            // Navigation goes to "MainContentRegion" and carries the TabControl
                            // parameter to ShowMoreAlbumView.
                            this.RegionManager.RequestNavigate("MainContentRegion", "ShowMoreAlbumView", navigationParameters);
                        }
                    });
                }

                return _showMoreAlbumCommand;
            }
        }

        /// <summary>
        /// 显示右键菜单
        /// </summary>
        public ICommand ShowContextMenuCommand
        {
            get
            {
                if (_showContextMenuCommand == null)
                {
                    _showContextMenuCommand = new DelegateCommand<Button>((btn) =>
                    {
                        try
                        {
                            // The list is cleared first, so after this command it holds at most
                            // one id, the one from the button just clicked, even if the popup step
                            // below fails.
                            MusicIdList.Clear();
                            // The button must sit directly in a StackPanel whose parent is the
                            // Grid that also holds the popup; with any other parent the popup step
                            // is skipped.
                            StackPanel stackpanel = btn.Parent as StackPanel;
                            if (stackpanel != null)
                            {
                                // This searches the Grid's visual children for Popup elements and
                                // uses the first one found; an empty result makes popups[0] throw.
                                var popups = UiTreeHelper.FindVisualChild<Popup>(stackpanel.Parent as Grid);
                                // Closing and reopening the popup makes it open again even when it
                                // was already showing, for example after a right-click on another
                                // row. Any exception in this step is logged, and the menu does not
                                // appear.
                                popups[0].IsOpen = false;
                                popups[0].IsOpen = true;
                            }

                            // The row's DataContext supplies the music id. Any other item type
                            // adds nothing, leaving MusicIdList empty.
                            RecommendedMusicItemsItem recommendedMusicItem = btn.DataContext as RecommendedMusicItemsItem;
                            if (recommendedMusicItem != null)
                            {
                                // The id is added even when the popup step was skipped because the
                                // button's parent was not a StackPanel.
                                MusicIdList.Add(recommendedMusicItem.musicId);
                            }
                        }
                        catch (Exception e)
                        {
                            // Only the stack trace is logged, and the exception is not rethrown,
                            // so a failure here leaves the UI as it was.
                            LogHelper.Info(e.StackTrace);
                        }
                    });
                }

                return _showContextMenuCommand;
            }
        }

        /// <summary>
        /// 音乐收藏
        /// </summary>
        public ICommand CollectionCommand
        {
            get
            {
                if (this._collectionCommand == null)
                {
                    this._collectionCommand = new DelegateCommand<object>((item) =>
                    {
                        // The parameter must be a RecommendedMusicItemsItem with a non-empty
                        // isfollow string; anything else makes the command do nothing and sends no
                        // request.
                        var recommended = item as RecommendedMusicItemsItem;
                        if (recommended != null && !string.IsNullOrEmpty(recommended.isfollow))
                        {
                            // isfollow is compared as text: only "false" sends a follow request.
                            // Any other non-empty value, such as "true" or "0", takes the unfollow
                            // branch.
                            if (recommended.isfollow == "false")
                            {
                                // isFollow = 1 asks the server to add the song; the request header
                                // carries the id from Sessions.userInfo.
                                HttpService.HttpFactory.MusicFollow(new MusicFollowRequest()
                                {
                                    header = new Header()
                                    {
                                        sonySelectId = Sessions.userInfo.sonySelectId,
                                    },
                                    content = new MusicFollowRequestContent()
                                    {
                                        isFollow = 1,
                                        musicId = recommended.musicId
                                    }
                                }).ContinueWith((res) =>
                                {
                                    // Only result code "1" counts as success. The flag is changed on
                                    // the continuation thread, and a faulted task makes res.Result
                                    // throw there instead of showing the failure tip.
                                    if (res.Result?.result?.code == "1")
                                    {
                                        recommended.isfollow = "true";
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
                                // isFollow = 0 asks the server to remove the song, with the same
                                // header and musicId as the follow request.
                                HttpService.HttpFactory.MusicFollow(new MusicFollowRequest()
                                {
                                    header = new Header()
                                    {
                                        sonySelectId = Sessions.userInfo.sonySelectId,
                                    },
                                    content = new MusicFollowRequestContent()
                                    {
                                        isFollow = 0,
                                        musicId = recommended.musicId
                                    }
                                }).ContinueWith((res) =>
                                {
                                    // Success is checked the same way as in the follow branch:
                                    // only result code "1" counts.
                                    if (res.Result?.result?.code == "1")
                                    {
                                        // The row is set back to "false" only after a success
                                        // reply, so the next click sends a follow request.
                                        recommended.isfollow = "false";
                                        ShowTipBox("取消收藏成功!");
                                    }
                                    else
                                    {
                                        // On any reply other than code "1", including a null
                                        // result, the row keeps "true" and only the failure tip is
                                        // shown.
                                        ShowTipBox("取消收藏失败!");
                                    }
                                });
                            }
                        }
                    });
                }

                return this._collectionCommand;
            }
        }

        /// <summary>
        /// 更多单曲
        /// </summary>
        public ICommand ShowMoreSingleSongCommand
        {
            get
            {
                if (_showMoreSingleSongCommand == null)
                {
                    _showMoreSingleSongCommand = new DelegateCommand<TabControl>((tab) =>
                    {
                        // The selected tab is recognised by its header text "推荐", so renaming that
                        // header in the view changes which branch runs. The cast throws if
                        // SelectedItem is not a TabItem.
                        if (((TabItem)tab.SelectedItem).Header.ToString() == "推荐")
                        {
                            //埋点
                            PutPageViewRecord("首页单曲推荐更多");
                            //传值
                            NavigationParameters parameters = new NavigationParameters();
                            // The whole recommendedMusic object is passed under "source", not just
                            // its items. homePage must already be loaded, or this line throws.
                            parameters.Add("source", homePage.recommendedMusic);
                            // Navigation goes to RecommendedSingleMoreView in "MainContentRegion"
                            // with the parameter set above.
                            this.RegionManager.RequestNavigate("MainContentRegion", "RecommendedSingleMoreView", parameters);
                        }
                        else
                        {
                            //埋点
                            PutPageViewRecord("首页排行更多");
                            // The chart branch does not navigate in this region; it only sets the
                            // shared main-tab index to 3.
                            GlobalData.MainTabSelectedIndex = 3;
                        }
                    });
                }

                return _showMoreSingleSongCommand;
            }
        }

        /// <summary>
        /// 更多歌单
        /// </summary>
        public ICommand ShowMoreSongMenuCommand
        {
            get
            {
                if (_showMoreSongMenuCommand == null)
                {
                    _showMoreSongMenuCommand = new DelegateCommand<Button>((btn) =>
                    {
                        // The search walks up the visual tree from the button to the nearest
                        // TabControl.
                        TabControl tabControl = UiTreeHelper.FindVisualParent<TabControl>(btn);
                        // The home page is the first tab of the discover page's tab control
                        // "MCTab"; the song-list square is its second tab.
                        if (tabControl != null && tabControl.Name == "MCTab")
                        {
                            tabControl.SelectedIndex = 1;
                        }
                    });
                }

                return _showMoreSongMenuCommand;
            }
        }

        /// <summary>
        /// 打开顶部Banner页对应的内容详情
        /// </summary>
        public ICommand OpenTopBannerContentCommand
        {
            get
            {
                if (_openTopBannerContentCommand == null)
                {
                    _openTopBannerContentCommand = new DelegateCommand<ListBoxItem>((l) =>
                    {
                        // The clicked container must hold an ItemsItem; a null item or other
                        // content does nothing and records no click.
                        if (l != null && l.Content is ItemsItem)
                        {
                            var itemsItem = (ItemsItem)l.Content;
                            // index counts from 1. For example, clicking the second of three top
                            // banners gives index 2, which BannerDetail sends as the click
                            // record's "no".
                            int index = 0;
                            foreach (var topbanner in this.TopBannerList)
                            {
                                index++;
                                // Matching is by contentId, not by reference, and the loop does
                                // not stop at the first match. Two banners that share a contentId
                                // would each trigger BannerDetail, opening the target and
                                // recording a click twice.
                                if (topbanner.contentId == itemsItem.contentId)
                                {
                                    BannerDetail(itemsItem, index, "0");
                                }
                            }
                        }
                    });
                }

                return _openTopBannerContentCommand;
            }
        }

        /// <summary>
        /// 打开中部Banner页对应的内容详情
        /// </summary>
        public ICommand OpenMiddleBannerContentCommand
        {
            get
            {
                if (_openMiddleBannerContentCommand == null)
                {
                    _openMiddleBannerContentCommand = new DelegateCommand<ListBoxItem>((l) =>
                    {
                        // Both ancestors are found before the null check. The UserControl supplies
                        // the Tag used as the click position, and the ListBox supplies the item
                        // list to count through.
                        var usercontrol = UiTreeHelper.FindVisualParent<UserControl>(l);
                        var listbox = UiTreeHelper.FindVisualParent<ListBox>(l);

                        if (l != null && l.Content is ItemsItem)
                        {
                            var itemsItem = (ItemsItem)l.Content;
                            int index = 0;
                            // Each item of the ListBox's ItemsSource is cast to ItemsItem by the
                            // foreach, so that source must contain only ItemsItem objects.
                            foreach (ItemsItem topbanner in listbox.ItemsSource)
                            {
                                index++;
                                if (topbanner.contentId == itemsItem.contentId)
                                {
                                    // Tag is unboxed as an int and then 1 is added.
                                    // SetHomePageLayout gives each middle banner box a Tag of i +
                                    // 1, so a box built from layout entry 2 has Tag 3 and reports
                                    // position "4". A Tag that is not an int throws.
                                    BannerDetail(itemsItem, index, ((int)usercontrol.Tag + 1).ToString());
                                }
                            }
                        }
                    });
                }

                return _openMiddleBannerContentCommand;
            }
        }

        /// <summary>
        /// 获取首页布局grid命令
        /// </summary>
        public ICommand LayoutCommand
        {
            get
            {
                if (_layoutCommand == null)
                {
                    _layoutCommand = new DelegateCommand<Grid>((grid) =>
                    {
                        // This must run before GetHomePageData's continuation reaches
                        // SetHomePageLayout, because every section is added to _homeGrid's
                        // Children.
                        this._homeGrid = grid;
                    });
                }
                return _layoutCommand;
            }
        }
        #endregion ICommand

        #region ObservableCollection

        /// <summary>
        /// 首页实体类
        /// </summary>
        public HttpService.Models.Response.Home HomePage
        {
            // A separate slot from the private homePage field; GetHomePageData stores the response
            // content in homePage, not here.
            get { return _homePage; }
            set
            {
                this.SetProperty(ref _homePage, value, "HomePage");
            }
        }

        /// <summary>
        /// 顶部Banner数据集
        /// </summary>
        public ObservableCollection<ItemsItem> TopBannerList
        {
            // Replaced as a whole by GetHomePageData. OpenTopBannerContentCommand walks this list
            // to find the 1-based position of a clicked banner.
            get { return _topBannerList; }
            set
            {
                this.SetProperty(ref _topBannerList, value, "TopBannerList");
            }
        }


        /// <summary>
        /// 推荐歌单数据集
        /// </summary>
        public ObservableCollection<RecommendedItemsItem> RecommendedSongMenuList
        {
            // Replaced by GetHomePageData with recommendedMusiclist.items; the SongMenuListBox
            // built in SetHomePageLayout binds through this view model.
            get { return _recommendedSongMenuList; }
            set
            {
                this.SetProperty(ref _recommendedSongMenuList, value, "RecommendedSongMenuList");
            }
        }

        /// <summary>
        /// 最新发行专辑数据集
        /// </summary>
        public ObservableCollection<LatestItemsItem> LatestReleaseAlbumList
        {
            // Replaced by GetHomePageData with latestReleaseAlbum.items; the AlbumTabCtrl section
            // uses this view model as its DataContext.
            get { return _latestReleaseAlbumList; }
            set
            {
                this.SetProperty(ref _latestReleaseAlbumList, value, "LatestReleaseAlbumList");
            }
        }

        /// <summary>
        /// 最新发行专辑专辑根节点数据
        /// </summary>
        public LatestReleaseAlbum LatestReleasedAlbums
        {
            get { return _latestReleasedAlbums; }
            set
            {
                this.SetProperty(ref _latestReleasedAlbums, value, "LatestReleasedAlbums");
            }
        }

        /// <summary>
        /// 最新专辑专辑的上记时间字段
        /// </summary>
        public string LatestAlbumsReleasedTime
        {
            // Set from latestReleaseAlbum.releaseTime exactly as the response gives it; no date
            // parsing or formatting happens here.
            get { return _latestAlbumsReleasedTime; }
            set
            {
                this.SetProperty(ref _latestAlbumsReleasedTime, value, "LatestAlbumsReleasedTime");
            }
        }

        /// <summary>
        /// 推荐专辑数据集
        /// </summary>
        public ObservableCollection<LatestItemsItem> RecommendedAlbumList
        {
            // Replaced with recommendedAlbum.items in the same success pass as the newest albums.
            get { return _recommendedAlbumList; }
            set
            {
                this.SetProperty(ref _recommendedAlbumList, value, "RecommendedAlbumList");
            }
        }



        /// <summary>
        /// 推荐单曲数据集
        /// </summary>
        public ObservableCollection<RecommendedMusicItemsItem> RecommendedHotSingleList
        {
            // Replaced by GetHomePageData with recommendedMusic.items; the "more" command for the
            // recommended tab passes the whole recommendedMusic object instead.
            get { return _recommendedHotSingleList; }
            set
            {
                this.SetProperty(ref _recommendedHotSingleList, value, "RecommendedHotSingleList");
            }
        }

        /// <summary>
        /// 热门单曲日榜数据集
        /// </summary>
        public ObservableCollection<RecommendedMusicItemsItem> DayHotSingleList
        {
            // Starts as the first day-chart entry's musiclist and is replaced each time the
            // category ComboBox changes.
            get { return _dayHotSingleList; }
            set
            {
                this.SetProperty(ref _dayHotSingleList, value, "DayHotSingleList");
            }
        }

        /// <summary>
        /// 热门单曲周榜数据集
        /// </summary>
        public ObservableCollection<RecommendedMusicItemsItem> WeekHotSingleList
        {
            // Always set together with the day list, using the same index into hotWeekMusic.items.
            get { return _weekHotSingleList; }
            set
            {
                this.SetProperty(ref _weekHotSingleList, value, "WeekHotSingleList");
            }
        }

        /// <summary>
        /// 热门单曲月榜数据集
        /// </summary>
        public ObservableCollection<RecommendedMusicItemsItem> MonthHotSingleList
        {
            // Always set together with the day list, using the same index into
            // hotMonthMusic.items.
            get { return _monthHotSingleList; }
            set
            {
                this.SetProperty(ref _monthHotSingleList, value, "MonthHotSingleList");
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="regionManager"></param>
        public HomePageViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
            // Only exceptions thrown before the request task is returned are caught here. Errors
            // inside the continuation run later on another thread and never reach this handler.
            try
            {
                GetHomePageData();
            }
            catch (Exception ex)
            {
                // If starting the request fails, the overlay shown by GetHomePageData is hidden
                // again, so the page is not left behind the loading screen.
                this.EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                LogHelper.Info(ex.StackTrace);
            }
        }
        #endregion Constructors

        #region Functions

        /// <summary>
        /// 打开banner详情页面
        /// </summary>
        /// <param name="item"></param>
        private void BannerDetail(ItemsItem item, int no, string position)
        {
            // item.type chooses the action: "other" opens an http or https link, "album" and
            // "musiclist" navigate, and any other value only records the click.
            string type = item.type;
            switch (type)
            {
                case "other":
                    Uri link;
                    // content must be a non-empty absolute URI with the http or https scheme. A
                    // relative path or another scheme opens nothing, but the click is still
                    // recorded below.
                    if (!string.IsNullOrEmpty(item.content)
                        && Uri.TryCreate(item.content, UriKind.Absolute, out link)
                        && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                    {
                        //外部链接
                        Pro.StartInfo.FileName = link.AbsoluteUri;
                        // The same Process object is reused for every external link, with only
                        // StartInfo.FileName set to the link's AbsoluteUri before each Start.
                        Pro.Start();
                    }
                    break;
                case "album":
                    NavigationParameters prameter = new NavigationParameters();
                    prameter.Add("albumId", item.contentId);
                    // The album's contentId is passed as "albumId" to AlbumDetailView in
                    // "MainContentRegion".
                    this.RegionManager.RequestNavigate("MainContentRegion", "AlbumDetailView", prameter);
                    break;
                case "musiclist":
                    NavigationParameters s = new NavigationParameters();
                    s.Add("musiclistId", item.contentId);
                    // The song list's contentId is passed as "musiclistId" to MusicListDetailView.
                    this.RegionManager.RequestNavigate("MainContentRegion", "MusicListDetailView", s);
                    break;
                default:
                    break;
            }
            //添加点击记录
            PutClickRecordRequestContent putClickRecord = new PutClickRecordRequestContent()
            {
                bannerId = item.contentId,
                position = position,
                name = item.name,
                no = no
            };
            // The click record is sent after the switch whatever the type, including unknown types
            // and rejected links, with the banner's contentId, name, 1-based position "no" and
            // section position string.
            PutClickRecord(putClickRecord);
        }


        /// <summary>
        /// 获取首页数据
        /// </summary>
        private void GetHomePageData()
        {
            //基础请求参数
            CommonRequest request = new CommonRequest()
            {
                header = new Header()
                {
                    sonySelectId = Sessions.userInfo.sonySelectId,
                },
            };

            //请求首页数据
            this.EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
            // GetHome returns a task, and everything after the response runs in the continuation
            // below, off the UI thread, after the constructor has already returned.
            var res = HttpService.HttpFactory.GetHome(request);
            res.ContinueWith((t) =>
            {
                // Only result code "1" fills the page. On any other reply homePage stays null, so
                // no sections are laid out, but the overlay is still hidden below.
                if (t.Result != null && t.Result.result.code == "1")
                {

                    //首页实体对象赋值
                    this.homePage = res.Result.content;

                    // The list properties are replaced whole from this background thread; only the
                    // category list below is changed item by item, and that goes through the
                    // dispatcher.
                    this.TopBannerList = homePage.topBanners.items;

                    this.RecommendedSongMenuList = homePage.recommendedMusiclist.items;

                    this.LatestReleaseAlbumList = homePage.latestReleaseAlbum.items;
                    this.LatestAlbumsReleasedTime = homePage.latestReleaseAlbum.releaseTime;

                    this.RecommendedAlbumList = homePage.recommendedAlbum.items;

                    this.RecommendedHotSingleList = homePage.recommendedMusic.items;

                    //动态添加音乐类型
                    foreach (HotMusicSingleItemsItem item in homePage.hotDayMusic.items)
                    {
                        // Categories are filled from the day chart alone, leaving out blank or
                        // missing names. MusicCategorySelectionChanged skips the same entries to
                        // find the chart index, and uses it for the week and month charts too,
                        // so all three must list categories in the same order.
                        if (item != null && !string.IsNullOrWhiteSpace(item.categoryName))
                        {
                            // WPF does not allow a bound ObservableCollection to be changed from a
                            // thread other than the UI thread, so each Add is marshalled with a
                            // synchronous Invoke.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                this.MusicCategoryList.Add(item.categoryName);
                            });
                        }
                    }

                    // Index 0 is taken from all three charts directly, without the blank-name
                    // filter; it lines up with the ComboBox's first entry when the first day-chart
                    // item has a name.
                    this.DayHotSingleList = homePage.hotDayMusic.items[0].musiclist;
                    this.WeekHotSingleList = homePage.hotWeekMusic.items[0].musiclist;
                    this.MonthHotSingleList = homePage.hotMonthMusic.items[0].musiclist;

                    // When the session id from Sessions.userInfo is null or empty, the shared
                    // free-trial control is made visible.
                    if (string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
                    {
                        GlobalData.FreeTrailControlVisible = Visibility.Visible;
                    }
                }

                // This runs after both success and failure replies: the layout step waits for a
                // loaded homePage, and the overlay is hidden either way.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    //新增自定义布局逻辑
                    if (this.homePage != null)
                    {
                        // Building controls must happen on the UI thread, which is why the layout
                        // call sits inside this Invoke.
                        SetHomePageLayout(this.homePage.layout);
                    }

                    //隐藏loading界面
                    this.EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                });
            });
        }

        /// <summary>
        /// 根据layout布局
        /// </summary>
        /// <param name="layout">不同版本的筋斗云布局不一样</param>
        private void SetHomePageLayout(string[] layout)
        {
            // Layout entry i goes into grid row i + 1, so row 0 is left for content defined
            // elsewhere. An entry that matches no branch, or a column or banner with no items,
            // leaves its row empty.
            for (int i = 0; i < layout.Length; i++)
            {
                // Entries are matched with Contains, not equality, and the branches are checked in
                // order, so the first name found in the string decides the section.
                string str = layout[i];

                //新专
                if (str.Contains("latestReleaseAlbum"))
                {
                    // The album section binds to this view model, so it reads the newest and
                    // recommended album lists shown above.
                    AlbumTabCtrl albumTab = new AlbumTabCtrl();
                    albumTab.DataContext = this;
                    // Every section built in this loop gets the same margin: 32 on the left and
                    // right, 36 on top and 0 at the bottom.
                    albumTab.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                    this._homeGrid.Children.Add(albumTab);
                    albumTab.SetValue(Grid.RowProperty, i + 1);

                }

                //歌单
                else if (str.Contains("recommendedMusiclist"))
                {
                    // The song-list section also uses this view model as its DataContext and reads
                    // RecommendedSongMenuList.
                    SongMenuListBox songMenuListBox = new SongMenuListBox();
                    songMenuListBox.DataContext = this;
                    songMenuListBox.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                    this._homeGrid.Children.Add(songMenuListBox);
                    songMenuListBox.SetValue(Grid.RowProperty, i + 1);
                }

                //常规区
                else if (str.Contains("commonColumn"))
                {
                    // Remove(0, 12) drops the 12 characters of "commonColumn", so "commonColumn7"
                    // becomes 7. The prefix must start the string, and a non-numeric rest makes
                    // Convert.ToInt32 throw.
                    int num = Convert.ToInt32(str.Remove(0, 12));
                    switch (num)
                    {
                        case 1:
                            // A box is built only when column 1 has items; an empty column adds
                            // nothing and leaves its row blank.
                            if (this.homePage.commonColumn1.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox1 = new GeneralColumnListBox();
                                // The box is named after the layout entry, for example
                                // "commonColumn1", and its Tag records the grid row it occupies.
                                generalListBox1.Name = str;
                                generalListBox1.Tag = i + 1;
                                // The whole column object, not just its items, becomes the
                                // DataContext, unlike the middle banner boxes, which receive only
                                // items.
                                generalListBox1.DataContext = homePage.commonColumn1;
                                generalListBox1.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox1);
                                generalListBox1.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        // Cases 2 to 15 repeat case 1 with the matching commonColumn property;
                        // only the column number changes.
                        case 2:
                            if (this.homePage.commonColumn2.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox2 = new GeneralColumnListBox();
                                generalListBox2.Name = str;
                                generalListBox2.Tag = i + 1;
                                generalListBox2.DataContext = homePage.commonColumn2;
                                generalListBox2.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox2);
                                generalListBox2.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 3:
                            if (this.homePage.commonColumn3.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox3 = new GeneralColumnListBox();
                                generalListBox3.Name = str;
                                generalListBox3.Tag = i + 1;
                                generalListBox3.DataContext = homePage.commonColumn3;
                                generalListBox3.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox3);
                                generalListBox3.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 4:
                            // Case 4 follows the same pattern: skip the column if it has no items,
                            // otherwise name, tag, bind and place the box in row i + 1.
                            if (this.homePage.commonColumn4.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox4 = new GeneralColumnListBox();
                                generalListBox4.Name = str;
                                generalListBox4.Tag = i + 1;
                                generalListBox4.DataContext = homePage.commonColumn4;
                                generalListBox4.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox4);
                                generalListBox4.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 5:
                            if (this.homePage.commonColumn5.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox5 = new GeneralColumnListBox();
                                generalListBox5.Name = str;
                                generalListBox5.Tag = i + 1;
                                generalListBox5.DataContext = homePage.commonColumn5;
                                generalListBox5.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox5);
                                generalListBox5.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 6:
                            if (this.homePage.commonColumn6.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox6 = new GeneralColumnListBox();
                                generalListBox6.Name = str;
                                generalListBox6.Tag = i + 1;
                                generalListBox6.DataContext = homePage.commonColumn6;
                                generalListBox6.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox6);
                                generalListBox6.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 7:
                            if (this.homePage.commonColumn7.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox7 = new GeneralColumnListBox();
                                generalListBox7.Name = str;
                                generalListBox7.Tag = i + 1;
                                generalListBox7.DataContext = homePage.commonColumn7;
                                generalListBox7.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox7);
                                generalListBox7.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 8:
                            if (this.homePage.commonColumn8.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox8 = new GeneralColumnListBox();
                                generalListBox8.Name = str;
                                generalListBox8.Tag = i + 1;
                                generalListBox8.DataContext = homePage.commonColumn8;
                                generalListBox8.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox8);
                                generalListBox8.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 9:
                            // Case 9 binds commonColumn9 and places it in row i + 1.
                            if (this.homePage.commonColumn9.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox9 = new GeneralColumnListBox();
                                generalListBox9.Name = str;
                                generalListBox9.Tag = i + 1;
                                generalListBox9.DataContext = homePage.commonColumn9;
                                generalListBox9.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox9);
                                generalListBox9.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 10:
                            if (this.homePage.commonColumn10.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox10 = new GeneralColumnListBox();
                                generalListBox10.Name = str;
                                generalListBox10.Tag = i + 1;
                                generalListBox10.DataContext = homePage.commonColumn10;
                                generalListBox10.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox10);
                                generalListBox10.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 11:
                            if (this.homePage.commonColumn11.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox11 = new GeneralColumnListBox();
                                generalListBox11.Name = str;
                                generalListBox11.Tag = i + 1;
                                generalListBox11.DataContext = homePage.commonColumn11;
                                generalListBox11.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox11);
                                generalListBox11.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 12:
                            if (this.homePage.commonColumn12.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox12 = new GeneralColumnListBox();
                                generalListBox12.Name = str;
                                generalListBox12.Tag = i + 1;
                                generalListBox12.DataContext = homePage.commonColumn12;
                                generalListBox12.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox12);
                                generalListBox12.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 13:
                            if (this.homePage.commonColumn13.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox13 = new GeneralColumnListBox();
                                generalListBox13.Name = str;
                                generalListBox13.Tag = i + 1;
                                generalListBox13.DataContext = homePage.commonColumn13;
                                generalListBox13.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox13);
                                generalListBox13.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 14:
                            if (this.homePage.commonColumn14.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox14 = new GeneralColumnListBox();
                                generalListBox14.Name = str;
                                generalListBox14.Tag = i + 1;
                                generalListBox14.DataContext = homePage.commonColumn14;
                                generalListBox14.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox14);
                                generalListBox14.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 15:
                            // Case 15 is the highest column number handled; an entry such as
                            // "commonColumn16" falls to the default case and builds nothing.
                            if (this.homePage.commonColumn15.items.Count > 0)
                            {
                                GeneralColumnListBox generalListBox15 = new GeneralColumnListBox();
                                generalListBox15.Name = str;
                                generalListBox15.Tag = i + 1;
                                generalListBox15.DataContext = homePage.commonColumn15;
                                generalListBox15.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(generalListBox15);
                                generalListBox15.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;

                        // A number outside 1 to 15 adds no control, leaving that grid row empty.
                        default: break;
                    };

                }

                //榜单
                else if (str.Contains("hotDayMusic"))
                {
                    // The chart section binds to this view model, so it shows the day, week and
                    // month lists and the category names that GetHomePageData filled.
                    SingleSongTabCtrl tabctrl = new SingleSongTabCtrl();
                    tabctrl.DataContext = this;
                    tabctrl.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                    this._homeGrid.Children.Add(tabctrl);
                    tabctrl.SetValue(Grid.RowProperty, i + 1);
                }

                else if (str.Contains("middleBanners"))
                {
                    // Remove(0, 13) drops the 13 characters of "middleBanners", so
                    // "middleBanners3" becomes 3. The same parsing rules apply as for the common
                    // columns.
                    int num = Convert.ToInt32(str.Remove(0, 13));
                    switch (num)
                    {
                        case 1:
                            // A middle banner box is built only when that banner group has items.
                            if (this.homePage.middleBanners1.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox1 = new MiddleBannerListBox();
                                middleBannerListBox1.Name = str;
                                // This Tag is read back by OpenMiddleBannerContentCommand, which
                                // adds 1 to it; an entry at layout index 0 gets Tag 1 and reports
                                // its clicks as position "2".
                                middleBannerListBox1.Tag = i + 1;
                                // Only the items list becomes the DataContext; the open command
                                // later counts through the ListBox's ItemsSource to find a clicked
                                // banner's position.
                                middleBannerListBox1.DataContext = homePage.middleBanners1.items;
                                middleBannerListBox1.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox1);
                                middleBannerListBox1.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        // Cases 2 to 15 repeat case 1 with the matching middleBanners property;
                        // the Tag rule, and therefore the reported click position, is the same for
                        // each.
                        case 2:
                            if (this.homePage.middleBanners2.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox2 = new MiddleBannerListBox();
                                middleBannerListBox2.Name = str;
                                middleBannerListBox2.Tag = i + 1;
                                middleBannerListBox2.DataContext = homePage.middleBanners2.items;
                                middleBannerListBox2.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox2);
                                middleBannerListBox2.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 3:
                            if (this.homePage.middleBanners3.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox3 = new MiddleBannerListBox();
                                middleBannerListBox3.Name = str;
                                middleBannerListBox3.Tag = i + 1;
                                middleBannerListBox3.DataContext = homePage.middleBanners3.items;
                                middleBannerListBox3.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox3);
                                middleBannerListBox3.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 4:
                            if (this.homePage.middleBanners4.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox4 = new MiddleBannerListBox();
                                middleBannerListBox4.Name = str;
                                middleBannerListBox4.Tag = i + 1;
                                middleBannerListBox4.DataContext = homePage.middleBanners4.items;
                                middleBannerListBox4.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox4);
                                middleBannerListBox4.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 5:
                            if (this.homePage.middleBanners5.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox5 = new MiddleBannerListBox();
                                middleBannerListBox5.Name = str;
                                middleBannerListBox5.Tag = i + 1;
                                middleBannerListBox5.DataContext = homePage.middleBanners5.items;
                                middleBannerListBox5.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox5);
                                middleBannerListBox5.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 6:
                            if (this.homePage.middleBanners6.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox6 = new MiddleBannerListBox();
                                middleBannerListBox6.Name = str;
                                middleBannerListBox6.Tag = i + 1;
                                middleBannerListBox6.DataContext = homePage.middleBanners6.items;
                                middleBannerListBox6.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox6);
                                middleBannerListBox6.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 7:
                            if (this.homePage.middleBanners7.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox7 = new MiddleBannerListBox();
                                middleBannerListBox7.Name = str;
                                middleBannerListBox7.Tag = i + 1;
                                middleBannerListBox7.DataContext = homePage.middleBanners7.items;
                                middleBannerListBox7.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox7);
                                middleBannerListBox7.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 8:
                            if (this.homePage.middleBanners8.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox8 = new MiddleBannerListBox();
                                middleBannerListBox8.Name = str;
                                middleBannerListBox8.Tag = i + 1;
                                middleBannerListBox8.DataContext = homePage.middleBanners8.items;
                                middleBannerListBox8.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox8);
                                middleBannerListBox8.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        // Case 9 binds middleBanners9.items and tags the box with its row number.
                        case 9:
                            if (this.homePage.middleBanners9.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox9 = new MiddleBannerListBox();
                                middleBannerListBox9.Name = str;
                                middleBannerListBox9.Tag = i + 1;
                                middleBannerListBox9.DataContext = homePage.middleBanners9.items;
                                middleBannerListBox9.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox9);
                                middleBannerListBox9.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 10:
                            if (this.homePage.middleBanners10.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox10 = new MiddleBannerListBox();
                                middleBannerListBox10.Name = str;
                                middleBannerListBox10.Tag = i + 1;
                                middleBannerListBox10.DataContext = homePage.middleBanners10.items;
                                middleBannerListBox10.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox10);
                                middleBannerListBox10.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 11:
                            if (this.homePage.middleBanners11.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox11 = new MiddleBannerListBox();
                                middleBannerListBox11.Name = str;
                                middleBannerListBox11.Tag = i + 1;
                                middleBannerListBox11.DataContext = homePage.middleBanners11.items;
                                middleBannerListBox11.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox11);
                                middleBannerListBox11.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 12:
                            if (this.homePage.middleBanners12.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox12 = new MiddleBannerListBox();
                                middleBannerListBox12.Name = str;
                                middleBannerListBox12.Tag = i + 1;
                                middleBannerListBox12.DataContext = homePage.middleBanners12.items;
                                middleBannerListBox12.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox12);
                                middleBannerListBox12.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 13:
                            if (this.homePage.middleBanners13.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox13 = new MiddleBannerListBox();
                                middleBannerListBox13.Name = str;
                                middleBannerListBox13.Tag = i + 1;
                                middleBannerListBox13.DataContext = homePage.middleBanners13.items;
                                middleBannerListBox13.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox13);
                                middleBannerListBox13.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        case 14:
                            if (this.homePage.middleBanners14.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox14 = new MiddleBannerListBox();
                                middleBannerListBox14.Name = str;
                                middleBannerListBox14.Tag = i + 1;
                                middleBannerListBox14.DataContext = homePage.middleBanners14.items;
                                middleBannerListBox14.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox14);
                                middleBannerListBox14.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;
                        // Case 15 is the highest banner group handled here; larger numbers fall to
                        // the default case.
                        case 15:
                            if (this.homePage.middleBanners15.items.Count > 0)
                            {
                                MiddleBannerListBox middleBannerListBox15 = new MiddleBannerListBox();
                                middleBannerListBox15.Name = str;
                                middleBannerListBox15.Tag = i + 1;
                                middleBannerListBox15.DataContext = homePage.middleBanners15.items;
                                middleBannerListBox15.Margin = new System.Windows.Thickness(32, 36, 32, 0);
                                this._homeGrid.Children.Add(middleBannerListBox15);
                                middleBannerListBox15.SetValue(Grid.RowProperty, i + 1);
                            }
                            break;

                        // An unknown banner number adds no control, so that row stays empty and no
                        // click position can come from it.
                        default: break;
                    };

                }
            }
        }
        #endregion Functions 
    }
}

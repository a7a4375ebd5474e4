/*
 * Drives the main search page. A keyword that arrives by navigation starts three independent
 * requests: one for all result types, one for the filter conditions and one for the album brand
 * list, and each sets its own property when its reply comes back. Filter buttons and the reset
 * command update the private filter fields and call SearchByCategory, which re-queries only the
 * album or track section of SearchAllResult, so SearchAll must have filled that object first.
 * Track rows feed the play list under LockList, the follow toggle and a context menu. An artist
 * row navigates to SearchArtistQueryView with the artist's name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using MainContent.Utils;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure;
using CommonData = SharedStructure.CommonData;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;

namespace MainContent.ViewModel.Search
{
    public class SearchMainViewModel : ViewModelBase
    {

        #region 字段
        /// <summary>
        /// SearchAll sets this as a whole, and SearchByCategory later replaces only its album or
        /// track section in place.
        /// </summary>
        private SearchAllContent _searchAllResult;
        private string _artistIcon;
        private string _artistName;
        private Visibility _sortVisible = Visibility.Collapsed;
        private ObservableCollection<SearchConditionItem> _albumBrand;
        private SearchConditionContent _condition;
        /// <summary>
        /// "全部" is the label of the no-filter choice, and ListButtonCommand and ResetCommand
        /// compare button labels against it.
        /// </summary>
        private string _selectedBitRate = "全部";
        private string _selectedBrand = "全部";
        /// <summary>
        /// Holds the keyword of the last search, so OnNavigatedTo can skip searching again when the
        /// same keyword arrives.
        /// </summary>
        private string _keyWord;
        /// <summary>
        /// These are the filters that SearchByCategory sends. The "全部" choice maps _brandId and
        /// _grade to 0 and _format and _bitrate to null, and ResetCommand restores the same values.
        /// </summary>
        private int _brandId;
        private int _grade;
        private string _bitrate;
        private string _format;
        private ICommand _showContextMenuCommand;
        private ICommand _listButtonCommand;
        private ICommand _playMusicCommand;
        private ICommand _sortCommand;
        private ICommand _resetCommand;
        private ICommand _collectionCommand;
        private ICommand _artistQueryCommand;
        #endregion

        #region 属性

        public SearchAllContent SearchAllResult
        {
            get { return _searchAllResult; }
            set { SetProperty(ref _searchAllResult, value); }
        }

        public string ArtistIcon {
            get { return _artistIcon; }
            set { SetProperty(ref _artistIcon, value); }
        }

        public string ArtistName
        {
            get { return _artistName; }
            set { SetProperty(ref _artistName, value); }
        }

        public Visibility SortVisible {
            get { return _sortVisible; }
            set { SetProperty(ref _sortVisible, value); }
        }


        public ObservableCollection<SearchConditionItem> AlbumBrand
        {
            get { return _albumBrand; }
            set { SetProperty(ref _albumBrand, value); }
        }

        public SearchConditionContent Condition {
            get { return _condition; }
            set { SetProperty(ref _condition, value); }
        }

        public string SelectedBitRate {
            get { return _selectedBitRate; }
            set { SetProperty(ref _selectedBitRate, value); }
        }

        public string SelectedBrand {
            get { return _selectedBrand; }
            set { SetProperty(ref _selectedBrand, value); }
        }


        #endregion

        #region 命令

        public ICommand ShowContextMenuCommand
        {
            get
            {
                _showContextMenuCommand = _showContextMenuCommand ?? new DelegateCommand<Button>(btn =>
                {
                    // MusicIdList is emptied first so the menu acts only on the clicked track and
                    // not on ids left from an earlier click.
                    MusicIdList.Clear();
                    var pop = btn.Parent as StackPanel;
                    if (pop != null)
                    {
                        // The button is expected to sit in a StackPanel inside a Grid, and the
                        // first Popup found under that Grid is used as the context menu.
                        var collection = Utilities.UiTreeHelper.UiTreeHelper.FindVisualChild<Popup>(pop.Parent as Grid);
                        // Closing the popup before opening it makes it open again even when it is
                        // already open, because setting IsOpen to true while it is true changes
                        // nothing.
                        collection[0].IsOpen = false;
                        collection[0].IsOpen = true;
                    }

                    var clickItem = btn.DataContext as SearchAllTrackContentItem;
                    if (clickItem != null) MusicIdList.Add(clickItem.musicId);
                });
                return _showContextMenuCommand;
            }
        }


        public ICommand ListButtonCommand
        {
            get
            {
               _listButtonCommand = _listButtonCommand ?? new DelegateCommand<RadioButton>(btn =>
                {
                    // Tag names the filter the button belongs to and Content is its label. Both
                    // are read on the UI thread before the work moves to a background task.
                    var tag = btn.Tag.ToString();
                    var content = btn.Content.ToString();
                    var selectedItem = btn.DataContext as SearchConditionItem;

                    // A button without a SearchConditionItem data context changes nothing, and
                    // this includes the "全部" buttons.
                    if (selectedItem == null)
                        return;

                    // The filter update and the search run off the UI thread, and
                    // SearchByCategory's own request is asynchronous as well.
                    Task.Run(() =>
                    {
                        switch (tag)
                        {
                            case "brand":
                                // A specific brand sends the item's id as an int, while
                                // SelectedBrand keeps the label for display.
                                _brandId = content == "全部" ? 0 : Convert.ToInt32(selectedItem.id);
                                SelectedBrand = content;
                                break;
                            // Grade labels map to fixed values, so "PLUS会员" sets _grade to 200. A
                            // label that matches none of the three leaves _grade unchanged but
                            // still triggers a new search.
                            case "grade":
                                if (content == "全部")
                                {
                                    _grade = 0;
                                    break;
                                }

                                if (content == "会员")
                                {
                                    _grade = 100;
                                    break;
                                }

                                if (content == "PLUS会员")
                                {
                                    _grade = 200;
                                }

                                break;
                            case "format":
                                // Format and bit rate are sent as the label text itself, or as
                                // null for "全部".
                                _format = content == "全部" ? null : content;
                                break;
                            case "bitRate":
                                _bitrate = content == "全部" ? null : content;
                                SelectedBitRate = content;
                                break;
                        }
                        // Every filter change re-queries with all four current filters, not only
                        // the one that changed.
                        SearchByCategory();
                    });
                });
                return _listButtonCommand;
            }
        }

        public ICommand PlayMusicCommand
        {
            get
            {
                _playMusicCommand = _playMusicCommand ?? new DelegateCommand<object>(id =>
                {
                    // This assumes SearchAllResult and its track list are set. The id is unboxed
                    // as an int, so the command parameter must be a boxed int.
                    foreach (var t in SearchAllResult.track.content)
                    {
                        if (t.musicId == (int) id)
                        {
                            var model = new PlayListModel()
                            {
                                artist = t.artist,
                                icon = t.icon,
                                musicId = t.musicId,
                                name = t.name,
                            };

                            // When IsLocalMusic is set, both lists are emptied before the matching
                            // track is added, so the play list then holds only tracks from this
                            // result.
                            if (IsLocalMusic)
                            {
                                lock (LockList)
                                {
                                    PlayListSource.Clear();
                                    RandomList.Clear();
                                }
                            }
                            // LockList guards PlayListSource and RandomList together so the two
                            // lists stay in step. A track whose musicId is already in the play
                            // list is not added again.
                            lock (LockList)
                            {
                                if (PlayListSource.Any(x => x.musicId == model.musicId))
                                    continue;
                                PlayListSource.Add(model);
                                RandomList.Add(model);
                            }
                        }
                    }

                    // The play event is published with the id even when no track matched or the
                    // track was already listed.
                    EventAggregator.GetEvent<PlayEvent>().Publish((int)id);
                });
                return _playMusicCommand;
            }
        }

        public ICommand SortCommand
        {
            get
            {
                _sortCommand = _sortCommand ?? new DelegateCommand<string>(sort =>
                {
                    
                });
                return _sortCommand;
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                _resetCommand = _resetCommand ?? new DelegateCommand(() =>
                {
                    // Restores the values that the "全部" choice sets for every filter, then repeats
                    // the search for the current tab.
                    _brandId = 0;
                    _format = null;
                    _grade = 0;
                    _bitrate = null;
                    SelectedBitRate = "全部";
                    SelectedBrand = "全部";
                    SearchByCategory();
                });
                return _resetCommand;
            }
        }

        public ICommand CollectionCommand
        {
            get
            {
                _collectionCommand = _collectionCommand ?? new DelegateCommand<object>(item =>
                {

                    var song = item as SearchAllTrackContentItem;
                    // Items whose isfollow is null or empty are ignored. "false" sends a follow
                    // with isFollow 1, and any other value sends an unfollow with isFollow 0.
                    if (song != null && !string.IsNullOrEmpty(song.isfollow))
                    {
                        if (song.isfollow == "false")
                            HttpFactory.MusicFollow(new MusicFollowRequest()
                            {
                                header = new Header()
                                {
                                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                                },
                                content = new MusicFollowRequestContent()
                                {
                                    isFollow = 1,
                                    musicId = song.musicId
                                }
                            }).ContinueWith(res =>
                            {
                                if (res.Result?.result?.code == "1")
                                {
                                    // The local flag flips only after the server accepts, so the
                                    // icon shows the server's state.
                                    song.isfollow = "true";
                                    ShowTipBox("添加收藏成功!");
                                }
                                else
                                {
                                    ShowTipBox("收藏失败!");
                                }
                            });
                        else
                            HttpFactory.MusicFollow(new MusicFollowRequest()
                            {
                                header = new Header()
                                {
                                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                                },
                                content = new MusicFollowRequestContent()
                                {
                                    isFollow = 0,
                                    musicId = song.musicId
                                }
                            }).ContinueWith(res =>
                            {
                                // As with following, the flag changes only when the server answers
                                // with code "1"; any other code shows the failure tip and keeps
                                // the old state.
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
                });
                return _collectionCommand;
            }
        }


        public ICommand ArtistQueryCommand
        {
            get
            {
                _artistQueryCommand = _artistQueryCommand ?? new DelegateCommand<ContentPresenter>(artist =>
                {
                    // The presenter's data context must be a SearchAllArtistContentItem, and its
                    // name and icon are kept here for the page header.
                    var model = artist.DataContext as SearchAllArtistContentItem;
                    ArtistName = model.name;
                    ArtistIcon = model.iconUrl;
                    // SearchArtistQueryViewModel reads this "artist" parameter when it is
                    // navigated to.
                    NavigationParameters p = new NavigationParameters {{"artist", ArtistName}};
                    RegionManager.RequestNavigate("MainContentRegion", "SearchArtistQueryView", p);
                });
                return _artistQueryCommand;
            }
        }

        #endregion

        public SearchMainViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {

        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The tab and the artist header are reset on every navigation, even when the keyword
            // has not changed.
            TabSelectIndex = 0;
            ArtistName = "";
            ArtistIcon = "";
            // A repeat of the last keyword returns here, keeping the existing results, filters and
            // conditions without any new request.
            if (!string.IsNullOrEmpty(_keyWord) && _keyWord == navigationContext.Parameters["keyword"].ToString()) return;
            _keyWord = navigationContext.Parameters["keyword"].ToString();
            // The three requests run concurrently, and each continuation sets only its own
            // property.
            SearchAll();
            GetSearchCondition();
            GetaAlbumBrand();
        }


        private void SearchByCategory()
        {
            string t = null;
            // Only tab 0 (album) and tab 3 (track) map to a type. Any other tab sends a null type,
            // and its reply updates no section.
            switch (TabSelectIndex)
            {
                case 0:
                    t = "album";
                    break;
                case 3:
                    t = "track";
                    break;
            }
            // The overlay is shown before the request and hidden in the continuation on both the
            // normal path and the exception path.
            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
            HttpFactory.SearchAll(new SearchAllRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },
                content = new SearchAllRequestContent()
                {
                    keyword = _keyWord,
                    type = t,
                    pageNo = 0,
                    pageSize = 100,
                    grade = _grade,
                    brandId = _brandId,
                    format = _format,
                    bitRate = _bitrate,
                }
            }).ContinueWith(res =>
            {
                try
                {
                    if (res.Result != null)
                    {
                        // Only the section of the type that was asked for is replaced, even if the
                        // tab changed meanwhile. The other sections keep the results of SearchAll.
                        if (t == "album")
                            SearchAllResult.album = res.Result.content.album;
                        else if (t == "track")
                            SearchAllResult.track = res.Result.content.track;
                    }
                    EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                }
                catch (Exception ex)
                {
                    // Reading res.Result rethrows a failed request's error, so the catch logs it
                    // and still hides the overlay.
                    Utilities.LogHelper.LogHelper.Info(ex.StackTrace);
                    EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                }
            });
        }
        private void SearchAll()
        {
            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
            HttpFactory.SearchAll(new SearchAllRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },
                content = new SearchAllRequestContent()
                {
                    keyword = _keyWord,
                    type = "all",
                    pageNo = 0,
                    pageSize = 100
                }
            }).ContinueWith(res =>
            {
                if (res.Result != null)
                {
                    // Albums and tracks with null or empty grades are dropped. The loops run
                    // backwards so RemoveAt never shifts an index not yet visited. With three
                    // items where only index 1 is empty, i=2 keeps its item, i=1 removes its item,
                    // and i=0 still points at the first item.
                    for (int i = res.Result.content.album.content.Count - 1; i >= 0; i--)
                    {
                        if (string.IsNullOrEmpty(res.Result.content.album.content[i].grades))
                        {
                            res.Result.content.album.content.RemoveAt(i);
                        }
                    }
                    for (int i = res.Result.content.track.content.Count - 1; i >= 0; i--)
                    {
                        if (string.IsNullOrEmpty(res.Result.content.track.content[i].grades))
                        {
                            res.Result.content.track.content.RemoveAt(i);
                        }
                    }
                    // The filtered content is assigned as a whole, so the view sees a new object
                    // that SearchByCategory can later update section by section.
                    SearchAllResult = res.Result.content;
                }
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
            });

            // The page view is recorded as soon as the request starts, without waiting for its
            // reply.
            PutPageViewRecord("搜索结果");
        }

        private void GetSearchCondition()
        {
            HttpFactory.GetSearchCondition(new SearchConditionRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },
                content = new SearchConditionRequestContent()
                {
                    pageNo = 0,
                    pageSize = 11
                }
            }).ContinueWith(res =>
            {
                // Only a non-null reply replaces Condition; otherwise the previous conditions
                // stay.
                if(res != null && res.Result != null)
                    Condition = res.Result.content;
            });
        }

        private void GetaAlbumBrand()
        {
            HttpFactory.GetAlbumBrand().ContinueWith(res =>
            {
                if (res.Result != null)
                {
                    // The first entry of the returned brand list is removed before binding, so the
                    // list must hold at least one entry.
                    res.Result.content.brand.RemoveAt(0);
                    AlbumBrand = res.Result.content.brand;
                }
            });
        }
    }
}

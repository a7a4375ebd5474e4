/*
 * Shows one chart: arrival reads categoryId, type and name from the navigation parameters, shows
 * the loading page, fetches up to 100 songs and hides the loading page however the request ends.
 * The stored categoryId and type are reused by the comment tab, which loads up to 100 comments
 * each time it is selected, and by posting a comment. Posting, thumbing up and collecting first
 * require a sonySelectId and otherwise call Login. Thumb-up and collect send a request and update
 * the item's own fields from the result; the context-menu command puts one song's id into the
 * base's MusicIdList and opens that row's popup. Leaving the page clears the chart, the comments
 * and MusicIdList.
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
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Utilities.LogHelper;
using Utilities.UiTreeHelper;

namespace MainContent.ViewModel
{
    /// <summary>
    /// 排行榜详情: the songs of one chart (categoryId and ranking type handed over by navigation)
    /// and its comments. Playing a song makes RankingSource.items the play list.
    /// </summary>
    public class RankingDetailViewModel : ViewModelBase
    {
        #region Property

        /// <summary>
        /// Set only in OnNavigatedTo and reused by the comment load and comment post requests.
        /// </summary>
        private int _categoryId;
        private string _type;

        private string _rankingName;

        public string RankingName
        {
            get { return _rankingName; }
            set { SetProperty(ref _rankingName, value); }
        }

        /// <summary>
        /// The whole reply content of the chart request; null until it loads and again after
        /// leaving.
        /// </summary>
        private HotMusicContent _rankingSource;

        public HotMusicContent RankingSource
        {
            get { return _rankingSource; }
            set { SetProperty(ref _rankingSource, value); }
        }

        /// <summary>
        /// Null until the comment tab is first selected; each selection replaces it.
        /// </summary>
        private ObservableCollection<AlbumCommentContentItemItem> _rankingCommentSource;

        public ObservableCollection<AlbumCommentContentItemItem> RankingCommentSource
        {
            get { return _rankingCommentSource; }
            set { SetProperty(ref _rankingCommentSource, value); }
        }

        /// <summary>
        /// After the chart loads this becomes the word plus hasComment in brackets, e.g. hasComment
        /// 12 gives "评论(12)".
        /// </summary>
        private string _commentTitle = "评论";

        public string CommentTitle
        {
            get { return _commentTitle; }
            set { SetProperty(ref _commentTitle, value); }
        }

        #endregion Property

        #region Command

        private ICommand _tabChangedCommand;

        public ICommand TabChangedCommand
        {
            get
            {
                if (_tabChangedCommand == null)
                {
                    _tabChangedCommand = new DelegateCommand<TabControl>(tab =>
                    {
                        // Items that are not TabItem objects give null here and load nothing.
                        var tabItem = tab.SelectedItem as TabItem;
                        // Only the comment tab loads anything; it is matched on its header text.
                        if (tabItem == null || !tabItem.Header.ToString().Contains("评论"))
                        {
                            return;
                        }
                        // Every selection of the comment tab sends a fresh request for page 0 with
                        // 100 comments, so switching back reloads them.
                        HttpFactory.GetRankingComment(new RankingCommentRequest()
                        {
                            header = new Header()
                            {
                                sonySelectId = CommonData.Sessions.userInfo.sonySelectId,
                            },
                            content = new RankingCommentRequestContent()
                            {
                                categoryId = _categoryId,
                                type = _type,
                                pageNo = 0,
                                pageSize = 100,
                            }
                        }).ContinueWith(res =>
                        {
                            // A null reply or a code other than "1" leaves the previous comments
                            // in place.
                            if (res.Result != null && res.Result.result.code == "1")
                            {
                                RankingCommentSource = res.Result.content.item;
                            }
                        });
                    }
                  );
                }
                return _tabChangedCommand;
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
                        // An empty sonySelectId means no user is signed in, so the login flow
                        // starts instead of the post.
                        if (string.IsNullOrEmpty(CommonData.Sessions.userInfo.sonySelectId))
                        {
                            Login();
                            return;
                        }
                        // Empty text is not sent.
                        if (string.IsNullOrEmpty(text.Text))
                        {
                            return;
                        }

                        // The text is trimmed before sending and the title is always an empty
                        // string; on success only a tip is shown.
                        HttpFactory.SaveRankingComment(new SaveRankingCommentRequest()
                        {
                            header = new Header()
                            {
                                sonySelectId = CommonData.Sessions.userInfo.sonySelectId,
                            },
                            content = new SaveRankingCommentRequestContent()
                            {
                                categoryId = _categoryId,
                                type = _type,
                                content = text.Text.Trim(),
                                title = ""
                            }
                        }).ContinueWith(res =>
                        {
                            if (res.Result != null && res.Result.result.code == "1")
                            {
                                ShowTipBox("发表成功！");
                            }
                        });
                    }
                   );
                }
                return _commentCommand;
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
                        // Same sign-in check as posting a comment.
                        if (string.IsNullOrEmpty(CommonData.Sessions.userInfo.sonySelectId))
                        {
                            Login();
                            return;
                        }
                        // The view has already flipped isThumbUp, so this is the state to send.
                        var isThumb = Convert.ToBoolean(item.isThumbUp);
                        // Convert.ToBoolean reads "True" or "False" in any case and gives false
                        // for null.
                        HttpFactory.RankingCommentThumbUp(new CommentThumbUpRequest()
                        {
                            header = new Header()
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
                            if (res.Result != null && res.Result.result.code == "1")
                            {
                                // The count is adjusted locally by one rather than read back from
                                // the server.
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
                                // Not taken: the box goes back to the state before the click.
                                item.isThumbUp = (!Convert.ToBoolean(item.isThumbUp)).ToString();
                            }
                        });
                    }
                   );
                }
                return _thumbUpCommand;
            }
        }

        private ICommand _collectionCommand;

        public ICommand CollectionCommand
        {
            get
            {
                if (_collectionCommand == null)
                {
                    // Takes object so any item can be bound; only a HotMusiclistItem with a
                    // non-empty isfollow is acted on.
                    _collectionCommand = new DelegateCommand<object>(item =>
                    {
                        if (string.IsNullOrEmpty(CommonData.Sessions.userInfo.sonySelectId))
                        {
                            Login();
                            return;
                        }
                        // "false" follows the song (isFollow 1); any other value unfollows it.
                        if (item is HotMusiclistItem song && !string.IsNullOrEmpty(song.isfollow))
                        {
                            // For example isfollow "false" sends isFollow 1 and becomes "true";
                            // "true" sends 0 and becomes "false".
                            var follow = song.isfollow == "false";
                            HttpFactory.MusicFollow(new MusicFollowRequest()
                            {
                                header = new Header()
                                {
                                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId,
                                },
                                content = new MusicFollowRequestContent()
                                {
                                    isFollow = follow ? 1 : 0,
                                    musicId = song.musicId
                                }
                            }).ContinueWith(res =>
                            {
                                // A non-null response counts as success here; result.code is not
                                // read.
                                if (res.Result != null)
                                {
                                    song.isfollow = follow ? "true" : "false";
                                    ShowTipBox(follow ? "添加收藏成功!" : "取消收藏成功!");
                                }
                                else
                                {
                                    ShowTipBox(follow ? "收藏失败!" : "取消收藏失败!");
                                }
                            });
                        }
                    }
                   );
                }
                return _collectionCommand;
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
                        // The menu acts on this one song: its popup is the first one in the row's
                        // Grid, which holds the button's StackPanel.
                        MusicIdList.Clear();
                        // Clears the base's MusicIdList first so the menu only ever holds this one
                        // song's id.
                        if (btn.Parent is StackPanel stackPanel)
                        {
                            // The row's Grid must contain at least one Popup, as index 0 is read
                            // directly.
                            var popups = UiTreeHelper.FindVisualChild<Popup>(stackPanel.Parent as Grid);
                            // Closing first and then opening makes the popup open again even when
                            // it was already showing.
                            popups[0].IsOpen = false;
                            popups[0].IsOpen = true;
                        }

                        // The button's DataContext is the row's song; other data contexts leave
                        // MusicIdList empty.
                        if (btn.DataContext is HotMusiclistItem song)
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

        /// <summary>
        /// Reads the chart handed over by RankingViewModel and loads its songs (up to 100).
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Every arrival starts on the first tab.
            TabSelectIndex = 0;
            // categoryId must be passed as a boxed int; a missing key makes this unboxing throw.
            _categoryId = (int)navigationContext.Parameters["categoryId"];
            // type must be present, since ToString is called on it without a null check, while the
            // name below may be missing.
            _type = navigationContext.Parameters["type"].ToString();
            RankingName = navigationContext.Parameters["categoryName"]?.ToString();

            // Shown before the request and hidden in its continuation.
            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
            HttpFactory.GetHotMusic(new HotMusicRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId,
                },
                content = new HotMusicRequestContent()
                {
                    categoryId = _categoryId,
                    type = _type,
                    pageNo = 0,
                    pageSize = 100
                }
            }).ContinueWith(res =>
            {
                // Reading res.Result on a faulted task throws, so the try keeps that from skipping
                // the line that hides the loading page.
                try
                {
                    if (res.Result != null && res.Result.result.code == "1")
                    {
                        RankingSource = res.Result.content;
                        CommentTitle = $"评论({res.Result.content.hasComment})";
                    }
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged; RankingSource stays as it was.
                    LogHelper.Info(ex.StackTrace);
                }
                // Outside the try, so the loading page is hidden on success, on a failure code and
                // on an exception.
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
            });

            PutPageViewRecord("排行榜详情");
        }

        /// <summary>
        /// Leaving the page drops the chart, its comments and the chosen ids.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Clearing on leave keeps the next chart from showing this one's songs or comments
            // while it loads.
            RankingSource = null;
            RankingCommentSource = null;
            MusicIdList.Clear();
        }

        /// <summary>
        /// Nothing beyond the base constructor; state is set up per navigation in OnNavigatedTo.
        /// </summary>
        public RankingDetailViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
        }

        #endregion Override
    }
}

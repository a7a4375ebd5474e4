/*
 * Backs an album detail page. On navigation it resets the multi-select state, then on a worker
 * thread requests the album named by the albumId parameter; dh decrypts the response when it is
 * flagged, groups tracks by CD type, joins the category names, picks the quality combo index and
 * fills MultiSource on the dispatcher. The commands all act on the loaded AlbumDetail and on lists
 * shared through ViewModelBase: MusicIdList for selected ids, and PlayListSource with RandomList
 * under LockList for playback. The loading overlay is shown before the request and hidden at the
 * end of dh and in its catch block. OnNavigatedFrom clears the shared ids and the album state so
 * the next album starts empty.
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
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using Microsoft.Practices.ObjectBuilder2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Collections;
using Utilities.UiTreeHelper;
using Utilities.LogHelper;
using Utilities.AesHelper;
using Utilities.JsonTools;
using System.Diagnostics;

namespace MainContent.ViewModel
{
    /// <summary>
    /// View model for one album at a time; state is reset on each navigation rather than in the
    /// constructor.
    /// </summary>
    public class AlbumDetailViewModel:ViewModelBase
    {
        #region 变量

        /// <summary>
        /// 评论数据源
        /// </summary>
        private ObservableCollection<AlbumCommentContentItemItem> _albumCommentSource;

        /// <summary>
        /// 多选数据源
        /// </summary>
        private ObservableCollection<MusiclistItem> _multiSource = new ObservableCollection<MusiclistItem>();

        /// <summary>
        /// 专辑详情实体
        /// </summary>
        private AlbumDetailContent _albumDetail;

        /// <summary>
        /// 上一次下拉框的SelectedIndex
        /// </summary>
        private int _oldIndex;

        /// <summary>
        /// 下拉框的SelectedIndex
        /// </summary>
        private int _combboxIndex = -1;

        /// <summary>
        /// 专辑：格力高限定音色...
        /// </summary>
        private string _musicType;

        /// <summary>
        /// 单曲实体,用于取comboBox
        /// </summary>
        private SingleDetailContent _singleDetailContent;

        /// <summary>
        /// 已选项数
        /// </summary>
        private int _selectCount;
        
        /// <summary>
        /// 评论标题
        /// </summary>
        private string _commentTitle = "评论";

        /// <summary>
        /// 多选的Visible
        /// </summary>
        private Visibility _multiVisibility = Visibility.Collapsed;

        /// <summary>
        /// 查看大图的Visible
        /// </summary>
        private Visibility _bigImageVisible = Visibility.Collapsed;

        /// <summary>
        /// 多选button的command
        /// </summary>
        private ICommand _multiCommand;

        /// <summary>
        /// 查看大图Command
        /// </summary>
        private ICommand _showBigImageCommand;

        /// <summary>
        /// 多选checked
        /// </summary>
        private ICommand _checkedCommand;

        /// <summary>
        /// 多选Click
        /// </summary>
        private ICommand _cancelMultiCommand;

        /// <summary>
        /// 多选添加到播放列表Command
        /// </summary>
        private ICommand _multiAddToPlayListCommand;

        /// <summary>
        /// 评论Command
        /// </summary>
        private ICommand _commentCommand;

        /// <summary>
        /// 收藏(喜欢)Command
        /// </summary>
        private ICommand _collectionCommand;

        /// <summary>
        /// 播放专辑所有歌曲Command
        /// </summary>
        private ICommand _playAlbumAllCommand;

        /// <summary>
        /// 点赞Command
        /// </summary>
        private ICommand _thumbUpCommand;

        /// <summary>
        /// tab切换Command
        /// </summary>
        private ICommand _tabChangedCommand;

        /// <summary>
        /// 多选添加到歌单Command
        /// </summary>
        private ICommand _multiAddToSongMenuCommand;

        /// <summary>
        /// 右键菜单Command
        /// </summary>
        private ICommand _showContextMenuCommand;

        /// <summary>
        /// selectionchanged
        /// </summary>
        private ICommand _selectionChangedCommand;
        #endregion
        
        #region 属性
        /// <summary>
        /// 评论数据源
        /// </summary>
        public ObservableCollection<AlbumCommentContentItemItem> AlbumCommentSource
        {
            get { return _albumCommentSource; }
            set
            {
                // Assigned from the comment request's continuation in TabChangedCommand and set to
                // null on navigating away, so a new album shows no stale comments.
                SetProperty(ref _albumCommentSource, value);
            }
        }

        /// <summary>
        /// 专辑详情实体
        /// </summary>
        public AlbumDetailContent AlbumDetail
        {
            get { return _albumDetail; }
            set
            {
                // Null until dh succeeds and again after navigating away; the comment and tab
                // commands check for null, but the other commands read it directly.
                SetProperty(ref _albumDetail, value);
            }
        }

        /// <summary>
        /// 多选的数据源
        /// </summary>
        public ObservableCollection<MusiclistItem> MultiSource
        {
            get { return _multiSource; }
            set
            {
                // Holds every track of the loaded album for the multi-select list; OnNavigatedTo
                // clears it and dh adds to it song by song.
                SetProperty(ref _multiSource, value);
            }
        }

        /// <summary>
        /// 下拉框的SelectedIndex
        /// </summary>
        public int CombboxIndex
        {
            // Starts at -1, which means no selection, until dh sets it from the bought bitrate or
            // to 0.
            get { return _combboxIndex; }
            set
            {
                SetProperty(ref _combboxIndex, value);
            }
        }

        /// <summary>
        /// 专辑：格力高限定音色...
        /// </summary>
        public string musicType
        {
            get { return _musicType; }
            set
            {
                // dh appends category names to the current value, which is why OnNavigatedFrom
                // resets it to an empty string before the next album loads.
                SetProperty(ref _musicType, value);
            }
        }

        /// <summary>
        /// 单曲实体,用于取comboBox
        /// </summary>
        public SingleDetailContent SingleDetailContent
        {
            get { return _singleDetailContent; }
            set
            {
                SetProperty(ref _singleDetailContent, value);
            }
        }

        /// <summary>
        /// 已选项数
        /// </summary>
        public int SelectCount
        {
            get { return _selectCount; }
            set
            {
                // Moved up or down by one in CheckedCommand on each check change, and reset to 0
                // in OnNavigatedTo.
                SetProperty(ref _selectCount, value);
            }
        }

        /// <summary>
        /// 评论标题
        /// </summary>
        public string CommentTitle
        {
            get { return _commentTitle; }
            set
            {
                // Starts as the plain title; dh replaces it with the comment count in parentheses,
                // e.g. hasComment 5 gives "评论(5)".
                SetProperty(ref _commentTitle, value);
            }
        }

        /// <summary>
        /// 多选的Visible
        /// </summary>
        public Visibility MultiVisibility
        {
            get { return _multiVisibility; }
            set
            {
                SetProperty(ref _multiVisibility, value);
            }
        }

        /// <summary>
        /// 查看大图
        /// </summary>
        public Visibility BigImageVisible
        {
            get { return _bigImageVisible; }
            set
            {
                // Toggled by ShowBigImageCommand and collapsed again in OnNavigatedTo.
                SetProperty(ref _bigImageVisible, value);
            }
        }

        /// <summary>
        /// 筛选过CD01的专辑详情实体
        /// </summary>
        public ObservableCollection<CdListItem> newCdList { get; set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// Only hands the services to the base class.
        /// </summary>
        public AlbumDetailViewModel(IEventAggregator eventAggregator, IRegionManager regionManager)
            : base(eventAggregator, regionManager)
        {
        }
        #endregion
        
        #region 方法
        /// <summary>
        /// The reset steps run synchronously on the UI thread before the load starts, so no
        /// selection or big image from the previous album is visible while the new one loads.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            BigImageVisible = Visibility.Collapsed;
            MultiSource.Clear();
            MultiVisibility = Visibility.Collapsed;
            SelectCount = 0;
            // The albumId navigation parameter is read as a string and passed unchanged into the
            // request.
            string strId = navigationContext.Parameters["albumId"].ToString();
            // GetAlbumDetail only starts the request and attaches dh, so the page-view record is
            // sent right after the request starts, not after the album arrives.
            Task.Run(() =>
            {
                GetAlbumDetail(strId);
                PutPageViewRecord("专辑详情");
            });
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // MusicIdList is shared through ViewModelBase, so this page's selected ids must not be
            // left for other pages.
            ViewModelBase.MusicIdList.Clear();
            AlbumDetail = null;
            musicType = "";
            AlbumCommentSource = null;
        }

        /// <summary>
        /// 获取专辑详情
        /// </summary>
        /// <param name="id"></param>
        private void GetAlbumDetail(string id)
        {
            // Shows the loading overlay; dh hides it when it finishes or fails.
            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
            // dh runs as the continuation once the HTTP task completes, whether it succeeded or
            // faulted.
            HttpFactory.GetAlbumDetail(new AlbumDetailRequest
            {
                header = new Header { sonySelectId = Sessions.userInfo.sonySelectId },
                content = new AlbumDetailRequestContent
                {
                    albumId = id
                }
            }).ContinueWith(dh);
        }

        /// <summary>
        /// 专辑数据处理
        /// </summary>
        /// <param name="res"></param>
        private void dh(Task<AlbumDetail> res)
        {
            // Reading res.Result rethrows the exception of a faulted request; the catch below logs
            // it and hides the overlay.
            try
            {
                if (res.Result != null)
                {
                    //数据解密
                    if (res.Result.contentEncryption)
                    {
                        string result = "";
                        // Key and IV are each built by joining a constant with the base class's
                        // segmentKey2 or segmentIv2; an empty result returns without assigning
                        // AlbumDetail.
                        result = AesHelper.AESDecrypt(res.Result.content.encrypcontent, Constant.SegmentKey + segmentKey2, Constant.SegmentIv + segmentIv2);
                        if (string.IsNullOrEmpty(result))
                            return;
                        // The decrypted JSON replaces content so the code below reads the same
                        // shape whether or not the response was encrypted.
                        res.Result.content = JsonTools.JsonToObject<AlbumDetailContent>(result);
                    }
                    AlbumDetail = res.Result.content;

                    // One entry per distinct CD type. For example, cdList types CD01, CD01, CD02
                    // give two newCdList items, with the CD01 item holding the songs of both CD01
                    // lists.
                    IEnumerable<string> strlst = AlbumDetail.cdList.Select(x => x.type).Distinct();
                    newCdList = new ObservableCollection<CdListItem>();

                    //将所有的分类进行筛选，并将歌曲放入专辑分类列表里
                    foreach (string str in strlst)
                    {
                        // A local copy of the loop variable, used by the Where lambda below.
                        string cd = str;
                        CdListItem item = new CdListItem
                        {
                            type = cd,
                            musiclist = new ObservableCollection<MusiclistItem>()
                        };
                     
                        foreach (CdListItem cds in AlbumDetail.cdList.Where(x => x.type == cd))
                        {
                            // Appends this CD's songs in their order to the merged list of its
                            // type.
                            cds.musiclist.ForEach(x => item.musiclist.Add(x));
                        }

                        newCdList.Add(item);
                    }
                    
                    foreach (var model in AlbumDetail.listCa)
                    {
                        // Each category is followed by " | ", so categories A and B give "A | B |
                        // " before the trailing separator is cut.
                        musicType = musicType + model.categoryName + " | ";
                    }
                    //去除最后的" | "符号
                    if (!string.IsNullOrEmpty(musicType))
                        musicType = musicType.Substring(0, musicType.Length - 3);
                    //订阅专辑Visible
                    CancelFollowAlbum = AlbumDetail.isFollow == 1 ? Visibility.Visible : Visibility.Collapsed;
                    //评论标题
                    CommentTitle = string.Concat("评论(", res.Result.content.hasComment, ")");

                    // Stays -1 unless some quality model's combo item contains the album's
                    // bitrate; the first match wins and sets both the shown index and the
                    // remembered _oldIndex.
                    var buyIndex = -1;
                    //选中购买的项
                    for (int i = 0; i < AlbumDetail.models.Count; i++)
                    {
                        // For example, if only models[1].combboxItem contains the bitrate,
                        // CombboxIndex and _oldIndex become 1.
                        if (AlbumDetail.models[i].combboxItem.Contains(AlbumDetail.bitrate))
                        {
                            buyIndex = i;
                            CombboxIndex = buyIndex;
                            _oldIndex = buyIndex;
                            break;
                        }
                    }
                    // No match leaves the first quality item selected.
                    if (buyIndex == -1)
                    {
                        CombboxIndex = 0;
                        _oldIndex = 0;
                    }

                    // Iterates the original cdList, not the merged newCdList, so MultiSource keeps
                    // the album's own CD order.
                    foreach (CdListItem ci in AlbumDetail.cdList)
                    {
                        foreach (MusiclistItem song in ci.musiclist)
                        {
                            // Each add is marshalled to the UI thread with Invoke, which blocks
                            // this worker until the add runs there, so the bound collection
                            // changes on the UI thread.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                MultiSource.Add(song);
                            });
                        }
                    }
                }
                // Runs even when the result is null, so the first tab is selected either way.
                TabSelectIndex = 0;
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged; the message is not.
                LogHelper.Info(ex.StackTrace);
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// 多选
        /// </summary>
        public ICommand MultiCommand => _multiCommand ?? (_multiCommand = new DelegateCommand(() =>
          {
              // Only reveals the check boxes; selection is tracked by CheckedCommand.
              MultiVisibility = Visibility.Visible;
          }));

        /// <summary>
        /// 显示大图
        /// </summary>
        public ICommand ShowBigImageCommand => _showBigImageCommand ?? (_showBigImageCommand = new DelegateCommand<object>((control) =>
          {
              // Any Image as the parameter opens the big image, and any other value, including
              // null, closes it, so one command serves both opening and closing.
              if (control is Image)
              {
                  BigImageVisible = Visibility.Visible;
              }
              else
              {
                  BigImageVisible = Visibility.Collapsed;
              }
          }));

        /// <summary>
        /// 多选框checked
        /// </summary>
        public ICommand CheckedCommand => _checkedCommand ?? (_checkedCommand = new DelegateCommand<CheckBox>((chk) =>
          {
              // A null check box is ignored; otherwise the song comes from the box's DataContext.
              if (chk != null)
              {
                  var song = chk.DataContext as MusiclistItem;
                  if (chk.IsChecked == true)
                  {
                      // The count and the shared id list change together, so SelectCount matches
                      // the number of checked ids while checks and unchecks pair up.
                      SelectCount++;
                      ViewModelBase.MusicIdList.Add(song.musicId);
                  }
                  else
                  {
                      SelectCount--;
                      ViewModelBase.MusicIdList.Remove(song.musicId);
                  }
              }
          }));

        /// <summary>
        /// 取消多选
        /// </summary>
        public ICommand CancelMultiCommand => _cancelMultiCommand ?? (_cancelMultiCommand = new DelegateCommand<ListBox>((list) =>
          {
              // Collects every CheckBox in the list's visual tree and unchecks each one before
              // hiding multi-select and clearing the shared ids.
              var chk = UiTreeHelper.FindVisualChild<CheckBox>(list);
              if (chk.Count != 0)
              {
                  foreach (var item in chk)
                  {
                      item.IsChecked = false;
                  }
              }
              MultiVisibility = Visibility.Collapsed;
              ViewModelBase.MusicIdList.Clear();
          }));

        /// <summary>
        /// 添加到播放列表
        /// </summary>
        public ICommand MultiAddToPlayListCommand => _multiAddToPlayListCommand ?? (_multiAddToPlayListCommand = new DelegateCommand<ListBox>((list) =>
          {
              // Checked boxes are walked from last to first because each song is inserted right
              // after the playing one. With A, B, C checked and the playing song at index 2, C
              // goes to 3, then B to 3, then A to 3, leaving A, B, C at 3, 4, 5 in list order.
              var chk = UiTreeHelper.FindVisualChild<CheckBox>(list);
              if (chk.Count != 0)
              {
                  int count = 0;
                  for (int i = chk.Count - 1; i >= 0; i--)
                  {
                      var item = chk[i];
                      if (item.IsChecked == true)
                      {
                          var song = item.DataContext as MusiclistItem;
                          if (song != null)
                          {
                              bool isHaveSong = false;
                              // A song whose musicId is already in the play list is skipped and
                              // not counted.
                              foreach (var multiItem in PlayListSource)
                              {
                                  if (multiItem.musicId == song.musicId)
                                  {
                                      isHaveSong = true;
                                  }
                              }
                              if (!isHaveSong)
                              {
                                  PlayListModel model = new PlayListModel
                                  {
                                      artist = song.artist,
                                      isfollow = song.isfollow,
                                      musicId = song.musicId,
                                      name = song.musicName
                                  };
                                  // LockList is the same lock PlayAlbumAllCommand holds while it
                                  // rebuilds these shared lists on its worker thread.
                                  lock (LockList)
                                  {
                                      // With an empty play list or nothing playing (id 0), each
                                      // song goes to the front; the backward walk still leaves
                                      // them in list order.
                                      if (PlayListSource.Count == 0 || ViewModelBase.NowPlayId == 0)
                                      {
                                          PlayListSource.Insert(0, model);
                                          ViewModelBase.RandomList.Insert(0, model);
                                          count++;
                                          continue;
                                      }
                                      // If the playing id is not found in the list, the song is
                                      // not inserted and not counted.
                                      for (int j = 0; j < PlayListSource.Count; j++)
                                      {
                                          if (PlayListSource[j].musicId == ViewModelBase.NowPlayId)
                                          {
                                              PlayListSource.Insert(j + 1, model);
                                              // RandomList gets the song at the same index as
                                              // PlayListSource.
                                              ViewModelBase.RandomList.Insert(j + 1, model);
                                              count++;
                                              break;
                                          }
                                      }

                                  }
                              }
                          }
                      }
                  }
                  // The tip appears only if at least one song was inserted; all duplicates or no
                  // checked box give no message.
                  if (count != 0)
                  {
                      ShowTipBox("添加成功！");
                  }
              }
          }));

        /// <summary>
        /// 评论
        /// </summary>
        public ICommand CommentCommand => _commentCommand ?? (_commentCommand = new DelegateCommand<TextBox>((text) =>
          {
              // Without a signed-in user id the login flow starts and nothing is sent.
              if (string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
              {
                  Login();
                  return;
              }
              // Empty or blank text is ignored, as is a comment while no album is loaded. Other
              // text is sent trimmed.
              if (string.IsNullOrWhiteSpace(text.Text) || AlbumDetail == null)
              {
                  return;
              }
              HttpFactory.SaveAlbumComment(new SaveAlbumCommentRequest
              {
                  header = new Header
                  {
                      sonySelectId = Sessions.userInfo.sonySelectId
                  },
                  content = new SaveAlbumCommentRequestContent
                  {
                      albumId = AlbumDetail.albumId,
                      content = text.Text.Trim(),
                      title = ""
                  }
              }).ContinueWith(res =>
              {
                  // The null-conditional chain means a null response, result or code shows
                  // nothing; only code "1" shows the success tip.
                  if (res.Result?.result?.code == "1")
                  {
                      ShowTipBox("发表成功！");
                  }
              });
          }));

        /// <summary>
        /// 喜欢（收藏)
        /// </summary>
        public ICommand CollectionCommand => _collectionCommand ?? (_collectionCommand = new DelegateCommand<object>((item) =>
          {
              // Without a signed-in user id the login flow starts and nothing is sent.
              if (string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
              {
                  Login();
                  return;
              }
              var song = item as MusiclistItem;
              if (song != null && !string.IsNullOrEmpty(song.isfollow))
              {
                  // isfollow is a string flag. "false" sends a follow with isFollow 1, and any
                  // other non-empty value sends an unfollow with isFollow 0. The local flag
                  // changes only after a response with result code "1".
                  if (song.isfollow == "false")
                  {
                      HttpFactory.MusicFollow(new MusicFollowRequest
                      {
                          header = new Header
                          {
                              sonySelectId = Sessions.userInfo.sonySelectId
                          },
                          content = new MusicFollowRequestContent
                          {
                              isFollow = 1,
                              musicId = song.musicId
                          }
                      }).ContinueWith(res =>
                      {
                          if (res.Result?.result?.code == "1")
                          {
                              song.isfollow = "true";
                              ShowTipBox("添加收藏成功!");
                          }
                          else
                          {
                              // On failure the flag stays as it was, so the next click sends the
                              // same request again.
                              ShowTipBox("收藏失败!");
                          }
                      });
                  }
                  else
                  {
                      HttpFactory.MusicFollow(new MusicFollowRequest
                      {
                          header = new Header
                          {
                              sonySelectId = Sessions.userInfo.sonySelectId
                          },
                          content = new MusicFollowRequestContent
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
          }));

        /// <summary>
        /// 播放专辑所有歌曲
        /// </summary>
        public ICommand PlayAlbumAllCommand => _playAlbumAllCommand ?? (_playAlbumAllCommand = new DelegateCommand(() =>
          {
              // Without a signed-in user id the login flow starts and the play list is left
              // unchanged.
              if (string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
              {
                  Login();
                  return;
              }
              // Runs on a worker thread. The lists are cleared under one lock and refilled with
              // one lock per song, so other holders of LockList can run between the adds.
              Task.Run(() =>
              {
                  lock (LockList)
                  {
                      PlayListSource.Clear();
                      ViewModelBase.RandomList.Clear();
                  }
                  // Songs are added in album order, CD by CD, with only id, artist and name
                  // copied.
                  foreach (CdListItem ci in AlbumDetail.cdList)
                  {
                      foreach (MusiclistItem song in ci.musiclist)
                      {
                          PlayListModel pmodel = new PlayListModel
                          {
                              musicId = song.musicId,
                              artist = song.artist,
                              name = song.musicName
                          };
                          lock (LockList)
                          {
                              PlayListSource.Add(pmodel);
                              ViewModelBase.RandomList.Add(pmodel);
                          }
                      }
                  }

                  // Playback starts at the album's first track, then ShowCurrentPlay runs even
                  // when the album had no tracks.
                  if (PlayListSource.Count > 0)
                  {
                      EventAggregator.GetEvent<PlayEvent>().Publish(PlayListSource[0].musicId);
                  }
                  ShowCurrentPlay();
              });
          }));

        /// <summary>
        /// 评论点赞
        /// </summary>
        public ICommand ThumbUpCommand => _thumbUpCommand ?? (_thumbUpCommand = new DelegateCommand<AlbumCommentContentItemItem>((item) =>
          {
              if (string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
              {
                  Login();
                  return;
              }
              // isThumbUp is a string; Convert.ToBoolean accepts "True" or "False" in any case,
              // returns false for null and throws on other text. The value is sent as the
              // requested state.
              bool isThumb = Convert.ToBoolean(item.isThumbUp);
              HttpFactory.AlbumCommentThumbUp(new CommentThumbUpRequest
              {
                  header = new Header
                  {
                      sonySelectId = Sessions.userInfo.sonySelectId
                  },
                  content = new HttpService.Models.Request.CommentThumbUpContent
                  {
                      commentId = item.commentId,
                      isThumbUp = isThumb
                  }
              }).ContinueWith(res =>
              {
                  // On success the count follows the sent state: with isThumbUp "True" and a count
                  // of 4, it becomes 5; with "False" it drops by one.
                  if (res.Result?.result?.code == "1")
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
                      // On failure the flag is inverted, e.g. "True" becomes "False", and the
                      // count is left alone.
                      item.isThumbUp = (!Convert.ToBoolean(item.isThumbUp)).ToString();
                  }

              });
          }));

        /// <summary>
        /// tab切换
        /// </summary>
        public ICommand TabChangedCommand => _tabChangedCommand ?? (_tabChangedCommand = new DelegateCommand<TabControl>((tab) =>
                {
                    TabItem selectItem = tab.SelectedItem as TabItem;
                    // Comments are fetched only when the album reports some, and only the first
                    // 100 on page 0. The tabs also change while no album is loaded (the page's
                    // first selection, or a switch while it loads).
                    if (selectItem == null || AlbumDetail == null || AlbumDetail.hasComment == 0)
                    {
                        return;
                    }
                    // The comment tab is recognised by its header text containing "评论", which also
                    // matches the title once dh adds the count.
                    if (selectItem.Header.ToString().Contains("评论"))
                    {
                        HttpFactory.GetAlbumComment(new AlbumCommentRequest
                        {
                            header = new Header
                            {
                                sonySelectId = Sessions.userInfo.sonySelectId
                            },
                            content = new AlbumCommentRequestContent
                            {
                                albumId = AlbumDetail.albumId,
                                pageNo = 0,
                                pageSize = 100
                            }
                        }).ContinueWith(res =>
                        {
                            if (res.Result != null)
                            {
                                // The whole list is replaced with the first page; a null response
                                // leaves the previous list in place.
                                AlbumCommentSource = res.Result.content.item;
                            }
                        });
                    }
                }));

        /// <summary>
        /// 多选添加到歌单
        /// </summary>
        public ICommand MultiAddToSongMenuCommand => _multiAddToSongMenuCommand ?? (_multiAddToSongMenuCommand = new DelegateCommand<System.Windows.Controls.Primitives.Popup>((pop) =>
          {
              // Stops with a tip when the user has no song menu to add to.
              if (ViewModelBase.GlobalData.SongMenuList.Count == 0)
              {
                  ShowTipBox("请先新建歌单！");
                  return;
              }

              // Closing and then opening makes the popup show again even if it is already open.
              pop.IsOpen = false;
              pop.IsOpen = true;
          }));

        /// <summary>
        /// 右键菜单
        /// </summary>
        public ICommand ShowContextMenuCommand => _showContextMenuCommand ?? (_showContextMenuCommand = new DelegateCommand<Button>((btn) =>
          {
              // The shared id list is cleared so the context menu acts only on the song of the
              // clicked button.
              ViewModelBase.MusicIdList.Clear();
              var sp = btn.Parent as StackPanel;
              if (sp != null)
              {
                  // The popup is searched among the descendants of the Grid above the button's
                  // StackPanel, and the first one found is reopened.
                  var pop = UiTreeHelper.FindVisualChild<System.Windows.Controls.Primitives.Popup>(sp.Parent as Grid);
                  pop[0].IsOpen = false;
                  pop[0].IsOpen = true;

              }
              // The song id is added even when the button's parent is not a StackPanel and no
              // popup was shown.
              var song = btn.DataContext as MusiclistItem;
              if (song != null)
              {
                  ViewModelBase.MusicIdList.Add(song.musicId);
              }
          }));

        /// <summary>
        /// 下拉框表示下载时转到商城
        /// </summary>
        public ICommand SelectionChangedCommand => _selectionChangedCommand ?? (_selectionChangedCommand = new DelegateCommand<ComboBox>((com) =>
          {
              // A selection whose combo text does not contain 购买 is only recorded in _oldIndex;
              // one that does opens the store page instead.
              var model = com.SelectedItem as AlbumDetailPlayModels;
              if (model != null && model.combboxItem.Contains("购买"))
              {
                  //默认浏览器路径
                  var key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command\");
                  var browserCommand = key.GetValue("").ToString();
                  key.Dispose();
                  // Starts at the last index, so a command with no quote and no space is used
                  // whole: a 20-character command keeps 19 and Substring takes all 20 characters.
                  int isHavePinYin = browserCommand.Length - 1;
                  int num = 0;
                  // Counts double quotes from the start of the default browser command and stops
                  // at the second one. The index of that quote marks where the quoted executable
                  // path ends. A command that does not start with a quote has its executable path
                  // end before the first space, or at the end of the command.
                  for (int i = 0; i < browserCommand.Length; i++)
                  {
                      if (browserCommand[i] == '"')
                      {
                          num++;
                      }
                      if (num == 2)
                      {
                          // The index of the closing quote, so the substring below keeps both
                          // quotes.
                          isHavePinYin = i;
                          break;
                      }
                      if (num == 0 && browserCommand[i] == ' ')
                      {
                          // The index of the character before the first space, so the space is not
                          // included.
                          isHavePinYin = i - 1;
                          break;
                      }
                  }
                  // Only the executable path of the registry command is passed as the program to
                  // start. For a value like "C:\b\b.exe" -- "%1", that is "C:\b\b.exe" with its
                  // quotes, so spaces in the path stay inside one argument; for C:\b\b.exe %1 it is
                  // C:\b\b.exe.
                  Process.Start(browserCommand.Substring(0, isHavePinYin + 1), "http://music-store.example/page/album.html?id=" + model.albumId);
                  // Puts the combo back on the previous quality so the purchase item does not stay
                  // selected.
                  CombboxIndex = _oldIndex;
                  return;
              }
              // Remembers the accepted selection, which a later purchase choice will restore.
              _oldIndex = CombboxIndex;
          }));
        #endregion
    }
}

/*
 * Keeps the signed-in user's message list in step with the server and drives the notification
 * panel and the red unread point. The list is reloaded on NotificationEvent, on login and whenever
 * the main window returns to the Normal state. Each reload sorts the messages newest first, pops
 * up dialogs for unseen messages flagged with dialogStatus 1, and recomputes the red point.
 * Reading a message marks it read locally at once and then tells the server, while ReadMessage
 * opens what the message points to, by region navigation or in a browser. Deleting removes the
 * message locally before the server call, and that reply changes nothing locally.
 */
using HttpService;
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
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.ObjectBuilder2;
using SharedStructure.Controls;

namespace MainContent.ViewModel
{
    /// <summary>
    /// 公告检索viewmodel
    /// </summary>
    public class NotificationViewModel : ViewModelBase
    {
        #region 属性变更通知

        /// <summary>
        /// 消息列表
        /// </summary>
        private ObservableCollection<MessageItem> _messageList = new ObservableCollection<MessageItem>();
        /// <summary>
        /// Bound message list, newest first after each reload. A reload replaces the whole
        /// collection, while read and delete change items in place.
        /// </summary>
        public ObservableCollection<MessageItem> MessageList
        {
            get { return _messageList; }
            set { SetProperty(ref _messageList, value); }
        }

        /// <summary>
        /// 公告栏可视性
        /// </summary>
        private Visibility _notificationViewVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts as Collapsed. ShowNotificationViewEvent payloads set it, and the close command
        /// collapses it.
        /// </summary>
        public Visibility NotificationViewVisibility
        {
            get
            {
                return _notificationViewVisibility;
            }
            set
            {
                SetProperty(ref _notificationViewVisibility, value);
            }
        }



        #endregion


        #region 构造方法
        public NotificationViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
            this.EventAggregator = eventAggregator;
            this.RegionManager = regionManager;


            // Other code opens or hides the panel by publishing the wanted Visibility.
            EventAggregator.GetEvent<ShowNotificationViewEvent>().Subscribe(p =>
            {
                NotificationViewVisibility = p;
            });


            // MainContentTabControlViewModel publishes this when its "首页" tab is selected.
            eventAggregator.GetEvent<NotificationEvent>().Subscribe(() =>
             {

                 GetMessageList();
             });


            ViewModelBase.UserLogIn += NotificationViewModel_UserLogIn;
            // On logout the list empties, so ShowRedPoint finds no unread item and hides the red
            // point.
            ViewModelBase.UserLogOut += () =>
             {
                 MessageList?.Clear();
                 ShowRedPoint();
             };

            // Hooks the main window that exists at construction time, so
            // Application.Current.MainWindow must already be set when this view model is built.
            Application.Current.MainWindow.StateChanged += MainWindow_StateChanged;
        }

        /// <summary>
        /// Restoring from minimized and leaving maximized both end in Normal and trigger a reload;
        /// switching to Minimized or Maximized does not.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Normal)
            {
                GetMessageList();
            }
        }

        private void NotificationViewModel_UserLogIn()
        {
            Task.Run(() =>
            {
                GetMessageList();

            });
        }

        #endregion




        /// <summary>
        /// 获取消息列表
        /// </summary>
        private void GetMessageList()
        {
            // A null or empty session id skips the request and keeps the current list.
            if (string.IsNullOrEmpty(CommonData.Sessions.userInfo.sonySelectId))
            {
                return;
            }

            HttpFactory.GetInternalMessageList(new CommonRequest()
            {
                header = new HttpService.Models.Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                }
            }).ContinueWith(res =>
            {
                // A null reply or a result code other than "1" leaves MessageList and the red
                // point untouched.
                if (res.Result == null)
                {
                    return;
                }
                if (res.Result.result.code != "1")
                {
                    return;
                }


                var list = new ObservableCollection<MessageItem>();
                // Sorted by time, newest first, into a new collection that later replaces
                // MessageList.
                res.Result.content.list.OrderByDescending(x => x.time).ForEach(x =>
                {
                    list.Add(x);
                });


                // If a list already exists, only messages whose id is new are popped up, also when
                // others went away meanwhile. On the first load, every unread message with
                // dialogStatus 1 pops up.
                if (MessageList.Count != 0)
                {
                    if (list.Select(x => x.messageId).Except(MessageList.Select(x => x.messageId)).Any())
                    {
                        // This query is lazy, so it reads MessageList on each Contains. At that
                        // point MessageList is still the old list, because it is only replaced
                        // after the loop.
                        var exitedIdList = MessageList.Select(x => x.messageId);
                        foreach (var item in list)
                        {
                            if (!exitedIdList.Contains(item.messageId))
                            {
                                if (item.dialogStatus == 1)
                                {
                                    // Dispatcher.Invoke blocks this background continuation until
                                    // the dialog closes, so the dialogs appear one after another
                                    // on the UI thread.
                                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Visibility visibility = Visibility.Visible;
                                        // The third dialog argument is Collapsed only for an
                                        // "other" message without content, which is the case where
                                        // ReadMessage opens nothing.
                                        if (item.contentType == "other" && string.IsNullOrEmpty(item.content))
                                        {
                                            visibility = Visibility.Collapsed;
                                        }

                                        OKMessageBox okMessageBox = new OKMessageBox("有未读消息！",item.title, visibility);
                                        var isOk = okMessageBox.ShowDialog();
                                        if (isOk.HasValue && isOk.Value)
                                        {
                                            ReadMessage(item);
                                        }

                                        // Set directly because NotifyMessageHasBeenRead searches
                                        // MessageList, which is still the old list and does not
                                        // hold this new id. The server is told in either case.
                                        item.status = 1;
                                        NotifyMessageHasBeenRead(item.messageId);
                                    }));
                                }

                            }
                        }
                    }


                    // Replaced even when no id is new, so status changes coming from the server
                    // reach the view.
                    MessageList = list;
                }
                else
                {
                    // Assigned before the loop, so NotifyMessageHasBeenRead below finds each item
                    // in MessageList and marks it read there.
                    MessageList = list;

                    foreach (var item in MessageList)
                    {
                        // On the first load only unread messages pop up; in the branch above, a
                        // new id pops up whatever its status.
                        if (item.status == 0)
                        {
                            if (item.dialogStatus == 1)
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    Visibility visibility = Visibility.Visible;
                                    if (item.contentType == "other" && string.IsNullOrEmpty(item.content))
                                    {
                                        visibility = Visibility.Collapsed;
                                    }

                                    OKMessageBox okMessageBox = new OKMessageBox("有未读消息！",item.title,visibility);
                                    var isOk = okMessageBox.ShowDialog();
                                    if (isOk.HasValue && isOk.Value)
                                    {
                                        ReadMessage(item);
                                    }

                                    NotifyMessageHasBeenRead(item.messageId);
                                }));
                            }


                        }
                    }
                }


                // Runs after the dialogs, so messages handled in them no longer count as unread.
                ShowRedPoint();


            });
        }

        /// <summary>
        /// The red point (bell and panel) shows whether a message in MessageList is unread.
        /// </summary>
        private void ShowRedPoint()
        {
            // Only status 0 counts as unread, so an empty list hides the point.
            GlobalData.RedPointVisible = MessageList.FirstOrDefault(x => x.status == 0) != null ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 推送服务器消息阅读记录
        /// </summary>
        /// <param name="messageId"></param>
        private void NotifyMessageHasBeenRead(int messageId)
        {

            // Marks only the first item with this id. The red point is updated before the server
            // call, so the view shows the change whatever the request returns.
            foreach (var msgItem in MessageList)
            {
                if (msgItem.messageId == messageId)
                {
                    msgItem.status = 1;
                    break;
                }
            }
            ShowRedPoint();


            var task = HttpFactory.NotifyMessageRead(new MessageReadRequest()
            {
                header = new global::HttpService.Models.Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },
                content = new MessageRequestContent()
                {
                    messageId = messageId
                }
            });

            task.ContinueWith(res =>
            {

                // A null or refused reply ends here, and the local status set above stays as it
                // is.
                if (res.Result == null)
                {
                    return;
                }

                if (res.Result.result.code != "1")
                {
                    return;

                }
            });
        }


        /// <summary>
        /// 推送服务器消息删除记录
        /// </summary>
        /// <param name="messageId"></param>
        private void NotifyMessageHasBeenDeleted(int messageId)
        {
            // Only informs the server; MessageHasDeletedCommand removes the item locally before
            // this runs.
            var task = HttpFactory.NotifyMessageDeleted(new MessageDeletedRequest()
            {
                header = new global::HttpService.Models.Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },
                content = new MessageRequestContent()
                {
                    messageId = messageId
                }
            });

            task.ContinueWith(res =>
            {
                if (res.Result == null)
                {
                    return;
                }

                if (res.Result.result.code != "1")
                {
                    return;

                }
            });
        }



        #region Commands

        #region 关闭
        private ICommand _closeNotificationViewCommand;
        public ICommand CloseNotificationViewCommand
        {
            get
            {
                if (_closeNotificationViewCommand == null)
                {
                    _closeNotificationViewCommand = new DelegateCommand(() =>
                    {
                        NotificationViewVisibility = Visibility.Collapsed;
                        // After hiding the panel, publishes ClickXbtnCloseNotifyViewEvent with 0
                        // for subscribers outside this view model.
                        EventAggregator.GetEvent<ClickXbtnCloseNotifyViewEvent>().Publish(0);
                    });
                }
                return _closeNotificationViewCommand;
            }
        }

        #endregion

        #region 标记为已读命令
        private ICommand _messageHasReadCommand;
        public ICommand MessageHasReadCommand
        {
            get
            {
                if (_messageHasReadCommand == null)
                {
                    _messageHasReadCommand = new DelegateCommand<MessageItem>((MessageItem item) =>
                      {

                          // ReadMessage runs on the calling thread. The read status and server
                          // call then run on a pool thread, so the list item and red point are
                          // updated from there.
                          ReadMessage(item);
                          Task.Run(() =>
                                 {
                                // 向服务器推送已读消息
                                NotifyMessageHasBeenRead(item.messageId);

                                 });



                      });
                }
                return _messageHasReadCommand;
            }
        }

        /// <summary>
        /// Opens whatever the message links to. A musiclist or album message navigates inside
        /// MainContentRegion unless that view already shows the same list or album. Download and
        /// area messages open a web page, and "other" opens its content only when it is an
        /// absolute http or https URL.
        /// Any exception is swallowed.
        /// </summary>
        private void ReadMessage(MessageItem item)
        {
            try
            {
                // Example: contentId "42" while the region shows MusicListDetailView with
                // musiclistId 42 skips navigation. A contentId of "abc" parses to 0 and navigates
                // with id 0.
                if (item.contentType == "musiclist")
                {
                    var journal = RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
                    NavigationParameters parameters = new NavigationParameters();
                    int id;
                    int.TryParse(item.contentId, out id);
                    parameters.Add("musiclistId", id);
                    if (journal.CurrentEntry.Uri.ToString() != "MusicListDetailView" || journal.CurrentEntry.Parameters["musiclistId"]?.ToString() != id.ToString())
                    {
                        RegionManager.RequestNavigate("MainContentRegion", "MusicListDetailView", parameters);
                    }
                }
                else if (item.contentType == "album")
                {
                    var journal = RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
                    NavigationParameters parameters = new NavigationParameters();
                    // The album id is passed and compared as the raw contentId string, with no
                    // parsing.
                    parameters.Add("albumId", item.contentId);
                    if (journal.CurrentEntry.Uri.ToString() != "AlbumDetailView" || journal.CurrentEntry.Parameters["albumId"]?.ToString() != item.contentId)
                    {
                        RegionManager.RequestNavigate("MainContentRegion", "AlbumDetailView", parameters);
                    }
                }
                else if (item.contentType == "downloadAlbum")
                {
                    // Process.Start with a URL hands it to the shell, which opens it in the
                    // default browser.
                    System.Diagnostics.Process.Start("http://hires.music-shop.example/page/album.html?id=" + item.contentId);

                }
                else if (item.contentType == "area")
                {
                    System.Diagnostics.Process.Start("http://hires.music-shop.example/page/areaAndAlbums.html?areaid=" + item.contentId);
                }
                else if (item.contentType == "other" && !string.IsNullOrEmpty(item.content))
                {
                    Uri link;
                    // Content that is not an absolute http or https URL is ignored, so a relative
                    // path or a file URI opens nothing.
                    if (Uri.TryCreate(item.content, UriKind.Absolute, out link)
                        && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(item.content);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion


        #region 标记为已删除命令
        private ICommand _messageHasDeletedCommand;
        public ICommand MessageHasDeletedCommand
        {
            get
            {
                if (_messageHasDeletedCommand == null)
                {
                    _messageHasDeletedCommand = new DelegateCommand<MessageItem>((MessageItem item) =>
                     {
                         // Removed by reference from the local list before the server call, and a
                         // failed server reply does not put it back.
                         MessageList.Remove(item);
                         ShowRedPoint();

                         Task.Run(() =>
                                 {
                             // 向服务器推送已删除消息
                             NotifyMessageHasBeenDeleted(item.messageId);


                         });



                     });
                }
                return _messageHasDeletedCommand;
            }
        }
        #endregion


        #endregion

    }
}

/*
 * Drives a compact music player: commands bound from the view toggle favourites through the HTTP
 * service, open the track options popup, show the membership page and send window messages to the
 * player's host window. The constructor subscribes PlayLocalMusic to the local-play event, which
 * stops any current playback and download, reads the file's tags to build the now-playing details,
 * and loads the file. Player_MediaLoaded then fills in the duration and starts playback.
 * PlayerLoadCommand must run before the full-screen and minimise commands, because it stores the
 * control whose window handle they use. The shared temp folder is deleted both at construction and
 * after each local load.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using HttpService.Models.Response;
using SharedStructure;
using CommonData = SharedStructure.CommonData;
using SharedStructure.Controls;
using SharedStructure.PubSubEvent;
using ViewModelBase = SharedStructure.ModelBase.ViewModelBase;
using ModelBase = MiniPlayer.Model.PlayerViewModelBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using Window = System.Windows.Window;
using Application = System.Windows.Application;
using HttpService;
using HttpService.Models.Request;
using Utilities.LogHelper;
using Utilities;

namespace MiniPlayer.ViewModel
{
    /// <summary>
    /// MiniPlayerViewModel class
    /// </summary>
    public class MiniPlayerViewModel : ModelBase
    {
        /// <summary>
        /// UserControl
        /// </summary>
        private UserControl _playerControl;
        /// <summary>
        /// ICommand
        /// </summary>
        private ICommand _collectionCommand;
        /// <summary>
        /// ICommand
        /// </summary>
        private ICommand _showListCommand;
        /// <summary>
        /// ICommand
        /// </summary>
        private ICommand _showOptionCommand;
        /// <summary>
        /// ICommand
        /// </summary>
        private ICommand _albumClickCommand;
        /// <summary>
        /// ICommand
        /// </summary>
        private ICommand _buyMemberCommand;
        /// <summary>
        /// ICommand
        /// </summary>
        private ICommand _playerLoadCommand;
        /// <summary>
        /// ICommand
        /// </summary>
        private ICommand _fullScreenCommand;
        /// <summary>
        /// ICommand
        /// </summary>
        private ICommand _minSizeCommand;
        /// <summary>
        /// ICommand
        /// </summary>
        private ICommand _closeCommand;

        /// <summary>
        /// SendMessage
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);
        /// <summary>
        /// SetWindowPos
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Auto)]
        private static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);

        /// <summary>
        /// InteractionRequest
        /// </summary>
        public InteractionRequest<INotification> SyncInterruptNotificationRequest { get; set; }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand CollectionCommand
        {
            get
            {
                // Each command is built on its first read and cached in its field, so every later
                // binding gets the same instance.
                return _collectionCommand ?? (_collectionCommand = new DelegateCommand<object>(arg =>
                {
                    // Local files and an empty player cannot be favourited, so nothing is sent for
                    // them.
                    if (NowPlayMusic == null || ViewModelBase.IsLocalMusic)
                    {
                        return;
                    }

                    // An empty session id means nobody is signed in; the user is sent to log in
                    // and this click sends no request.
                    if (string.IsNullOrEmpty(CommonData.Sessions.userInfo.sonySelectId))
                    {
                        Login();
                        return;
                    }

                    // The request runs on a thread-pool task; arg must be the boxed int music id,
                    // since it is cast inside the task.
                    Task.Run(() =>
                    {
                        // A hidden heart is read as "not yet a favourite", so isFollow 1 adds it;
                        // when the heart is visible, the else branch sends isFollow 0 to remove
                        // it.
                        if (HeartBtnVisibility == Visibility.Hidden)
                        {
                            HttpFactory.MusicFollow(new MusicFollowRequest
                            {
                                header = new HttpService.Models.Header
                                {
                                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                                },
                                content = new MusicFollowRequestContent
                                {
                                    isFollow = 1,
                                    musicId = (int)arg
                                }
                            }).ContinueWith(res =>
                            {
                                // Only a result code of "1" counts as success; a null response or
                                // result also falls through to the failure tip.
                                if (res.Result?.result?.code == "1")
                                {
                                    // Visibility is a bound property, so it is changed on the UI
                                    // thread after an accepted response.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        ShowTipBox("添加收藏成功!");
                                        HeartBtnVisibility = Visibility.Visible;
                                    });
                                }
                                else
                                {
                                    // The failure tip is shown from the continuation without going
                                    // through the Dispatcher.
                                    ShowTipBox("收藏失败!");
                                }
                            });
                        }
                        else
                        {
                            HttpFactory.MusicFollow(new MusicFollowRequest
                            {
                                header = new HttpService.Models.Header
                                {
                                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                                },
                                content = new MusicFollowRequestContent
                                {
                                    isFollow = 0,
                                    musicId = (int)arg
                                }
                            }).ContinueWith(res =>
                            {
                                // Success flips the heart back to hidden so the next click sends a
                                // follow request again.
                                if (res.Result?.result?.code == "1")
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        ShowTipBox("取消收藏成功!");
                                        HeartBtnVisibility = Visibility.Hidden;
                                    });
                                }
                                else
                                {
                                    ShowTipBox("取消收藏失败!");
                                }
                            });
                        }
                    });
                }));
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand ShowListCommand
        {
            // Publishes ShowPlayMusicListEvent with no payload; whoever subscribes decides how the
            // list is shown.
            get
            {
                return _showListCommand ?? (_showListCommand =
                    new DelegateCommand(() => { EventAggregator.GetEvent<ShowPlayMusicListEvent>().Publish(); }));
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand ShowOptionCommand
        {
            get
            {
                // The command parameter is the Popup to show.
                return _showOptionCommand ?? (_showOptionCommand = new DelegateCommand<Popup>(pop =>
                {
                    if (ViewModelBase.IsLocalMusic || NowPlayMusic == null)
                    {
                        return;
                    }

                    // Closing before opening makes an already open popup open again rather than
                    // staying as it was.
                    pop.IsOpen = false;
                    pop.IsOpen = true;
                    // The list holds only the playing track, as the other callers clear it first.
                    ViewModelBase.MusicIdList.Clear();
                    ViewModelBase.MusicIdList.Add(ViewModelBase.NowPlayId);
                }));
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand AlbumClickCommand
        {
            get
            {
                // The view model itself is raised as the notification, so the blanked Title and
                // Content are what the interaction shows.
                return _albumClickCommand ?? (_albumClickCommand = new DelegateCommand(() =>
                {
                    Title = "";
                    Content = "";
                    SyncInterruptNotificationRequest.Raise(this);
                }));
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand BuyMemberCommand
        {
            get
            {
                return _buyMemberCommand ?? (_buyMemberCommand = new DelegateCommand(() =>
                {
                    // ShowDialog blocks until the membership page closes, so LogInEvent runs only
                    // after the user has left it.
                    Window win = new WebBrowserControl(Constant.BuyMember);
                    win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    win.ShowDialog();
                    LogInEvent();
                }));
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand PlayerLoadCommand
        {
            get
            {
                // Stores the control for OperatePlayerWindow and moves the control's host window
                // to the main window's position and size, with -1 passed as the insert-after
                // handle.
                return _playerLoadCommand ?? (_playerLoadCommand = new DelegateCommand<UserControl>(ctrl =>
                {
                    _playerControl = ctrl;
                    HwndSource hwnd = PresentationSource.FromVisual(_playerControl) as HwndSource;
                    Window playerWin = Application.Current.MainWindow;
                    SetWindowPos(hwnd.Handle, -1, (int)playerWin.Left, (int)playerWin.Top, (int)playerWin.Width, (int)playerWin.Height, 0x0000);
                }));
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand FullScreenCommand
        {
            get
            {
                return _fullScreenCommand ?? (_fullScreenCommand = new DelegateCommand<UserControl>(ctrl =>
                {
                    // The control parameter is ignored; the message goes to the window of the
                    // control stored at load time.
                    OperatePlayerWindow(0xF030);
                }));
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand MinSizeCommand
        {
            get
            {
                return _minSizeCommand ?? (_minSizeCommand = new DelegateCommand<UserControl>(ctrl =>
                {
                    OperatePlayerWindow(0xF120);
                }));
            }
        }

        /// <summary>
        /// ICommand
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // Closing just ends the interaction the view model belongs to.
                return _closeCommand ?? (_closeCommand = new DelegateCommand(() => FinishInteraction()));
            }
        }

        /// <summary>
        /// MiniPlayerViewModel构造函数
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="regionManager"></param>
        public MiniPlayerViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
            // Local playback is started only through this event, with a dictionary of media data.
            EventAggregator.GetEvent<PlayLocalMusicEvent>().Subscribe(PlayLocalMusic);

            SyncInterruptNotificationRequest = new InteractionRequest<INotification>();

            // Leftover temp files from an earlier run are removed recursively before any playback
            // starts.
            if (Directory.Exists(TempPath))
            {
                Directory.Delete(TempPath, true);
            }
        }

        /// <summary>
        /// 播放本地音乐
        /// </summary>
        /// <param name="mediaData"></param>
        private void PlayLocalMusic(Dictionary<string, object> mediaData)
        {
            try
            {
                // A missing "path" key throws KeyNotFoundException, which the catch below logs
                // before telling the user the song cannot be played.
                string path = mediaData["path"].ToString();

                // A missing file ends here with a tip; the player state is left as it was.
                if (!System.IO.File.Exists(path))
                {
                    ShowTipBox("当前歌曲不存在!");
                    return;
                }
                
                // Marking local mode first makes the favourite and option commands ignore this
                // track.
                ViewModelBase.IsLocalMusic = true;
                IsLocal = Visibility.Visible;
                // StopDownload is raised while the player is reset and its threads are checked,
                // then lowered again so later downloads are not blocked.
                HttpDownload.StopDownload = true;
                ResetMiniPlayerInfo();
                //停止播放
                CheckThreadStates();

                HttpDownload.StopDownload = false;

                // The playlist is cleared and playback stopped before the new file is loaded.
                Player.PlaylistClear();
                Player.Stop();
                // TagLib reads the sample rate, bit depth and MIME type used below; a file it
                // cannot parse throws into the catch.
                TagLib.File file = TagLib.File.Create(path);
                ObservableCollection<SingleDetailPlayModelsItem> infos = new ObservableCollection<SingleDetailPlayModelsItem>();
                // The extension is lower-cased, so ".DSF" and ".dsf" both take the DSD branch.
                if (Path.GetExtension(path).ToLower() == ".dsf" || Path.GetExtension(path).ToLower() == ".dsd"
                    || Path.GetExtension(path).ToLower() == ".dff")
                {
                    // For DSD the rate is shown in MHz to one truncated decimal: 2822400 Hz gives
                    // 28.224, truncated to 28, divided by 10 to "2.8MHz". The format is the part
                    // of the MIME type after the slash, upper-cased.
                    IsDsd = true;
                    //三个参数

                    infos.Add(new SingleDetailPlayModelsItem()
                    {
                        type = "streaming",
                        bitrate = $"{Math.Truncate((double)file.Properties.AudioSampleRate / 100000) / 10}MHz/{file.Properties.BitsPerSample}bit",
                        format = file.MimeType.Split('/')[1].ToUpper()
                    });
                }
                else
                {
                    //三个参数
                    IsDsd = false;
                    // For other files the rate is shown in kHz without rounding, e.g. 44100 Hz
                    // with 16-bit samples gives "44.1KHz/16bit".
                    infos.Add(new SingleDetailPlayModelsItem()
                    {
                        type = "streaming",
                        bitrate = $"{((double)file.Properties.AudioSampleRate / 1000)}KHz/{file.Properties.BitsPerSample}bit",
                        format = file.MimeType.Split('/')[1].ToUpper()
                    });
                }

                Thread.Sleep(100);
                // The ?? guards only null values; a missing "name", "album", "year" or "artist"
                // key still throws and lands in the catch.
                NowPlayMusic = new SingleDetailContent
                {
                    musicName = (mediaData["name"] ?? "").ToString(),
                    albumName = (mediaData["album"] ?? "").ToString(),
                    icon = mediaData["image"],
                    releaseTime = (mediaData["year"] ?? "").ToString(),
                    singer = (mediaData["artist"] ?? "").ToString(),
                    playModels = infos
                };
                // The handler is attached before Load so it is in place for the load's MediaLoaded
                // event; it detaches itself once it runs.
                Player.MediaLoaded += Player_MediaLoaded;
                // Load is called with false and playback is started in Player_MediaLoaded; the
                // buttons and timer below already show the playing state.
                Player.Load(path, false);
                Timer.IsEnabled = true;
                PlayVisibility = Visibility.Hidden;
                PauseVisibility = Visibility.Visible;
                ShowCurrentPlay();
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is logged by stack trace only, and the user gets
                // one generic "cannot play" tip.
                LogHelper.Info(ex.StackTrace);
                ShowTipBox("当前歌曲无法播放!");
            }
        }

        /// <summary>
        /// Player_MediaLoaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Player_MediaLoaded(object sender, EventArgs e)
        {
            try
            {
                // The duration is stored both as formatted text and in seconds.
                MusicTime = TimeFormat(Player.Duration.TotalSeconds);
                MusicTimeDouble = Player.Duration.TotalSeconds;
                // Unsubscribing here makes the handler run once per PlayLocalMusic call, so later
                // loads do not stack repeated handlers.
                Player.MediaLoaded -= Player_MediaLoaded;
                // Resume is called only when the player is not already playing, so the track is
                // not started twice.
                if (!Player.IsPlaying)
                {
                    Player.Resume();
                }
                // The temp folder is cleared again once the new media has loaded.
                if (Directory.Exists(TempPath))
                {
                    Directory.Delete(TempPath, true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// OperatePlayerWindow
        /// </summary>
        /// <param name="command"></param>
        private void OperatePlayerWindow(int command)
        {
            // Uses the control stored by PlayerLoadCommand; if it has no HwndSource, the failure
            // is only logged and no message is sent.
            HwndSource hwnd = PresentationSource.FromVisual(_playerControl) as HwndSource;
            if (hwnd == null)
            {
                LogHelper.Info("Could not find Window handle");
            }
            else
            {
                // Sends message 0x0112 to the host window, with the caller's command value as
                // wParam and a zero lParam.
                SendMessage(hwnd.Handle, 0x0112, command, IntPtr.Zero);
            }
        }

        #region Properties

        /// <summary>
        /// InteractionRequest
        /// </summary>
        public InteractionRequest<INotification> LoopModePopupViewRequest { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// RaiseLoopModePopupView
        /// </summary>
        private void RaiseLoopModePopupView()
        {
            // Raises the loop-mode request with a fixed title and content.
            LoopModePopupViewRequest.Raise(
                new Notification
                {
                    Content = "Message for the CustomPopupView",
                    Title = "Custom Popup"
                });
        }
        #endregion
    }
}

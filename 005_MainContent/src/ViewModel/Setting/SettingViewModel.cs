/*
 * Backs the settings page. On construction it reads the running program's version, asks the server
 * for the latest version and repeats that check every 24 hours through a DispatcherTimer. A newer
 * server version sets GlobalData.NewVersionPointVisible, which UpdataCommand later reads to decide
 * which message box to show. The other commands clear the cached track folders and let the user
 * pick and save the download folder.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using MainContent.Controls.Common;
using MainContent.Controls.Setting;
using MainContent.Utils;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure;
using CommonData = SharedStructure.CommonData;
using SharedStructure.ModelBase;
using UserControl = System.Windows.Controls.UserControl;
using Application = System.Windows.Application;

namespace MainContent.ViewModel.Setting
{
    public class SettingViewModel : ViewModelBase
    {
        #region 定时器
        /// <summary>
        /// The constructor creates and starts this timer, and each tick repeats the version check.
        /// </summary>
        private DispatcherTimer timer;
        #endregion

        #region 字段
        private String _versionNo;
        /// <summary>
        /// Holds the latest version info from the server, and UpdataCommand passes its downloadUrl
        /// to the message box.
        /// </summary>
        private VersionInfo _vInfo;
        private ICommand _clearCacheCommand;
        public ICommand _setPathCommand;
        private ICommand _updataCommand;
        #endregion

        #region 属性
        public string VersionNo
        {
            get { return _versionNo; }
            set
            {
                SetProperty(ref _versionNo, value);
            }
        }

        public VersionInfo Vinfo
        {
            get { return _vInfo; }
            set { SetProperty(ref _vInfo, value); }
        }

        public ICommand ClearCacheCommand
        {
            get
            {
                _clearCacheCommand = _clearCacheCommand ?? new DelegateCommand(() =>
                {
                    try
                    {
                        // Each subdirectory of CachePath is deleted with its contents, except the
                        // one named after NowPlayId, so the track now playing keeps its cache.
                        string[] dic = Directory.GetDirectories(CachePath);
                        foreach (var f in dic)
                        {
                            if (Path.GetFileName(f) == NowPlayId.ToString()) continue;
                            Directory.Delete(f, true);
                        }

                        ShowTipBox("清除成功！");
                    }
                    catch (Exception ex)
                    {
                        // Any error is only logged. Folders removed before the error stay removed,
                        // and no success tip is shown.
                        Utilities.LogHelper.LogHelper.Info(ex.StackTrace);
                    }
                });
                return _clearCacheCommand;
            }
        }

        public ICommand SetPathCommand {
            get {
                _setPathCommand = _setPathCommand ?? new DelegateCommand(() =>
                {
                    FolderBrowserDialog dialog = new FolderBrowserDialog();
                    dialog.Description = "选择下载路径";
                    // Cancelling the dialog leaves the saved path as it was, and the dialog is
                    // disposed on both paths.
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // A trailing backslash is appended so the stored path always ends with a
                        // separator, and the value is saved under the "DownloadPath" key.
                        GlobalData.DownloadPath = dialog.SelectedPath + @"\";
                        LocalHiresOperation.SaveConfig(GlobalData.DownloadPath, "DownloadPath");
                    }
                    dialog.Dispose();
                });
                return _setPathCommand;
            }
        }
        public ICommand UpdataCommand
        {
            get
            {
                _updataCommand = _updataCommand ?? new DelegateCommand(() =>
                {
                    // Relies on the flag set by GetNewVersion, so until a check has found a newer
                    // version the "already latest" box is shown.
                    if (GlobalData.NewVersionPointVisible == Visibility.Visible)
                    {
                        // Dispatcher.Invoke opens the modal box on the UI thread, centred over the
                        // main window.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            var msg = new UpdataMessageBox("已检测到有新版本，是否更新？", true, Vinfo.downloadUrl)
                            {
                                Owner = Application.Current.MainWindow,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner
                            };
                            msg.ShowDialog();
                        });
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            var msg = new UpdataMessageBox("当前已是最新版本！", false, "")
                            {
                                Owner = Application.Current.MainWindow,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner
                            };
                            msg.ShowDialog();
                        });
                    }
                });
                return _updataCommand;
            }
        }
        #endregion

        public SettingViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
            // The first check runs at once, and the timer repeats it every 24 hours while it runs.
            GetNewVersion();
            timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromHours(24)
            };
            timer.Tick += Timer_Tick;
            timer.Start();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            GetNewVersion();
        }


        private void GetNewVersion()
        {
            // VersionNo holds the entry assembly's version, which is compared with the server's
            // version below.
            VersionNo = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(); ;
            HttpFactory.GetVersion(new HiresVersionRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },

                content = new HiresVersionRequestContent()
                {
                    prodName = "Hi-Res"
                }
            }).ContinueWith(res =>
            {
                // Only a reply with result code "1" and version content is compared; a failed or
                // empty reply leaves the update flag as it was.
                if (res.Result?.result?.code == "1" && res.Result.content?.version != null)
                {
                    Vinfo = res.Result.content.version;
                    // System.Version compares each part as a number, so "1.2.10" counts as newer
                    // than "1.2.9", where a plain string comparison would order them the other
                    // way.
                    var vInfoV = new Version(Vinfo.versionName);
                    var myVeresion = new Version(VersionNo);
                    // This method only sets the flag to Visible, so an equal or older server
                    // version leaves it unchanged.
                    if (vInfoV > myVeresion)
                    {
                        GlobalData.NewVersionPointVisible = Visibility.Visible;
                    }
                }
            });
        }

        /// <summary>
        /// Nothing happens on navigation; the version check runs on construction and on each timer
        /// tick.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
        }


    }
}

/*
 * Backs the main window. It forwards two aggregator events into bindable visibility properties for
 * the shell mask and the loading page. It also loads the stored user record into shared session
 * data once at construction, and turns the close command into a CloseEvent.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using SharedStructure;
using CommonData = SharedStructure.CommonData;
using SharedStructure.PubSubEvent;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Utilities.LogHelper;

namespace SyneRix
{
    public class ShellViewModel : BindableBase
    {
        private IEventAggregator EventAggregator;
        /// <summary>
        /// Collapsed takes no layout space, while the mask starts Hidden, which keeps its space but
        /// draws nothing.
        /// </summary>
        private Visibility _loadingPageVisibility = Visibility.Collapsed;
        private Visibility _shellMaskVisibility = Visibility.Hidden;
        public ShellViewModel(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;

            // Publishers drive the mask by publishing a Visibility, and SetProperty raises
            // PropertyChanged only when the value changes.
            EventAggregator.GetEvent<ShellMaskVisibilityEvent>().Subscribe(p => {
                ShellMaskVisibility = p;
            });

            EventAggregator.GetEvent<ShowLoadingPageEvent>().Subscribe(p => {
                LoadingPageVisibility = p;
            });

            GetUserInfo();
        }
        /// <summary>
        /// The query runs only when both the database file and the UserInfo table exist. Only the
        /// first row is read, and an empty table leaves the session user unchanged.
        /// </summary>
        private void GetUserInfo()
        {
            try
            {
                if (File.Exists(CommonData.Sessions.DbPath))
                {
                    if (CommonData.Sessions.SqLiteHelper.TableExits("UserInfo"))
                    {
                        var dt = CommonData.Sessions.SqLiteHelper.ExecuteQuery("SELECT * FROM UserInfo");
                        if (dt.Rows.Count == 0)
                        {
                            return;
                        }
                        CommonData.Sessions.userInfo.id = (int)dt.Rows[0]["Id"];
                        CommonData.Sessions.userInfo.sonySelectId = dt.Rows[0]["SonySelectId"].ToString();
                        CommonData.Sessions.userInfo.userIcon = dt.Rows[0]["UserIcon"].ToString();
                        CommonData.Sessions.userInfo.userName = dt.Rows[0]["UserName"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed so construction still finishes; fields
                // assigned before the failing column keep their new values.
                LogHelper.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// 加载页面显示
        /// </summary>
        public Visibility LoadingPageVisibility
        {
            get { return _loadingPageVisibility; }
            set { SetProperty(ref _loadingPageVisibility, value); }
        }

        /// <summary>
        /// Shell蒙版控制
        /// </summary>
        public Visibility ShellMaskVisibility
        {
            get { return _shellMaskVisibility; }
            set { SetProperty(ref _shellMaskVisibility, value); }
        }

        private ICommand closedCommand;

        public ICommand ClosedCommand
        {
            get
            {
                if (closedCommand == null)
                {
                    // The command is built once on first read and then reused. Executing it
                    // publishes CloseEvent with no payload.
                    closedCommand = new DelegateCommand(() => {

                        EventAggregator.GetEvent<CloseEvent>().Publish();
                    });
                }
                return closedCommand;
            }
        }
    }
}

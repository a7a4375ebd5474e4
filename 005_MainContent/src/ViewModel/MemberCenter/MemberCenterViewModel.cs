/*
 * Backs a member-center page: it copies the logged-in user's name, grade, expiry date, icon and
 * auto-renewal flag from Sessions.userInfo into bindable properties on every navigation and
 * whenever RefreshMemberCenterEvent fires. It also offers commands for sending feedback, buying
 * membership, opening coupons and cancelling auto-renewal. The cancel flow has two steps:
 * RenewalCommand raises SyncInterruptNotificationRequest with this same object, so the popup binds
 * to TitleText, OKText, CancelText and the OK and Cancel commands. Prism supplies
 * FinishInteraction through IInteractionRequestAware, and both buttons call it to close the popup;
 * OK then sends the cancel request. The feedback and coupon commands first check sonySelectId and
 * call Login instead when it is empty.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using SharedStructure.ModelBase;
using SharedStructure.Controls;
using HttpService;
using SharedStructure.PubSubEvent;
using HttpService.Models.Request;
using HttpService.Models.Response;
using HttpService.Models;
using SharedStructure.Utilitys;
using SharedStructure.CommonData;
using System.Windows.Controls;

namespace MainContent.ViewModel.MemberCenter
{
    public class MemberCenterViewModel : ViewModelBase, IInteractionRequestAware, INotification
    {
        /// <summary>
        /// Raised with this view model as the notification, so the confirmation popup reads its
        /// texts and commands from this instance rather than from a separate notification object.
        /// </summary>
        public InteractionRequest<INotification> SyncInterruptNotificationRequest { get; set; }

        #region 字段
        private string _icon;
        private string _userName;
        private string _gradename;
        private string _endData;
        #endregion

        #region 属性
        /// <summary>取消续费弹框内容</summary>
        public string TitleText { get { return "是否确定取消自动续费？"; } }
        public string OKText { get { return "确定"; } }
        public string CancelText { get { return "取消"; } }

        /// <summary>会员头像</summary>
        public string Icon
        {
            get { return _icon; }
            set { SetProperty(ref _icon, value); }
        }

        /// <summary>会员名</summary>
        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        /// <summary>会员等级名</summary>
        public string GradeName
        {
            get { return _gradename; }
            set { SetProperty(ref _gradename, value); }
        }

        /// <summary>会员到期时间</summary>
        public string EndData
        {
            get { return _endData; }
            set { SetProperty(ref _endData, value); }
        }

        /// <summary>
        /// Mirrors Sessions.userInfo.isRenewal; Renewal clears both together after the server
        /// reports success.
        /// </summary>
        bool _isRenewal;
        /// <summary>
        /// 是否续费
        /// </summary>
        public bool IsRenewal
        {
            get { return _isRenewal; }
            set { SetProperty(ref _isRenewal, value); }
        }
        #endregion

        #region 命令
        ICommand _okCommand;
        /// <summary>
        /// 确定
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                if (this._okCommand == null)
                {
                    // FinishInteraction is assigned by the Prism popup, so this command relies on
                    // being invoked from that popup; the popup is closed before the request is
                    // sent.
                    this._okCommand = new DelegateCommand(() =>
                    {
                        FinishInteraction();
                        Renewal();
                    });
                }
                return this._okCommand;
            }
        }

        ICommand _cancelCommand;
        /// <summary>
        /// 取消
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (this._cancelCommand == null)
                {
                    this._cancelCommand = new DelegateCommand(() =>
                    {
                        FinishInteraction();
                    });
                }
                return this._cancelCommand;
            }
        }

        ICommand _feedBackCommand;
        public ICommand FeedBackCommand
        {
            get
            {
                if (this._feedBackCommand == null)
                {
                    // The parameter is the TextBox holding the feedback; with an empty text
                    // nothing is sent, and a false Upload result shows no message.
                    this._feedBackCommand = new DelegateCommand<TextBox>(txt=> {
                        if(string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
                        {
                            Login();
                            return;
                        }
                        if (string.IsNullOrEmpty(txt.Text))
                            return;
                        // The upload call is synchronous, so the command blocks until the server
                        // replies.
                        HttpUpload httpUpload = new HttpUpload();
                        httpUpload.SetFieldValue("sonySelectId", Sessions.userInfo.sonySelectId);
                        httpUpload.SetFieldValue("description", txt.Text);
                        httpUpload.SetFieldValue("appVersion", "1.0");
                        httpUpload.SetFieldValue("contact", "1.0");
                        httpUpload.SetFieldValue("manufacturer", "1.0");
                        httpUpload.SetFieldValue("model", "pc");
                        httpUpload.SetFieldValue("sdkVersion", "pc");
                        string res = "";
                        if (httpUpload.Upload(Constant.FeedBack,out res))
                        {
                            ShowTipBox("已提交！");
                        }
                    });
                }
                return this._feedBackCommand;
            }
        }

        /// <summary>
        /// 购买会员命令
        /// </summary>
        ICommand _buyMemberCommand;
        public ICommand BuyMemberCommand
        {
            get
            {
                if (this._buyMemberCommand == null)
                {
                    this._buyMemberCommand = new DelegateCommand(() =>
                    {
                        // ShowDialog blocks until the purchase window is closed, so the grade
                        // refresh below runs only after the user has finished with it.
                        var window = new WebBrowserControl(Constant.BuyMember);
                        window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        window.ShowDialog();
                        // 刷新会员信息
                        RefreshGradeEvent();
                    });
                }
                return this._buyMemberCommand;
            }
        }

        ICommand _couponCommand;
        /// <summary>
        /// 克扣券命令
        /// </summary>
        public ICommand CouponCommand
        {
            get
            {
                if (this._couponCommand == null)
                {
                    this._couponCommand = new DelegateCommand(()=> {
                        // An empty sonySelectId is treated as not logged in, so the user is sent
                        // to Login instead of the coupon page.
                        if(string.IsNullOrEmpty(Sessions.userInfo.sonySelectId))
                        {
                            Login();
                            return;
                        }
                        RegionManager.RequestNavigate("MainContentRegion", "CouponView");
                    });
                }
                return this._couponCommand;
            }
        }

        ICommand _renewalCommand;
        public ICommand RenewalCommand
        {
            get
            {
                if (this._renewalCommand == null)
                {
                    this._renewalCommand = new DelegateCommand(()=> {
                        // Title and Content are the INotification members and are blanked before
                        // each raise; the popup's own text comes from TitleText.
                        Title = "";
                        Content = "";
                        SyncInterruptNotificationRequest.Raise(this);
                    });
                }
                return this._renewalCommand;
            }
        }
        #endregion
        /// <summary>
        /// Sends a request carrying only the user id in the header and handles the reply in a
        /// continuation. Code "1" means success: both the property and the session flag are
        /// cleared, so a later RefreshMemberInfo does not bring the old value back. Any other code
        /// shows the server's msg text.
        /// </summary>
        void Renewal()
        {
            HttpFactory.Renewal(new CommonRequest { header = new Header { sonySelectId = Sessions.userInfo.sonySelectId } }).ContinueWith(res =>
            {
                if (res.Result.result.code == "1")
                {
                    IsRenewal = false;
                    Sessions.userInfo.isRenewal = false;
                    ShowOKDialog("取消自动续费成功！");
                }
                else
                    ShowOKDialog(res.Result.result.msg);
            });
        }

        public MemberCenterViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
            SyncInterruptNotificationRequest = new InteractionRequest<INotification>();
            // Lets other parts of the program push fresh session data into this page without
            // navigating to it again.
            eventAggregator.GetEvent<RefreshMemberCenterEvent>().Subscribe(RefreshMemberInfo);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The page reloads from the session on every visit, so changes made elsewhere show up
            // here.
            RefreshMemberInfo();
        }

        //刷新会员中心会员信息
        private void RefreshMemberInfo()
        {
            // Each call also records a page view, so both navigation and every refresh event count
            // as a visit.
            UserName = Sessions.userInfo.userName;
            GradeName = Sessions.userInfo.gradeName;
            EndData = Sessions.userInfo.endData;
            Icon = Sessions.userInfo.userIcon;
            IsRenewal = Sessions.userInfo.isRenewal;
            PutPageViewRecord("会员中心");
        }

        /// <summary>
        /// Notification and FinishInteraction come from IInteractionRequestAware and are set by
        /// Prism when the popup opens.
        /// </summary>
        public INotification Notification { get; set; }
        public Action FinishInteraction { get; set; }
        public string Title { get;set;}
        public object Content { get; set; }
    }
}

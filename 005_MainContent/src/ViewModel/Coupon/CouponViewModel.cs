/*
 * Loads and refreshes the logged-in user's discount coupons and experience coupons, and lets the
 * user redeem a coupon code or activate an experience coupon. Each server call goes through
 * HttpFactory with a header carrying the user id from Sessions.userInfo. Its reply is handled in a
 * ContinueWith continuation once the request task completes. Navigation starts both list loads on
 * a background task. After a redeem or an activation, both lists are fetched again whatever the
 * outcome, and each reply replaces the bound collection through its property so SetProperty raises
 * a change notification.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.CommonData;
using SharedStructure.ModelBase;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;

namespace MainContent.ViewModel.Coupon
{
    /// <summary>
    /// The two collections are only replaced whole by GetCoupon and GetExperienceCoupons; this
    /// class never edits them item by item.
    /// </summary>
    public class CouponViewModel : ViewModelBase
    {
        #region fileds
        private ObservableCollection<UserAvailableDiscountCouponsItem> _couPons;
        private ObservableCollection<UserAvailableExperienceCouponsItem> _experienceCoupons;
        private ICommand _exchangeCommand;
        private ICommand _activeCommand;

        #endregion fileds

        #region properties
        public ObservableCollection<UserAvailableDiscountCouponsItem> CouPons
        {
            get { return _couPons; }
            set { SetProperty(ref _couPons, value); }
        }

        public ObservableCollection<UserAvailableExperienceCouponsItem> ExperienceCoupons
        {
            get { return _experienceCoupons; }
            set { SetProperty(ref _experienceCoupons, value); }
        }

        public ICommand ExchangeCommand
        {
            get
            {
                // The command is created on first read and cached in the field, so every binding
                // gets the same command instance.
                if (_exchangeCommand == null)
                {
                    _exchangeCommand = new DelegateCommand<string>((code) =>
                    {
                        // The string parameter is sent as couponCode; a null or empty code returns
                        // before any request is made.
                        if (string.IsNullOrEmpty(code))
                        {
                            return;
                        }

                        HttpFactory.ExchangeCoupon(new ExchangeCouponRequest()
                        {
                            header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId },
                            content = new ExchangeCouponRequestContent()
                            {
                                couponCode = code
                            }
                        }).ContinueWith(res =>
                        {
                            // A null reply shows the fixed failure tip, while a reply with
                            // isSuccessful false shows the server's own error text instead.
                            if (res.Result != null)
                            {
                                if (res.Result.content.isSuccessful)
                                {
                                    ShowTipBox("兑换成功！");
                                }
                                else
                                {
                                    ShowTipBox(res.Result.content.error);
                                }
                            }
                            else
                            {
                                ShowTipBox("兑换失败！");
                            }
                            // Both lists reload on every outcome, failure included, so either list
                            // picks up whatever the redemption changed on the server.
                            GetExperienceCoupons();
                            GetCoupon();
                        });
                    });
                }
                return _exchangeCommand;
            }
        }

        public ICommand ActiveCommand
        {
            get
            {
                if (_activeCommand == null)
                {
                    _activeCommand = new DelegateCommand<object>((data) =>
                    {
                        // The parameter must be a Button whose DataContext is an experience coupon
                        // row, and that row's couponId is what gets activated; any other parameter
                        // does nothing.
                        if (data is Button btn)
                        {
                            var experience = btn.DataContext as UserAvailableExperienceCouponsItem;
                            HttpFactory.ActivateExperienceCoupon(new ActivateExperienceCouponRequest()
                            {
                                header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId },
                                content = new ActivateExperienceCouponRequestContent()
                                {
                                    couponId = experience.couponId
                                }
                            }).ContinueWith(res =>
                            {
                                if (res.Result != null)
                                {
                                    if (res.Result.content.isSuccessful)
                                    {
                                        ShowTipBox("激活成功！");
                                    }
                                    else
                                    {
                                        ShowTipBox(res.Result.content.error);
                                    }
                                }
                                else
                                {
                                    ShowTipBox("激活失败！");
                                }
                                // Besides reloading both lists, activation also calls LogInEvent,
                                // which the redeem path does not.
                                GetExperienceCoupons();
                                GetCoupon();
                                LogInEvent();
                            });
                        }
                    });
                }
                return _activeCommand;
            }
        }
        #endregion properties

        #region constructor
        public CouponViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        { }
        #endregion constructor

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Records a page view under the page's name, then loads both lists off the UI thread;
            // the two requests run independently, so either list may arrive first.
            PutPageViewRecord("优惠券");
            Task.Run(() =>
            {
                //获取优惠券
                GetCoupon();
                //获取可用体验券
                GetExperienceCoupons();
            });

        }

        /// <summary>
        /// Requests discount coupons with grade 0 and, when a reply arrives, replaces CouPons with
        /// its items; a null reply leaves the current list as it was.
        /// </summary>
        private void GetCoupon()
        {
            HttpFactory.GetUserAvailableDiscountCoupons(new GetUserAvailableDiscountCouponsRequest()
            {
                header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId },
                content = new GetUserAvailableDiscountCouponsRequestContent()
                {
                    grade = 0
                }
            }).ContinueWith(res =>
            {
                if (res.Result != null)
                {
                    CouPons = res.Result.content.items;
                }
            });
        }

        /// <summary>
        /// Follows the same pattern for experience coupons, using a request that carries only the
        /// header; a null reply keeps the old list.
        /// </summary>
        private void GetExperienceCoupons()
        {
            HttpFactory.GetUserAvailableExperienceCoupons(new CommonRequest()
            {
                header = new Header() { sonySelectId = Sessions.userInfo.sonySelectId }
            }).ContinueWith(res =>
            {
                if (res.Result != null)
                {
                    ExperienceCoupons = res.Result.content.items;
                }
            });
        }
    }
}

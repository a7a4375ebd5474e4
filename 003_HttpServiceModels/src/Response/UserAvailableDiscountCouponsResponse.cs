/*
 * Discount coupon list response: UserAvailableDiscountCoupons wraps a result and content whose
 * ObservableCollection holds the coupon items. Each item carries a grade and grade name, title,
 * description, coupon id, a double discount rate with a separate display text, and its dates.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class UserAvailableDiscountCoupons
    {
        public UserAvailableDiscountCouponsContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class UserAvailableDiscountCouponsContent
    {
        public ObservableCollection<UserAvailableDiscountCouponsItem> items { get; set; }
    }

    public class UserAvailableDiscountCouponsItem
    {
        public string gradeName { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        /// <summary>
        /// The end and creation dates stay strings, so this model does no date parsing.
        /// </summary>
        public string useEndDate { get; set; }
        public int grade { get; set; }
        public string discountRateText { get; set; }
        public double discountRate { get; set; }
        public int couponId { get; set; }
        public string createdDate { get; set; }
    }
}

/*
 * Coupon exchange request; its content carries the coupon code as a string rather than a numeric
 * coupon id.
 */
namespace HttpService.Models.Request
{
    public class ExchangeCouponRequest
    {
        public Header header { get; set; }
        public ExchangeCouponRequestContent content { get; set; }
    }

    public class ExchangeCouponRequestContent
    {
        public string couponCode { get; set; }
    }
}

/*
 * A coupon exchange reply: a result status, plus content giving success, the coupon id and any
 * error text.
 */
namespace HttpService.Models.Response
{
    public class ExchangeCouponResponse
    {
        public ExchangeCouponResponseContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class ExchangeCouponResponseContent
    {
        public bool isSuccessful { get; set; }
        public int couponId { get; set; }
        public string error { get; set; }
    }
}

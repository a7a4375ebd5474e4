namespace HttpService.Models.Response
{
    /// <summary>
    /// The signed-in user's membership: grade 100 is a member, 200 a PLUS member.
    /// </summary>
    public class BasicInfoResponse
    {
        public ResponseResult result { get; set; }
        public BasicInfoContent content { get; set; }
    }

    public class BasicInfoContent
    {
        public int grade { get; set; }
        public string gradeName { get; set; }
        public string isOverdue { get; set; }
        public bool isRenewal { get; set; }
        public string endDataString { get; set; }
    }

    /// <summary>
    /// Reply for activating an experience coupon; the same outcome as a coupon exchange.
    /// </summary>
    public class ActivateExperienceCouponResponse
    {
        public ResponseResult result { get; set; }
        public ExchangeCouponResponseContent content { get; set; }
    }
}

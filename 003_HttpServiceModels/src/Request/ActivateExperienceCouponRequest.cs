/*
 * Request for activating an experience coupon: the shared header plus content naming the coupon by
 * its integer id.
 */
namespace HttpService.Models.Request
{
    public class ActivateExperienceCouponRequest
    {
        public Header header { get; set; }
        public ActivateExperienceCouponRequestContent content { get; set; }
    }
    public class ActivateExperienceCouponRequestContent
    {
        public int couponId { get; set; }
    }
}

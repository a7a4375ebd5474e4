/*
 * Request for the available discount coupons, filtered by an integer grade in the content.
 */
namespace HttpService.Models.Request
{
    public class GetUserAvailableDiscountCouponsRequest
    {
        public Header header { get; set; }
        public GetUserAvailableDiscountCouponsRequestContent content { get; set; }
    }

    public class GetUserAvailableDiscountCouponsRequestContent
    {
        public int grade { get; set; }
    }
}

/*
 * Single track detail request; its content passes musicId as a string.
 */
namespace HttpService.Models.Request
{
    public class SingleDetailRequest
    {
        public Header header { get; set; }
        public SingleDetailRequestContent content { get; set; }
    }

    public class SingleDetailRequestContent
    {
        public string musicId { get; set; }
    }
}

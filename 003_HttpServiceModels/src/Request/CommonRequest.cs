/*
 * Request with only a header, for calls that send no content section.
 */
namespace HttpService.Models.Request
{
    public class CommonRequest
    {
        public Header header { get; set; }
    }
}

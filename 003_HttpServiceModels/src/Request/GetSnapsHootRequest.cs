/*
 * GetSnapsHoot request whose content holds a single type string.
 */
namespace HttpService.Models.Request
{
    public class GetSnapsHootRequest
    {
        public Header header { get; set; }
        public GetSnapsHootRequestContent content { get; set; }
    }

    public class GetSnapsHootRequestContent
    {
        public string type { get; set; }
    }
}

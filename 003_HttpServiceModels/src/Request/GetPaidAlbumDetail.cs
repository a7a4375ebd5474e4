/*
 * Paid album detail request that uses DownloadHeader instead of Header; every content field,
 * including album id, order id and type, is a string.
 */
namespace HttpService.Models.Request
{
    public class GetPaidAlbumDetailRequest
    {
        public DownloadHeader header { get; set; }
        public GetPaidAlbumDetailRequestContent content { get; set; }
    }

    public class GetPaidAlbumDetailRequestContent
    {
        public string albumId { get; set; }
        public string orderId { get; set; }
        public string type { get; set; }
        public string sonySelectId { get; set; }

    }
}

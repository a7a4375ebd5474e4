/*
 * Paged album query by category: the content pairs pId and subId with a sort key, a grade, format
 * and bitrate strings, a page number and size, and a brand id.
 */
namespace HttpService.Models.Request
{
    public class GetAlbumByCategoryRequest
    {
        public Header header { get; set; }
        public GetAlbumByCategoryRequestContent content { get; set; }
    }

    public class GetAlbumByCategoryRequestContent
    {
        public string orderby { get; set; }
        public int pageNo { get; set; }
        public int pageSize { get; set; }
        public int pId { get; set; }
        public int subId { get; set; }
        public int grade { get; set; }
        public string format { get; set; }
        public string bitrate { get; set; }

        public int brandId { get; set; }
    }
}

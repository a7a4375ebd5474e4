/*
 * Paged request for the music in one category, giving the category id, page number and page size.
 */
namespace HttpService.Models.Request
{
    public class GetMusicByCategoryRequest
    {
        public Header header { get; set; }
        public GetMusicByCategoryRequestContent content { get; set; }
    }

    public class GetMusicByCategoryRequestContent
    {
        public int categoryId { get; set; }
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}

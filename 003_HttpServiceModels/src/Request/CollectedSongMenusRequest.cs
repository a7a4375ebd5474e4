/*
 * Paged request for collected song menus; the content holds only the page number and page size.
 */
namespace HttpService.Models.Request
{
    public class CollectedSongMenusRequest
    {
        public Header header { get; set; }
        public CollectedSongMenusRequestContent content { get; set; }
    }

    public class CollectedSongMenusRequestContent
    {
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}

/*
 * Paged request for collected albums, filtered by category id and grade, with a page number and
 * page size in the content.
 */
namespace HttpService.Models.Request
{
    public class CollectedAlbumsRequest
    {
        public Header header { get; set; }
        public CollectedAlbumsRequestContent content { get; set; }
    }

    public class CollectedAlbumsRequestContent
    {
        public int categoryId { get; set; }
        public int grade { get; set; }
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}

/*
 * Paged request for collected single songs; its content has the same four fields as the collected
 * albums request: category id, grade, page number and page size.
 */
namespace HttpService.Models.Request
{
    public class CollectedSingleSongsRequest
    {
        public Header header { get; set; }
        public CollectedSingleSongsRequestContent content { get; set; }
    }

    public class CollectedSingleSongsRequestContent
    {
        public int categoryId { get; set; }
        public int grade { get; set; }
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}

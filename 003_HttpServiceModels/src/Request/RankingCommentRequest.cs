/*
 * Paged request for ranking comments, targeted by a category id plus a type string, with a page
 * number and page size.
 */
namespace HttpService.Models.Request
{
    public class RankingCommentRequest
    {
        public Header header { get; set; }
        public RankingCommentRequestContent content { get; set; }
    }

    public class RankingCommentRequestContent
    {
        public int categoryId { get; set; }
        public string type { get; set; }
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}

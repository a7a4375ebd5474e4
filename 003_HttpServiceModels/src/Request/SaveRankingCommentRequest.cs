/*
 * Saves a ranking comment; like the ranking comment query it targets a category id plus a type,
 * then adds title and content strings.
 */
namespace HttpService.Models.Request
{
    public class SaveRankingCommentRequest
    {
        public Header header { get; set; }
        public SaveRankingCommentRequestContent content { get; set; }
    }

    public class SaveRankingCommentRequestContent
    {
        public int categoryId { get; set; }
        public string type { get; set; }
        public string title { get; set; }
        public string content { get; set; }
    }
}

/*
 * Paged request for the comments on a music list, keyed by musiclistId with a page number and page
 * size.
 */
namespace HttpService.Models.Request
{
    public class GetMusicListCommentRequest
    {
        public Header header { get; set; }
        public GetMusicListCommentRequestContent content { get; set; }
    }

    public class GetMusicListCommentRequestContent
    {
        public int musiclistId { get; set; }
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}

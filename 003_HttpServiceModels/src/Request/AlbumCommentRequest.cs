/*
 * Paged request for an album's comments: the header plus content carrying the album id, page
 * number and page size.
 */
namespace HttpService.Models.Request
{
    public class AlbumCommentRequest
    {
        public Header header { get; set; }
        public AlbumCommentRequestContent content { get; set; }
    }

    public class AlbumCommentRequestContent
    {
        public int albumId { get; set; }
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}

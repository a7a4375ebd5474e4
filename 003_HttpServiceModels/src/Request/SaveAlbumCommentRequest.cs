/*
 * Request that saves an album comment; its content gives the album id, a title and the comment
 * text in its own content property.
 */
namespace HttpService.Models.Request
{
    public class SaveAlbumCommentRequest
    {
        public Header header { get; set; }
        public SaveAlbumCommentRequestContent content { get; set; }
    }

    public class SaveAlbumCommentRequestContent
    {
        public int albumId { get; set; }
        public string title { get; set; }
        public string content { get; set; }
    }
}

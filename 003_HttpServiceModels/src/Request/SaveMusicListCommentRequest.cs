/*
 * Request that saves a music list comment; its content gives the musiclistId, a title and the
 * comment text in a content property.
 */
namespace HttpService.Models.Request
{
    public class SaveMusicListCommentRequest
    {
        public Header header { get; set; }
        public SaveMusicListCommentRequestContent content { get; set; }
    }

    public class SaveMusicListCommentRequestContent
    {
        public int musiclistId { get; set; }
        public string title { get; set; }
        public string content { get; set; }
    }
}

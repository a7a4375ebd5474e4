/*
 * A reply made of a shared result status and a content object that carries one string.
 */
namespace HttpService.Models.Response
{
    public class CommonResponse
    {
        public CommentResponseContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class CommentResponseContent
    {
        public string content { get; set; }
    }
}

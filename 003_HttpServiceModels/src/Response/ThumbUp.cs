/*
 * A comment thumb-up reply; content has no members, so only result carries data.
 */
namespace HttpService.Models.Response
{
    public class CommentThumbUp
    {
        public CommentThumbUpContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class CommentThumbUpContent
    {
    }
}

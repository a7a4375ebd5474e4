/*
 * Reply to saving an album comment, returning the result and the comment id.
 */
namespace HttpService.Models.Response
{
    public class SaveAlbumComment
    {
        public SaveAlbumCommentContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class SaveAlbumCommentContent
    {
        public int commentId { get; set; }
    }
}

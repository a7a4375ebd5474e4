/*
 * Request to follow or unfollow an album, with content holding the album id and an integer
 * isFollow value.
 */
namespace HttpService.Models.Request
{
    public class AlbumFollowRequest
    {
        public Header header { get; set; }
        public AlbumFollowRequestContent content { get; set; }
    }

    public class AlbumFollowRequestContent
    {
        public int albumId { get; set; }
        public int isFollow { get; set; }
    }
}

/*
 * Request to follow or unfollow a music list, keyed by musiclistId with an integer isFollow value.
 */
namespace HttpService.Models.Request
{
    public class MusicListFollowRequest
    {
        public Header header { get; set; }
        public MusicListFollowRequestContent content { get; set; }
    }

    public class MusicListFollowRequestContent
    {
        public int musiclistId { get; set; }
        public int isFollow { get; set; }
    }
}

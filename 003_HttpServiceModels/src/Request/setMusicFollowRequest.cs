/*
 * Request to follow or unfollow a music track: the music id plus an integer isFollow value.
 */
namespace HttpService.Models.Request
{
    public class MusicFollowRequest
    {
        public Header header { get; set; }
        public MusicFollowRequestContent content { get; set; }
    }

    public class MusicFollowRequestContent
    {
        public int musicId { get; set; }
        public int isFollow { get; set; }
    }
}

/*
 * Request for the details of one user playlist, keyed by its int playlistId.
 */
namespace HttpService.Models.Request
{
    public class UserPlaylistDetailRequest
    {
        public Header header { get; set; }
        public UserPlaylistDetailRequestContent content { get; set; }
    }

    public class UserPlaylistDetailRequestContent
    {
        public int playlistId { get; set; }
    }
}

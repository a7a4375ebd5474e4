/*
 * Request to delete one track from a user playlist, identified by its music id together with the
 * playlist id.
 */
namespace HttpService.Models.Request
{
    public class DeleteUserTrackRequest
    {
        public Header header { get; set; }
        public DeleteUserTrackRequestRequestContent content { get; set; }
    }
    public class DeleteUserTrackRequestRequestContent
    {
        public int musicId { get; set; }
        public int playlistId { get; set; }
    }
}

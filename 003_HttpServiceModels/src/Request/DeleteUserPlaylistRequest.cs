/*
 * Request to delete user playlists in one call, passing the target playlist ids as an int array.
 */
namespace HttpService.Models.Request
{
    public class DeleteUserPlaylistRequest
    {
        public Header header { get; set; }
        public DeleteUserPlaylistRequestContent content { get; set; }
    }

    public class DeleteUserPlaylistRequestContent
    {
        public int[] playlistIdList { get; set; }
    }
}

/*
 * Creates or edits a user playlist: the content carries playlistId, the playlist name, and the
 * member music ids passed together as one musicIds string.
 */
namespace HttpService.Models.Request
{
    public class SaveUserPlaylistRequest
    {
        public Header header { get; set; }
        public SaveUserPlaylistRequestContent content { get; set; }
    }

    public class SaveUserPlaylistRequestContent
    {
        /// <summary>
        /// 修改歌单ID 为0是新建歌单
        /// </summary>
        public int playlistId { get; set; }
        public string name { get; set; }
        public string musicIds { get; set; }
    }
}

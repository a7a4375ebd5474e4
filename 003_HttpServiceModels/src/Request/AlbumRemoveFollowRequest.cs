/*
 * Request to remove follows from several albums in one call, passing their ids as an int array.
 */
namespace HttpService.Models.Request
{
    public class AlbumRemoveFollowRequest
    {
        public Header header { get; set; }
        public AlbumRemoveFollowRequestContent content { get; set; }
    }

    public class AlbumRemoveFollowRequestContent
    {
        public int[] albumIdList { get; set; }
    }
}

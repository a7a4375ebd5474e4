/*
 * Bulk request that removes follows from music tracks, passing their music ids as an int array.
 */
namespace HttpService.Models.Request
{
    public class MusicRemoveFollowRequest
    {
        public Header header { get; set; }
        public MusicRemoveFollowRequestContent content { get; set; }
    }

    public class MusicRemoveFollowRequestContent
    {
        public int[] musicIdList { get; set; }
    }
}

/*
 * Bulk request that removes follows from music lists given as an int array of musiclistId values.
 */
namespace HttpService.Models.Request
{
    public class MusicListRemoveFollowRequest
    {
        public Header header { get; set; }
        public MusicListRemoveFollowRequestContent content { get; set; }
    }

    public class MusicListRemoveFollowRequestContent
    {
        public int[] musiclistIdList { get; set; }
    }
}

/*
 * Segment request whose content selects by an int indexId, the same field that the single detail
 * play models expose.
 */
namespace HttpService.Models.Request
{
    public class SegmentRequest
    {
        public Header header { get; set; }
        public SegmentRequestContent content { get; set; }
    }

    public class SegmentRequestContent
    {
        public int indexId { get; set; }
    }
}

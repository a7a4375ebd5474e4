/*
 * Page view record upload: a PutRecordDataHeader plus content holding only a name string.
 */
namespace HttpService.Models.Request
{
    public class PutPageViewRecordRequest
    {
        public PutRecordDataHeader header { get; set; }
        public PutPageViewRecordRequestContent content { get; set; }
    }

    public class PutPageViewRecordRequestContent {
        public string name { get; set; }
    }
}

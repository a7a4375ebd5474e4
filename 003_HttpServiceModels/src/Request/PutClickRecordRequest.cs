/*
 * Click record upload using PutRecordDataHeader; its content carries a position string, the int
 * no, a banner id and a name.
 */
namespace HttpService.Models.Request
{
    public class PutClickRecordRequest
    {
        public PutRecordDataHeader header { get; set; }
        public PutClickRecordRequestContent content { get; set; }
    }

    public class PutClickRecordRequestContent
    {
        public string position { get; set; }
        public int no { get; set; }
        public int bannerId { get; set; }
        public string name { get; set; }
    }
}

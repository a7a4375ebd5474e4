/*
 * Paged request for paid goods with a DownloadHeader; here page number and page size are strings,
 * not ints as in the other paged requests.
 */
namespace HttpService.Models.Request
{
    public class GetPaidGoodsRequest
    {
        public DownloadHeader header { get; set; }
        public GetPaidGoodsRequestContent content { get; set; }
    }

    public class GetPaidGoodsRequestContent
    {
        public string sonySelectId { get; set; }
        public string pageNo { get; set; }
        public string pageSize { get; set; }
    }
}

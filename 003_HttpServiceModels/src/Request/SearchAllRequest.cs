/*
 * Search request: the content pairs the keyword and type with paging, grade, format and bitRate
 * filters, a typeId held as a string rather than an int, and a brand id.
 */
namespace HttpService.Models.Request
{
    public class SearchAllRequest
    {
        public Header header { get; set; }
        public SearchAllRequestContent content { get; set; }
    }

    public class SearchAllRequestContent
    {
        public string keyword { get; set; }
        public int pageSize { get; set; }
        public int pageNo { get; set; }
        public string type { get; set; }
        public int grade { get; set; }
        public string format { get; set; }
        public string  bitRate { get; set; }
        public string typeId { get; set; }

        public int brandId { get; set; }
    }
}

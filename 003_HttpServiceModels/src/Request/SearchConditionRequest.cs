/*
 * Search condition request that takes only a page number and page size in its content.
 */
namespace HttpService.Models.Request
{
    public class SearchConditionRequest
    {
        public Header header { get; set; }
        public SearchConditionRequestContent content { get; set; }
    }

    public class SearchConditionRequestContent {
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}

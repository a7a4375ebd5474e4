/*
 * Search suggestion request; its content carries the keyword and an int size.
 */
namespace HttpService.Models.Request
{
    public class SearchSuggestRequest
    {
        public Header header { get; set; }
        public SearchSuggestRequestContent content { get; set; }
    }
    public class SearchSuggestRequestContent
    {
        public string keyword { get; set; }
        public int size { get; set; }
    }
}

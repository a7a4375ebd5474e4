/*
 * Paged hot music request: the content combines a type string with a category id, a grade, a page
 * number and a page size.
 */
namespace HttpService.Models.Request
{
    public class HotMusicRequest
    {
        public Header header { get; set; }
        public HotMusicRequestContent content { get; set; }
    }

    public class HotMusicRequestContent
    {
        public string type { get; set; }
        public int categoryId { get; set; }
        public int grade { get; set; }
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}

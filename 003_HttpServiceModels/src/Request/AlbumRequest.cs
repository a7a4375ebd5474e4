/*
 * Paged album listing request; its content carries a sort key string, a category id, a grade, a
 * page number and a page size.
 */
namespace HttpService.Models.Request
{
    public class AlbumRequest
    {
        public Header header { get; set; }
        public AlbumRequestContent content { get; set; }
    }

    public class AlbumRequestContent
    {
        public string orderby { get; set; }
        public int categoryId { get; set; }
        public int grade { get; set; }
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}

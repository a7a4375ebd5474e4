/*
 * Music list detail request; its content type carries a category id and a grade alongside the
 * musiclistId being requested.
 */
namespace HttpService.Models.Request
{
    public class GetMusicListDetailRequest
    {
        public Header header { get; set; }
        public GetMusicListDetailRequestAlbumRequestContent content { get; set; }

    }

    public class GetMusicListDetailRequestAlbumRequestContent
    {
        public int categoryId { get; set; }
        public int grade { get; set; }
        public int musiclistId { get; set; }
    }
}

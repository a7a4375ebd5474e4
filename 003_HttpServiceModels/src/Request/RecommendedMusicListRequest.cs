/*
 * Recommended music list request whose content type declares no fields, so the header is its only
 * data.
 */
namespace HttpService.Models.Request
{
    public class RecommendedMusicListRequest
    {
        public Header header { get; set; }
        public RecommendedMusicListRequestContent content { get; set; }
    }

    public class RecommendedMusicListRequestContent
    {
    }
}

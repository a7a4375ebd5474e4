using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    /// <summary>
    /// Page of recommended albums ("more" on the home page).
    /// </summary>
    public class AlbumRecommended
    {
        public ResponseResult result { get; set; }
        public AlbumRecommendedContent content { get; set; }
    }

    /// <summary>
    /// Page of newly released albums; same shape as AlbumRecommended.
    /// </summary>
    public class AlbumNewReleased : AlbumRecommended
    {
    }

    public class AlbumRecommendedContent
    {
        public ObservableCollection<AlbumRecommendedItemsItem> items { get; set; }
    }

    /// <summary>
    /// One album tile; the same fields as the home page's album items.
    /// </summary>
    public class AlbumRecommendedItemsItem : LatestItemsItem
    {
    }
}

/*
 * An album brand lookup reply whose content lists brands as search condition items in an
 * observable collection.
 */
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class GetAlbumBrand
    {
        public ResponseResult result { get; set; }
        public GetAlbumBrandContent content { get; set; }
    }

    public class GetAlbumBrandContent
    {
        public ObservableCollection<SearchConditionItem> brand { get; set; }
    }
}

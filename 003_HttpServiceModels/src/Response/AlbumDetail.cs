using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    /// <summary>
    /// Album detail. When contentEncryption is true, content carries only encrypcontent, which
    /// decrypts to the JSON of an AlbumDetailContent.
    /// </summary>
    public class AlbumDetail
    {
        public ResponseResult result { get; set; }
        public bool contentEncryption { get; set; }
        public AlbumDetailContent content { get; set; }
    }

    public class AlbumDetailContent
    {
        public string encrypcontent { get; set; }
        public int albumId { get; set; }
        /// <summary>
        /// The album page's header: the names as in SingleDetailContent.
        /// </summary>
        public string albumName { get; set; }
        public string singer { get; set; }
        public string icon { get; set; }
        public string description { get; set; }
        public string releaseTime { get; set; }
        public string bitrate { get; set; }
        public int isFollow { get; set; }
        public int hasComment { get; set; }
        public ObservableCollection<SingleDetailListCaItem> listCa { get; set; }
        public ObservableCollection<AlbumDetailPlayModels> models { get; set; }
        public ObservableCollection<CdListItem> cdList { get; set; }
    }

    /// <summary>
    /// One quality choice of the album; a purchase choice has "购买" in its text.
    /// </summary>
    public class AlbumDetailPlayModels
    {
        public int albumId { get; set; }
        public string combboxItem { get; set; }
    }

    /// <summary>
    /// One track of an album CD. isfollow ("true"/"false") raises change notification, so the heart
    /// follows a follow or unfollow.
    /// </summary>
    public class MusiclistItem : Prism.Mvvm.BindableBase
    {
        private string _isfollow;
        public int musicId { get; set; }
        public string musicName { get; set; }
        public string artist { get; set; }
        public string isfollow { get { return _isfollow; } set { SetProperty(ref _isfollow, value); } }
    }
}

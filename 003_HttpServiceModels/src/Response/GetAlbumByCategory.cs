/*
 * A category album listing reply. It holds a result status, a content object with an observable
 * list of album entries and a raw encrypcontent string, and a top-level contentEncryption flag.
 * Every member is a plain auto-property, so the types only carry deserialized values and hold no
 * logic.
 */
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class GetAlbumByCategory
    {
        public ResponseResult result { get; set; }
        public GetAlbumByCategoryContent content { get; set; }
        /// <summary>
        /// Only stored here; nothing in these classes reads this flag or acts on its value.
        /// </summary>
        public bool contentEncryption { get; set; }
    }

    /// <summary>
    /// Only id, musicNum, discount, newTracksCount and commentCount are int. Every other field,
    /// including flags such as deleted, hasDiscount, isHot and isHiRes and counts such as
    /// orderCount, is a string, so callers must compare or parse text rather than use numbers or
    /// booleans.
    /// </summary>
    public class GetAlbumByCategoryContentListItem
    {
        public int id { get; set; }
        public string name { get; set; }
        public string smallIcon { get; set; }
        public string largeIcon { get; set; }
        public string description { get; set; }
        public string pdf { get; set; }
        public int musicNum { get; set; }
        public string deleted { get; set; }
        public string format { get; set; }
        public string bitrate { get; set; }
        /// <summary>
        /// The member name aritst is the key used for this value and stays as spelled.
        /// </summary>
        public string aritst { get; set; }
        public string orders { get; set; }
        public int discount { get; set; }
        public string corporationId { get; set; }
        public string artistId { get; set; }
        public string orderCount { get; set; }
        public string hasDiscount { get; set; }
        public string fullAlbum { get; set; }
        public int newTracksCount { get; set; }
        public string canBeDownLoad { get; set; }
        public string couponId { get; set; }
        public string couponCode { get; set; }
        public string partial { get; set; }
        /// <summary>
        /// tracks, pdfs, videos, images, albumCategories and labels are single strings here, not
        /// collections, so any structure inside them stays as raw text.
        /// </summary>
        public string tracks { get; set; }
        public string pdfs { get; set; }
        public string videos { get; set; }
        public string images { get; set; }
        public string albumCategories { get; set; }
        public string corp { get; set; }
        public string applePriceLevelId { get; set; }
        public string applePriceLevel { get; set; }
        public string hiresFlag { get; set; }
        public string labels { get; set; }
        public int commentCount { get; set; }
        public string artistorigin { get; set; }
        public string composer { get; set; }
        public string composerOrigin { get; set; }
        public string player { get; set; }
        public string playerOrigin { get; set; }
        public string conductor { get; set; }
        public string conductorOrigin { get; set; }
        public string singer { get; set; }
        public string singerOrigin { get; set; }
        public string brand { get; set; }
        public string promotion { get; set; }
        public string releasesequence { get; set; }
        public string combinedAlbum { get; set; }
        public string segmented { get; set; }
        public string isHiRes { get; set; }
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string releaseTime { get; set; }
        public string price { get; set; }
        public string discountPrice { get; set; }
        public string isPlus { get; set; }
        public string isHot { get; set; }
    }

    public class GetAlbumByCategoryContent
    {
        /// <summary>
        /// ObservableCollection lets a bound view follow additions and removals in this list.
        /// </summary>
        public ObservableCollection<GetAlbumByCategoryContentListItem> list { get; set; }
        /// <summary>
        /// Kept as raw text beside list; nothing in this class fills one from the other or decodes
        /// it.
        /// </summary>
        public string encrypcontent { get; set; }
    }
}

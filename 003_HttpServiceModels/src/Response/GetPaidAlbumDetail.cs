/*
 * A paid album detail reply: result, then content.album with album metadata and a list of tracks.
 * The album exposes a combined format-and-bitrate label. Each track derives from Prism's
 * BindableBase, so download progress and state notify bound views. Each track also rewrites its
 * name so that characters illegal in file names or paths become spaces.
 */
using System.Collections.Generic;
using System.IO;
using Prism.Mvvm;

namespace HttpService.Models.Response
{
    public class GetPaidAlbumDetail
    {
        public ResponseResult result { get; set; }
        public GetPaidAlbumDetailContent content { get; set; }
    }

    public class GetPaidAlbumDetailContent
    {
        public GetPaidAlbumDetailContentAlbum album { get; set; }
    }

    public class GetPaidAlbumDetailContentAlbum
    {
        public int id { get; set; }
        public string name { get; set; }
        public string smallIcon { get; set; }
        public string largeIcon { get; set; }
        public string description { get; set; }
        public string pdf { get; set; }
        public int musicNum { get; set; }
        public string deleted { get; set; }
        public string hiRes { get; set; }
        public string format { get; set; }
        public string bitrate { get; set; }
        public string aritst { get; set; }
        public int discount { get; set; }
        public string corporationId { get; set; }
        public string artistId { get; set; }
        public int orderCount { get; set; }
        public string hasDiscount { get; set; }
        public string fullAlbum { get; set; }
        public int newTracksCount { get; set; }
        public string canBeDownLoad { get; set; }
        public int couponId { get; set; }
        public string couponCode { get; set; }
        public string partial { get; set; }
        /// <summary>
        /// A plain List, so unlike the observable lists elsewhere, additions and removals do not
        /// notify bound views; only per-track percent and downloadState changes do.
        /// </summary>
        public List<GetPaidAlbumDetailTracksItem> tracks { get; set; }
        public string pdfs { get; set; }
        public string videos { get; set; }
        public string images { get; set; }
        public string albumCategories { get; set; }
        public string corp { get; set; }
        public int applePriceLevelId { get; set; }
        public ApplePriceLevel applePriceLevel { get; set; }
        public string hiresFlag { get; set; }
        public string labels { get; set; }
        public int commentCount { get; set; }
        public string name_suggest { get; set; }
        public string combinedAlbum { get; set; }
        public string createTime { get; set; }
        public string updateTime { get; set; }
        public string releaseTime { get; set; }
        public string price { get; set; }
        public string discountPrice { get; set; }

        /// <summary>
        /// Joins format and bitrate with a bar, for example "FLAC" and "24bit" give "FLAC|24bit".
        /// Null parts concatenate as empty, so both null give "|".
        /// </summary>
        public string BitRate
        {
            get { return format + "|" + bitrate; }
        }
    }

    public class GetPaidAlbumDetailTracksItem : BindableBase
    {
        public int id { get; set; }
        
        /// <summary>
        /// Each character in invalid is replaced by a space, one character at a time. On Windows,
        /// "Live: A/B" becomes "Live  A B". A null value skips the loop and is stored as null.
        /// </summary>
        public string name
        {
            get { return _name;}
            set
            {
                if (value != null)
                {
                    foreach (char c in invalid)
                    {
                        value = value.Replace(c.ToString(), " ");
                    }
                }

                _name = value;
            }
        }

        /// <summary>
        /// size is a double while other numeric fields are int, so fractional values deserialize
        /// without loss.
        /// </summary>
        public double size { get; set; }
        public string description { get; set; }
        public string icon { get; set; }
        public string duration { get; set; }
        public string downloadUrl { get; set; }
        public string auditionUrl { get; set; }
        public string deleted { get; set; }
        public string valid { get; set; }
        public int purchaseCount { get; set; }
        public string canBeDownLoad { get; set; }
        public string hasResource { get; set; }
        public int albumId { get; set; }
        public string acquistiontime { get; set; }
        public string newTrack { get; set; }
        public string isHot { get; set; }
        public int couponId { get; set; }
        public string couponCode { get; set; }
        public string albums { get; set; }
        public int applePriceLevelId { get; set; }
        public ApplePriceLevel applePriceLevel { get; set; }
        public string workName { get; set; }
        public string shortName { get; set; }
        public string purchasable { get; set; }
        public string name_suggest { get; set; }
        public string price { get; set; }
        public string createTime { get; set; }

        /// <summary>
        /// Field initializers run before any constructor body or setter, so this string is filled
        /// before a deserializer first sets name. Characters shared by the two sets appear twice,
        /// which only repeats a replacement that has already been made.
        /// </summary>
        private string invalid = new string(Path.GetInvalidFileNameChars()) +
                       new string(Path.GetInvalidPathChars());

        private double _percent;

        private string _name;

        /// <summary>
        /// Notifies on change via SetProperty, so progress can be pushed to a bound view while a
        /// download runs.
        /// </summary>
        public double percent
        {
            get { return _percent; }
            set { SetProperty(ref _percent, value); }
        }

        private int _downloadState;

        /// <summary>
        /// An int state code that notifies on change. Its values are not defined in this model.
        /// </summary>
        public int downloadState
        {
            get { return _downloadState; }
            set { SetProperty(ref _downloadState, value); }
        }
    }
}

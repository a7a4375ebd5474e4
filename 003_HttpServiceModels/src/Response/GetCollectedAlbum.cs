/*
 * A collected-albums reply: a result status, a total count and an observable list of album entries
 * with artist, icon and hot, plus and hi-res flags.
 */
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class CollectedAlbum
    {
        public CollectedAlbumContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class CollectedAlbumContent
    {
        public int totalCount { get; set; }
        public ObservableCollection<CollectedAlbumItem> list { get; set; }
    }

    public class CollectedAlbumItem
    {
        public int albumId { get; set; }
        public string name { get; set; }

        /// <summary>
        /// An alias for name. Reading or writing title reads or writes name, so if a payload
        /// carries both keys, whichever is set last wins.
        /// </summary>
        public string title
        {
            get { return name; }
            set { name = value; }
        }
        public string artist { get; set; }
        public string promotion { get; set; }
        public string icon { get; set; }
        public bool isHot { get; set; }
        public bool isPlus { get; set; }
        public bool isHiRes { get; set; }
    }
}

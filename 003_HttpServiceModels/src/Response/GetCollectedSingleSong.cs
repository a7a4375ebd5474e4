/*
 * A collected-songs reply. Its content holds a total count and an observable list of song entries
 * with album, music id, artist and hot, plus and hi-res flags.
 */
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class CollectedSingleSong
    {
        public CollectedSingleSongContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class CollectedSingleSongContent
    {
        /// <summary>
        /// Set independently of list; nothing here keeps it equal to list.Count.
        /// </summary>
        public int totalCount { get; set; }
        public ObservableCollection<CollectedSingleSongItem> list { get; set; }
    }

    public class CollectedSingleSongItem
    {
        public string albumName { get; set; }
        public int albumId { get; set; }
        public int musicId { get; set; }
        public string name { get; set; }
        public string artist { get; set; }
        public string promotion { get; set; }
        public string icon { get; set; }
        public bool isHot { get; set; }
        public bool isPlus { get; set; }
        public bool isHiRes { get; set; }
    }
}

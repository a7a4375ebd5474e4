/*
 * A free-trial track listing reply. Its result holds code and message strings, and its content
 * holds a collection of track entries with album, artist, icons and rights.
 */
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class FreeTrail
    {
        public FreeTrailResult result { get; set; }
        public FreeTrailContent content { get; set; }
    }

    public class FreeTrailResult
    {
        public string code { get; set; }

        public string msg { get; set; }
    }

    public class FreeTrailItemsItem
    {
        public string smallIcon { get; set; }
        public string duration { get; set; }
        public string albumName { get; set; }
        public int albumId { get; set; }
        public string name { get; set; }
        public int rights { get; set; }
        public int musicId { get; set; }
        public string largeIcon { get; set; }
        public string artist { get; set; }
    }

    public class FreeTrailContent
    {
        /// <summary>
        /// ObservableCollection raises change notifications, so a view bound to this list updates
        /// when entries are added or removed.
        /// </summary>
        public ObservableCollection<FreeTrailItemsItem> items { get; set; }
    }
}

/*
 * A collected song-menu reply whose content holds a total count and an observable list of menus
 * with id, name, icon, description and count.
 */
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class CollectedSongMenu
    {
        public CollectedSongMenuContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class CollectedSongMenuContent
    {
        /// <summary>
        /// Set independently of list; nothing here keeps the two in step.
        /// </summary>
        public int totalCount { get; set; }
        public ObservableCollection<CollectedSongMenuItem> list { get; set; }
    }

    public class CollectedSongMenuItem
    {
        public int musiclistId { get; set; }
        public string name { get; set; }
        public string icon { get; set; }
        public string description { get; set; }
        public int count { get; set; }
    }
}

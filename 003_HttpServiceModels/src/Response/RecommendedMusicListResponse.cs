/*
 * Recommended music list response: RecommendedMusicList wraps a result and content, and the
 * content holds RecommendedMusiclistItem entries in an ObservableCollection, each with its list
 * id, name, icon, count and hot flag.
 */
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class RecommendedMusicList
    {
        public RecommendedMusicListContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class RecommendedMusiclistItem
    {
        public int musiclistId { get; set; }
        public string name { get; set; }
        public string icon { get; set; }
        public int count { get; set; }
        public bool isHot { get; set; }
    }

    public class RecommendedMusicListContent
    {

        public ObservableCollection<RecommendedMusiclistItem> items { get; set; }
    }
}

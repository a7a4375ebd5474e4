/*
 * A hot-keyword reply. Its content holds an observable list of keywords, each with id, search
 * count, sort value and creation time.
 */
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class GetHotKeywords
    {
        public ResponseResult result { get; set; }
        public GetHotKeywordsContent content { get; set; }
    }

    public class HotKeywordsItem
    {
        public int id { get; set; }
        public string keyword { get; set; }
        public int searchCount { get; set; }
        public int sort { get; set; }
        /// <summary>
        /// Kept as raw text; no date parsing happens in this model.
        /// </summary>
        public string createTime { get; set; }
    }

    public class GetHotKeywordsContent
    {
        public ObservableCollection<HotKeywordsItem> hotKeywords { get; set; }
    }
}

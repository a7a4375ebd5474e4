/*
 * A music-list detail reply: result, then content.ret with the list's follow state, title,
 * description and an observable collection of songs. Song entries derive from Prism's BindableBase
 * so a bound view can react when a song's follow state changes.
 */
using System.Collections.ObjectModel;
using Prism.Mvvm;

namespace HttpService.Models.Response
{
    public class GetMusicListDetail
    {
        public ResponseResult result { get; set; }
        public GetMusicListDetailContent content { get; set; }
    }

    public class RatelistItem
    {
        public int id { get; set; }
        public string bitrate { get; set; }
        public string permission { get; set; }
        public string type { get; set; }
    }

    /// <summary>
    /// Only isfollow raises PropertyChanged. The other properties are plain auto-properties, so
    /// changing them after binding does not refresh the view.
    /// </summary>
    public class GetMusicListDetailMusicListItem : BindableBase
    {
        public string icon { get; set; }
        public ObservableCollection<RatelistItem> ratelist { get; set; }
        public string albumName { get; set; }
        public int albumId { get; set; }
        public string promotion { get; set; }
        public string name { get; set; }

        /// <summary>
        /// A read-only alias for name, so it mirrors whatever name holds and cannot be set on its
        /// own.
        /// </summary>
        public string musicName
        {
            get { return name; }
        }

        public int musicId { get; set; }
        public string artist { get; set; }

        private string _isfollow;

        public string isfollow
        {
            get { return _isfollow; }
            // SetProperty assigns the value and raises PropertyChanged only when it differs from
            // the current one, so setting the same string again notifies nothing.
            set { SetProperty(ref _isfollow, value); }
        }

        public bool isHot { get; set; }
        public bool isPlus { get; set; }
        public bool isHiRes { get; set; }
    }

    public class GetMusicListDetailRet
    {
        /// <summary>
        /// The list-level isFollow is a bool, while each song's isfollow is a string; the two are
        /// separate and not synced.
        /// </summary>
        public bool isFollow { get; set; }
        public string icon { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public int hasComment { get; set; }
        public int musiclistId { get; set; }
        public ObservableCollection<GetMusicListDetailMusicListItem> musicList { get; set; }
    }

    public class GetMusicListDetailContent
    {
        public GetMusicListDetailRet ret { get; set; }
    }
}

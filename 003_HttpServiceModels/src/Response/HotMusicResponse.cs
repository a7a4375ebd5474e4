/*
 * Hot music listing response: HotMusicContent holds the tracks in an ObservableCollection, along
 * with a hasComment value and row and page totals. Each HotMusiclistItem extends Prism's
 * BindableBase, but only isfollow raises change notification, so bound views refresh when the
 * follow state changes while all other fields stay plain properties.
 */
using Prism.Mvvm;

namespace HttpService.Models.Response
{
    public class HotMusicContent
    {
        public System.Collections.ObjectModel.ObservableCollection<HotMusiclistItem> items { get; set; }
        public int hasComment { get; set; }
        public int totalRow { get; set; }
        public int totalPage { get; set; }
    }

    public class HotMusiclistItem : BindableBase
    {
        private string _isfollow;

        public string icon { get; set; }
        public string albumName { get; set; }
        public int albumId { get; set; }
        public int no { get; set; }
        public string promotion { get; set; }
        public string name { get; set; }

        /// <summary>
        /// Read-only alias that returns name; it has no backing field and raises no notification of
        /// its own.
        /// </summary>
        public string musicName
        {
            get
            {
                return name;
            }
        }

        public int prjNo { get; set; }
        public int musicId { get; set; }
        public string isUp { get; set; }
        public string artist { get; set; }
        public string isfollow {
            get {
                return _isfollow;
            }
            set
            {
                // SetProperty stores the value and raises PropertyChanged only when the new value
                // differs from the old one.
                this.SetProperty(ref _isfollow, value);
            }
        }
        public bool isHot { get; set; }
        public bool isPlus { get; set; }
        public bool isHiRes { get; set; }
    }
}

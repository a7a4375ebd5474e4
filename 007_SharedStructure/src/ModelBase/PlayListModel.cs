using Prism.Mvvm;

namespace SharedStructure.ModelBase
{
    /// <summary>
    /// 播放列表项: one row of the shared queue (PlayListSource and RandomList).
    /// isfollow, isPlay and rights change while the row is shown, so they notify.
    /// </summary>
    public class PlayListModel : BindableBase
    {
        private string _isfollow;
        private int _isPlay;
        private string _rights;

        public int musicId { get; set; }

        /// <summary>
        /// "true" or "false"
        /// </summary>
        public string isfollow
        {
            get => _isfollow;
            set => SetProperty(ref _isfollow, value);
        }

        public string artist { get; set; }
        public string name { get; set; }

        /// <summary>
        /// An image URL, or the image data of a local file
        /// </summary>
        public object icon { get; set; }

        public string album { get; set; }

        /// <summary>
        /// 本地文件路径
        /// </summary>
        public string path { get; set; }

        public object year { get; set; }
        public bool isLocal { get; set; }
        public bool isFreeTrail { get; set; }

        /// <summary>
        /// "1": the trial track needs a signed-in user
        /// </summary>
        public string rights
        {
            get => _rights;
            set => SetProperty(ref _rights, value);
        }

        /// <summary>
        /// 1 for the track playing now, else 0
        /// </summary>
        public int isPlay
        {
            get => _isPlay;
            set => SetProperty(ref _isPlay, value);
        }
    }
}

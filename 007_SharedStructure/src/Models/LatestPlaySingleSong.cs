/*
 * Song record for a latest-played list. Only isfollow raises change notification through
 * SetProperty, so bound views see its updates while the other auto-properties change silently
 * after the first bind.
 */
using Prism.Mvvm;

namespace SharedStructure.Models
{
    public class LatestPlaySingleSong:BindableBase
    {
         
        public string isfollow
        {
            get { return _isfollow; }
            set
            {
                SetProperty(ref _isfollow, value);
            }
        }
        private string _isfollow;

        public bool isFree { get; set; }//是否可以播放
        public string rights { get; set; }
        public string albumName { get; set; }
        public int albumId { get; set; }
        public int musicId { get; set; }
        public string name { get; set; }
        public string artist { get; set; }
        public string promotion { get; set; }
        public string icon { get; set; }
    }
}

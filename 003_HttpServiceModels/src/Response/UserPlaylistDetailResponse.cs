/*
 * Playlist detail response: UserPlaylistDetail wraps a result and content whose list holds one
 * UserPlaylistDetailItem per track. Items extend BindableBase, but only isfollow raises
 * PropertyChanged, so follow toggles update bound views; the other fields, including
 * canDownloadPlay and canStreamingPlay, are plain properties.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class UserPlaylistDetail
    {
        public UserPlaylistDetailContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class UserPlaylistDetailContent
    {
        public ObservableCollection<UserPlaylistDetailItem> list { get; set; }
    }

    public class UserPlaylistDetailItem : BindableBase
    {
        private string _isfollow;

        public string albumName { get; set; }
        public string artist { get; set; }
        public string name { get; set; }
        public int albumId { get; set; }
        public int musicId { get; set; }
        public string isfollow
        {
            get
            {
                return _isfollow;
            }
            set
            {
                // SetProperty skips the notification when the value is unchanged.
                this.SetProperty(ref _isfollow, value);
            }
        }
        public string icon { get; set; }
        public bool isHiRes { get; set; }
        public string promotion { get; set; }
        public bool isPlus { get; set; }
        public bool isHot { get; set; }
        public bool canDownloadPlay { get; set; }
        public bool canStreamingPlay { get; set; }
    }
}

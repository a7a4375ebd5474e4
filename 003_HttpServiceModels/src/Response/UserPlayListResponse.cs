/*
 * User playlist list response: UserPlayList wraps a result and content whose list holds
 * UserPlayListItem entries. Each item extends Prism's BindableBase, and isEditing, playlistId,
 * name and iconUrl raise PropertyChanged through SetProperty whenever their value actually
 * changes, so bound views follow those edits.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class UserPlayList
    {
        public UserPlayListContent content { get; set; }
        public ResponseResult result { get; set; }
    }

    public class UserPlayListContent
    {
        public ObservableCollection<UserPlayListItem> list { get; set; }
    }

    public class UserPlayListItem : BindableBase
    {
        private bool _isEditing;

        public bool isEditing {
            get
            {
                return _isEditing;
            }
            set
            {
                this.SetProperty(ref _isEditing, value);
            }
        }

        private int _playlistId;

        public int playlistId {

            get
            {
                return _playlistId;
            }
            set
            {
                this.SetProperty(ref _playlistId, value);
            }
        }

        /// <summary>
        /// count is a plain property that raises no notification, so a change made after binding
        /// does not reach the view unless the item is replaced.
        /// </summary>
        public int count { get; set; }

        private string _name;
        public string name {
            get
            {
                return _name;
            }
            set
            {
                this.SetProperty(ref _name, value);
            }
        }

        private string _iconUrl;

        public string iconUrl {
            get
            {
                return _iconUrl;
            }
            set
            {
                this.SetProperty(ref _iconUrl, value);
            }
        }
    }
}

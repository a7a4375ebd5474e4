/*
 * Holds one music-list group with a type and a work name. An unset or empty name reads back as a
 * fixed placeholder string instead.
 */
using System.Collections.ObjectModel;

namespace HttpService.Models.Response
{
    public class CdListItem
    {
        private string _wordName;

        public string workName
        {
            get
            {
                if (string.IsNullOrEmpty(_wordName))
                {
                    return "未知";
                }

                return _wordName;
            }
            set { _wordName = value; }
        }

        public string type { get; set; }
        public ObservableCollection<MusiclistItem> musiclist { get; set; }
    }
}

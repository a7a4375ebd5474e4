/*
 * Holds values shared across the app as bindable properties. Each setter goes through
 * BindableBase.SetProperty, which raises PropertyChanged only when the value actually changes, so
 * bound views refresh on real changes. The Visibility flags start Collapsed and the playlist
 * collection starts empty rather than null.
 */
using System.Collections.ObjectModel;
using System.Windows;
using HttpService.Models.Response;
using Prism.Mvvm;

namespace SharedStructure.CommonData
{
    /// <summary>
    /// 全局数据: values the views bind to and every view model writes through ViewModelBase.GlobalData.
    /// </summary>
    public class GlobalData : BindableBase
    {
        /// <summary>
        /// Replacing the whole collection notifies through the setter; adding to or removing from
        /// the collection notifies through ObservableCollection itself.
        /// </summary>
        private ObservableCollection<UserPlayListItem> _songMenuList = new ObservableCollection<UserPlayListItem>();
        /// <summary>
        /// Null until something assigns it.
        /// </summary>
        private string _downloadPath;
        private Visibility _freeTrailControlVisible = Visibility.Collapsed;
        /// <summary>
        /// Starts at 0, the first tab.
        /// </summary>
        private int _mainTabSelectedIndex;
        private Visibility _newVersionPointVisible = Visibility.Collapsed;
        private Visibility _redPointVisible = Visibility.Collapsed;

        /// <summary>
        /// 用户歌单
        /// </summary>
        public ObservableCollection<UserPlayListItem> SongMenuList
        {
            get => _songMenuList;
            set => SetProperty(ref _songMenuList, value);
        }

        /// <summary>
        /// 下载路径, ending with a separator
        /// </summary>
        public string DownloadPath
        {
            get => _downloadPath;
            set => SetProperty(ref _downloadPath, value);
        }

        public Visibility FreeTrailControlVisible
        {
            get => _freeTrailControlVisible;
            set => SetProperty(ref _freeTrailControlVisible, value);
        }

        public int MainTabSelectedIndex
        {
            get => _mainTabSelectedIndex;
            set => SetProperty(ref _mainTabSelectedIndex, value);
        }

        public Visibility NewVersionPointVisible
        {
            get => _newVersionPointVisible;
            set => SetProperty(ref _newVersionPointVisible, value);
        }

        public Visibility RedPointVisible
        {
            get => _redPointVisible;
            set => SetProperty(ref _redPointVisible, value);
        }
    }
}

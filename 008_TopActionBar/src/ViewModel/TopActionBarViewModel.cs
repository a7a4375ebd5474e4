using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.CommonData;
using SharedStructure.PubSubEvent;
using SharedStructure.RegionNavigationAware;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TopActionBar.ViewModel
{
    /// <summary>
    /// 顶部操作栏viewmodel: back and forward through the main region, the search box, the
    /// notification bell and settings. The window buttons are handled by the view itself.
    /// </summary>
    public class TopActionBarViewModel : NavigationAware
    {
        private ICommand _goBackCommand;
        private ICommand _goForwardCommand;
        private ICommand _searchBoxGotFocusCommand;
        private ICommand _searchCommand;
        private ICommand _notificationCommand;
        private ICommand _settingCommand;

        public TopActionBarViewModel(IRegionManager regionManager, IEventAggregator eventAggregator) : base(regionManager, eventAggregator)
        {
        }

        private string _searchText;
        /// <summary>
        /// 搜索框文字; each change opens the keyword list for it
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                SetProperty(ref _searchText, value);
                GetSearchKeywords();
            }
        }

        private ObservableCollection<string> _searchKeywordList = new ObservableCollection<string>();
        /// <summary>
        /// 搜索建议, or the hot keywords while the box is empty
        /// </summary>
        public ObservableCollection<string> SearchKeywordList
        {
            get { return _searchKeywordList; }
            set { SetProperty(ref _searchKeywordList, value); }
        }

        private bool _searchPopupIsOpen;
        public bool SearchPopupIsOpen
        {
            get { return _searchPopupIsOpen; }
            set { SetProperty(ref _searchPopupIsOpen, value); }
        }

        /// <summary>
        /// 后退
        /// </summary>
        public ICommand GoBackCommand => _goBackCommand ?? (_goBackCommand = new DelegateCommand(() => GoBack("MainContentRegion")));

        /// <summary>
        /// 前进
        /// </summary>
        public ICommand GoForwardCommand => _goForwardCommand ?? (_goForwardCommand = new DelegateCommand(() => GoForward("MainContentRegion")));

        /// <summary>
        /// 搜索框获得焦点: opens the keyword list
        /// </summary>
        public ICommand SearchBoxGotFocusCommand => _searchBoxGotFocusCommand ?? (_searchBoxGotFocusCommand = new DelegateCommand(GetSearchKeywords));

        /// <summary>
        /// 搜索: Enter searches the box's text (no parameter), a clicked keyword searches that word.
        /// </summary>
        public ICommand SearchCommand => _searchCommand ?? (_searchCommand = new DelegateCommand<string>(keyword =>
        {
            if (keyword != null)
            {
                // Set without asking for suggestions again.
                SetProperty(ref _searchText, keyword, nameof(SearchText));
            }
            SearchPopupIsOpen = false;
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                return;
            }
            NavigationParameters parms = new NavigationParameters();
            parms.Add("keyword", SearchText);
            RegionManager.RequestNavigate("MainContentRegion", "SearchMainView", parms);
        }));

        /// <summary>
        /// 通知: shows the notification panel
        /// </summary>
        public ICommand NotificationCommand => _notificationCommand ?? (_notificationCommand = new DelegateCommand(() =>
            EventAggregator.GetEvent<ShowNotificationViewEvent>().Publish(Visibility.Visible)));

        /// <summary>
        /// 设置
        /// </summary>
        public ICommand SettingCommand => _settingCommand ?? (_settingCommand = new DelegateCommand(() =>
            RegionManager.RequestNavigate("MainContentRegion", "SettingView")));

        /// <summary>
        /// Opens the keyword list and fills it: the hot keywords for an empty box, else the
        /// suggestions for its text. A reply for a text the box no longer holds is dropped.
        /// </summary>
        private void GetSearchKeywords()
        {
            string keyword = SearchText;
            SearchPopupIsOpen = true;
            if (string.IsNullOrWhiteSpace(keyword))
            {
                HttpFactory.GetHotKeywords().ContinueWith(res =>
                {
                    if (res.Result?.result.code == "1" && keyword == SearchText)
                    {
                        SearchKeywordList = new ObservableCollection<string>(res.Result.content.hotKeywords.Select(k => k.keyword));
                    }
                });
                return;
            }
            var result = HttpFactory.GetSearchSuggest(new SearchSuggestRequest
            {
                header = new Header
                {
                    sonySelectId = Sessions.userInfo.sonySelectId
                },
                content = new SearchSuggestRequestContent
                {
                    keyword = keyword,
                    size = 10
                }
            });
            result.ContinueWith(res =>
            {
                if (res.Result?.result.code == "1" && keyword == SearchText)
                {
                    SearchKeywordList = res.Result.content.suggest;
                }
            });
        }
    }
}

/*
 * Backs the song menu page. It loads the menu categories and the song menus of a chosen category,
 * starting with category 0 for "全部歌单". The user picks a category through radio buttons inside a
 * popup, and PopLoadedCommand must have stored that popup before SlectedCommand closes it. Each
 * list request takes a sequence number from _listQuery, so only the reply to the latest request
 * updates SongMenuList and hides the loading overlay.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure;
using CommonData = SharedStructure.CommonData;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;

namespace MainContent.ViewModel
{
    public class SongMenuViewModel : ViewModelBase
    {

        #region 字段

        private ObservableCollection<CategoriesItemsItem> _songCategories;
        private ObservableCollection<RecommendedMusiclistItem> _songMenuList;
        private string _selectedString;
        private ICommand _slectedCommand;
        private ICommand _popLoadedCommand;
        /// <summary>
        /// PopLoadedCommand sets this, and it stays null until the popup's view has raised that
        /// command.
        /// </summary>
        private Popup _pop;
        // Number of the latest list request; a reply to an older one is dropped.
        private int _listQuery;

        #endregion

        #region 属性

        public ObservableCollection<CategoriesItemsItem> SongCategories
        {
            get { return _songCategories; }
            set { SetProperty(ref _songCategories, value); }
        }

        public ObservableCollection<RecommendedMusiclistItem> SongMenuList
        {
            get { return _songMenuList; }
            set { SetProperty(ref _songMenuList, value); }
        }


        public string SelectedString
        {
            get { return _selectedString; }
            set { SetProperty(ref _selectedString, value); }
        }

        #endregion

        #region 命令
        public ICommand SlectedCommand
        {
            get
            {
                _slectedCommand = _slectedCommand ?? new DelegateCommand<RadioButton>(btn =>
                {
                    // The category popup is closed first, which needs _pop to be set already.
                    _pop.IsOpen = false;
                    var id = 0;
                    // The "全部歌单" button maps to category 0, and every other button takes its id
                    // from its CategoriesSubItem.
                    if (btn.Content.ToString() == "全部歌单")
                    {
                        SelectedString = btn.Content.ToString();
                        id = 0;
                    }
                    else
                    {
                        var data = btn.DataContext as CategoriesSubItem;
                        // A button without a CategoriesSubItem data context returns after the
                        // popup is closed, leaving the selection and the list unchanged.
                        if (data == null) return;
                        // The label joins Tag and Content with a dash, so Tag "A" and Content "B"
                        // give "A-B".
                        SelectedString = btn.Tag + "-" + btn.Content;
                        id = data.categoryId;
                    }

                    // The request starts on a background task so the click returns at once.
                    Task.Run(() => { GetMusicListByCategory(id); });
                });
                return _slectedCommand;
            }
        }


        public ICommand PopLoadedCommand
        {
            get
            {
                _popLoadedCommand = _popLoadedCommand ?? new DelegateCommand<Popup>(pop =>
                {
                    _pop = pop;
                });
                return _popLoadedCommand;
            }
        }

        #endregion


        public SongMenuViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
            // Categories and the first list (category 0) load on a background task, and
            // SelectedString is set to match that first list.
            Task.Run(() =>
            {
                GetSongCategory();
                GetMusicListByCategory(0);
            });
            SelectedString = "全部歌单";
        }

        private void GetSongCategory()
        {
            HttpFactory.GetSongCategories(new CommonRequest(){header = new Header(){sonySelectId = CommonData.Sessions.userInfo.sonySelectId}}).ContinueWith(res =>
            {
                // A null reply leaves SongCategories unchanged.
                if (res.Result != null)
                    SongCategories = res.Result.content.items;
            });
        }

        /// <summary>
        /// Each call takes the next number from _listQuery with Interlocked.Increment, so calls on
        /// different threads never share a number. After two quick selections the first call holds
        /// 1 and the second holds 2, and only the reply holding 2 is applied.
        /// </summary>
        private void GetMusicListByCategory(int id)
        {
            // The overlay is shown before the request and hidden in the continuation of the latest
            // request, whether or not data came back.
            var query = System.Threading.Interlocked.Increment(ref _listQuery);
            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
            HttpFactory.GetMusicByCategory(new GetMusicByCategoryRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },
                content = new GetMusicByCategoryRequestContent()
                {
                    categoryId = id,
                    pageNo = 0,
                    pageSize = 100
                }
            }).ContinueWith(res =>
            {
                // A reply that arrives after a newer request started belongs to a category no
                // longer chosen, so it is dropped.
                if (query != _listQuery)
                    return;
                // A null reply keeps the old list but still hides the overlay.
                if (res.Result != null)
                    SongMenuList = res.Result.content.items;
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
            });
        }
    }
}

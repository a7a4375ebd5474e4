/*
 * Shows the search results for one artist. When navigated to, it reads the "artist" navigation
 * parameter, which SearchMainViewModel's ArtistQueryCommand supplies, and asks the search service
 * for items of type "artistQuery" under that name. The reply's content becomes ArtistQueryResult
 * for the view to bind. A null reply leaves the previous result in place.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Events;
using Prism.Regions;
using SharedStructure;
using CommonData = SharedStructure.CommonData;
using SharedStructure.ModelBase;

namespace MainContent.ViewModel.Search
{
    public class SearchArtistQueryViewModel:ViewModelBase
    {
        #region 字段

        private string _artistName;
        private SearchAllContent _artistQueryResult;
        #endregion

        #region 属性

        public string ArtistName
        {
            get { return _artistName; }
            set { SetProperty(ref _artistName, value); }
        }

        public SearchAllContent ArtistQueryResult
        {
            get { return _artistQueryResult; }
            set { SetProperty(ref _artistQueryResult, value); }
        }

        #endregion


        public SearchArtistQueryViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Indexing the parameters with "artist" assumes the navigation always carries that
            // key, and ToString is called on whatever value comes back.
            ArtistName = navigationContext.Parameters["artist"].ToString();
            // Page 0 with size 100 fetches only the first 100 matches, and no further pages are
            // requested.
            HttpFactory.SearchAll(new SearchAllRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },
                content = new SearchAllRequestContent()
                {
                    keyword = ArtistName,
                    type = "artistQuery",
                    pageNo = 0,
                    pageSize = 100
                }
            }).ContinueWith(res =>
            {
                if (res.Result != null)
                    ArtistQueryResult = res.Result.content;
            });
        }
    }
}

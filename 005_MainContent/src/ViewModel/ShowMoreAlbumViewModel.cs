/*
 * Fills a "show more" album page from the TabControl passed in navigation. Selected index 0 loads
 * newly released albums and index 1 loads recommended ones, each under a title taken from the tab
 * header or a fixed default. Both paths show the loading overlay, run the request from a
 * thread-pool task with the same first-page, 100-item request, and record a page view without
 * waiting. The private loaders hide the overlay on every result path and put the returned items
 * into AlbumList.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Prism.Events;
using SharedStructure;
using SharedStructure.PubSubEvent;
using System.Threading.Tasks;
using SharedStructure.ModelBase;


namespace MainContent.ViewModel
{
    public class ShowMoreAlbumViewModel : ViewModelBase
    {

        /// <summary>
        /// Bound page heading; it is set to the default text first and overwritten by the header
        /// text when the selected item is a TabItem.
        /// </summary>
        private string title;
        public ShowMoreAlbumViewModel(IEventAggregator eventAggregator, IRegionManager regionManager)
            : base(eventAggregator, regionManager)
        {

        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        #region ---- Navigation ----

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {

            // The key ends with a space and must match the caller's key exactly. Without a
            // TabControl nothing loads, and neither does any selected index other than 0 or 1.
            var tabControl = navigationContext.Parameters["showMoreAlbum "] as TabControl;
            if (tabControl == null)
            {
                return;
            }
            //最新发布
            if (tabControl.SelectedIndex==0)
            {
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);

                var _tabItem = tabControl.SelectedItem as TabItem;
                Title = "最新发布";
                if (_tabItem != null)
                {
                    Title = _tabItem.Header.ToString();
                }
                Task.Run(() =>
                {

                    var RequsetPara = new AlbumRequestContent { orderby = "DS", categoryId = 0, grade = 0, pageNo = 0, pageSize = 100 };

                    GetNewReleasedAlbums(RequsetPara);

                });
                PutPageViewRecord("最新发布更多");

            }
            //专辑推荐
            else if (tabControl.SelectedIndex==1)
            {
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);

                var _tabItem = tabControl.SelectedItem as TabItem;
                Title = "专辑推荐";
                if (_tabItem != null)
                {
                    Title = _tabItem.Header.ToString();
                }
                Task.Run(() =>
                {

                    var RequsetPara = new AlbumRequestContent { orderby = "DS", categoryId = 0, grade = 0, pageNo = 0, pageSize = 100 };

                    GetRecommendedAlbums(RequsetPara);

                });
                PutPageViewRecord("专辑推荐更多");
            }
        }

        /// <summary>
        /// Returning true lets the region reuse this instance, so AlbumList still holds the
        /// previous albums until a load replaces them.
        /// </summary>
        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }
        #endregion


        #region Private Method
        private ObservableCollection<AlbumRecommendedItemsItem> _albumList = new ObservableCollection<AlbumRecommendedItemsItem>();
        public ObservableCollection<AlbumRecommendedItemsItem> AlbumList
        {
            get { return _albumList; }
            set { SetProperty(ref _albumList, value); }
        }



        private void GetRecommendedAlbums(AlbumRequestContent RequsetPara)
        {
            // The request header is sent empty, with no user id, unlike the song-list requests.
            HttpFactory.GetAlbumRecommended(new AlbumRequest()
            {
                header = new Header(),
                content = RequsetPara
            }).ContinueWith(res =>
              {
                  if (res.Result == null)
                  {
                      EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                      return;
                  }
                  if (res.Result.result.code != "1")
                  {
                      EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                      return;
                  }
                  var resultPage = res.Result;
                  // An empty item list leaves the previously shown albums in place rather than
                  // clearing them.
                  if (resultPage.content.items.Count > 0)
                  {
                      AlbumList=resultPage.content.items;
                  }
                  EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
              });
        }
        /// <summary>
        /// Same flow as GetRecommendedAlbums against the new-release call: a null or non-"1" result
        /// only hides the overlay.
        /// </summary>
        private void GetNewReleasedAlbums(AlbumRequestContent RequsetPara)
        {
            HttpFactory.GetAlbumNewReleased(new AlbumRequest()
            {
                header = new Header(),
                content = RequsetPara
            }).ContinueWith(res =>
            {
                if (res.Result == null)
                {
                    EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                    return;
                }
                if (res.Result.result.code != "1")
                {
                    EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                    return;
                }
                var resultPage = res.Result;
                if (resultPage.content.items.Count > 0)
                {
                    AlbumList = resultPage.content.items;
                }
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
            });
        }
        #endregion
    }
}

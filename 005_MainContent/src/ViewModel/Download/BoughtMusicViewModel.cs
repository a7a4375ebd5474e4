/*
 * Lists the user's purchased albums and opens one in the detail view. On navigation it shows the
 * loading overlay and requests the paid goods in one call. If the download folder exists, it
 * counts for each album the tracks whose finished file is already on disk. The list is then
 * published through BoughtMusicList, and the overlay is hidden whatever the outcome.
 */
using HttpService;
using HttpService.Models;
using HttpService.Models.Request;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using static SharedStructure.CommonData.Sessions;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Utilities.LogHelper;

namespace MainContent.ViewModel.Download
{
    public class BoughtMusicViewModel : ViewModelBase
    {
        public GetPaidGoodsContentPage _boughtMusicList;
        public GetPaidGoodsContentPage BoughtMusicList
        {
            get
            {
                return _boughtMusicList;
            }
            set
            {
                SetProperty(ref _boughtMusicList, value);
            }
        }
        private ICommand _showDetailCommand;
        public ICommand ShowDetailCommand
        {
            get
            {
                if (_showDetailCommand == null)
                {
                    // A null item is ignored; the three parameter keys are the ones
                    // BoughtMusicDetailViewModel.OnNavigatedTo reads and converts with ToString.
                    _showDetailCommand = new DelegateCommand<GetPaidGoodsContentItem>((p) =>
                     {
                         if(p == null)
                         {
                             return;
                         }
                         NavigationParameters param = new NavigationParameters();
                         param.Add("albumId", p.album.id);
                         param.Add("type", p.goodType);
                         param.Add("orderId", p.orderId);
                         RegionManager.RequestNavigate("MainContentRegion", "BoughtMusicDetailView", param);
                     });
                }

                return _showDetailCommand;
            }
        }

        public BoughtMusicViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {

        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            try
            {
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);


                // One request fetches the list; the page number and page size are sent as strings.
                HttpFactory.GetPaidGoods(new GetPaidGoodsRequest()
                {
                    content = new GetPaidGoodsRequestContent()
                    {
                        pageNo = "0",
                        pageSize = "999",
                        sonySelectId = userInfo.sonySelectId
                    },
                    header = new DownloadHeader()
                    {
                        manufacturer = "Sony",
                        sdkNo = "1.0"
                    }
                }).ContinueWith(res =>
                {
                    try
                    {
                        // res.Result throws if the request task faulted, which sends control to
                        // the inner catch.
                        if ((res.Result != null) && (res.Result.result.code == "1"))
                        {
                            // If the folder is missing, each item keeps the downTraksCount the
                            // server returned.
                            if (Directory.Exists(GlobalData.DownloadPath))
                            {
                                foreach (var item in res.Result.content.page.content)
                                {
                                    var downTrakcsCount = 0;
                                    foreach (var track in item.album.tracks)
                                    {
                                        // Same path rule as the detail view: DownloadPath + name +
                                        // id + URL extension. For example, an album of 10 tracks
                                        // with 3 such files gets downTraksCount 3; tracks with
                                        // only the extensionless placeholder are not counted.
                                        if (File.Exists(GlobalData.DownloadPath + track.name + track.id + Path.GetExtension(track.downloadUrl)))
                                        {
                                            downTrakcsCount++;
                                        }
                                    }
                                    item.downTraksCount = downTrakcsCount;
                                }
                            }
                            // Assigned after the counts are filled in, so the list is published
                            // with its final numbers.
                            BoughtMusicList = res.Result.content.page;
                        }
                        // The overlay is hidden on a failure code too, and in the catch, so it
                        // never stays on screen.
                        EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);
                        LogHelper.Info(ex.StackTrace);
                        EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
                    }
                });
            }
            catch (Exception)
            {
                // Only failures raised before the continuation is attached reach this catch.
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
            }
        }
    }


}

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
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace MainContent.ViewModel
{
    /// <summary>
    /// 排行榜: the charts of one ranking type (day, week or month) with their first songs. A chart
    /// opens its detail page, or plays; PlayMusicListViewModel then fetches the chart's songs by
    /// CatagoryId and NowRankingType.
    /// </summary>
    public class RankingViewModel : ViewModelBase
    {
        #region 字段

        private ObservableCollection<GetSnapsHootItem> _rankingList;
        private string _nowRankingType = "day";
        private ICommand _rankingTypeCommand;
        private ICommand _showRankingDetailCommand;
        private ICommand _playRankingCommand;

        #endregion

        #region 属性

        public ObservableCollection<GetSnapsHootItem> RankingList
        {
            get { return _rankingList; }
            set { SetProperty(ref _rankingList, value); }
        }

        /// <summary>
        /// 当前榜单的分类ID (the chart last played).
        /// </summary>
        public int CatagoryId { get; set; }

        /// <summary>
        /// 当前榜单类型: "day", "week" or "month".
        /// </summary>
        public string NowRankingType
        {
            get { return _nowRankingType; }
            set { SetProperty(ref _nowRankingType, value); }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 日榜/周榜/月榜: the parameter is the ranking type, and the charts load again for it.
        /// </summary>
        public ICommand RankingTypeCommand
        {
            get
            {
                _rankingTypeCommand = _rankingTypeCommand ?? new DelegateCommand<string>(type =>
                {
                    NowRankingType = type;
                    Task.Run(() => { GetSnapsHoot(); });
                });
                return _rankingTypeCommand;
            }
        }

        /// <summary>
        /// 榜单详情: RankingDetailView reads the chart's categoryId, its name and the ranking type.
        /// </summary>
        public ICommand ShowRankingDetailCommand
        {
            get
            {
                _showRankingDetailCommand = _showRankingDetailCommand ?? new DelegateCommand<GetSnapsHootItem>(item =>
                {
                    NavigationParameters parameters = new NavigationParameters
                    {
                        { "categoryId", item.categoryId },
                        { "categoryName", item.categoryName },
                        { "type", NowRankingType }
                    };
                    RegionManager.RequestNavigate("MainContentRegion", "RankingDetailView", parameters);
                });
                return _showRankingDetailCommand;
            }
        }

        /// <summary>
        /// 播放榜单: the chart becomes the play list (PlayMusicListViewModel reads CatagoryId and
        /// NowRankingType) and its first song plays. A chart with no songs does nothing.
        /// </summary>
        public ICommand PlayRankingCommand
        {
            get
            {
                _playRankingCommand = _playRankingCommand ?? new DelegateCommand<GetSnapsHootItem>(item =>
                {
                    if (item.items == null || item.items.Count == 0)
                    {
                        return;
                    }
                    CatagoryId = item.categoryId;
                    PlayMusicCommand.Execute(item.items[0].musicId);
                });
                return _playRankingCommand;
            }
        }

        #endregion

        public RankingViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
            Task.Run(() => { GetSnapsHoot(); });
        }

        /// <summary>
        /// 获取榜单列表
        /// </summary>
        private void GetSnapsHoot()
        {
            // The overlay is hidden in the continuation whether or not data came back.
            EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Visible);
            HttpFactory.GetSnapsHoot(new GetSnapsHootRequest()
            {
                header = new Header()
                {
                    sonySelectId = CommonData.Sessions.userInfo.sonySelectId
                },
                content = new GetSnapsHootRequestContent()
                {
                    type = NowRankingType
                }
            }).ContinueWith(res =>
            {
                // A failed request keeps the charts already shown.
                if (res.Result != null && res.Result.result.code == "1")
                {
                    RankingList = res.Result.content.items;
                }
                EventAggregator.GetEvent<ShowLoadingPageEvent>().Publish(Visibility.Collapsed);
            });
        }
    }
}

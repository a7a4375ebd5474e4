/*
 * Shows the recent-play list in batch-management mode and returns to the previous page of the main
 * region when closed.
 */
using SharedStructure.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.ModelBase;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace MainContent.ViewModel.LatestPlay
{
    public class LatestPlayBatchManagementViewModel : ViewModelBase
    {
        #region fields
        /// <summary>
        /// Starts empty, so bindings never see null before navigation supplies a list.
        /// </summary>
        private ObservableCollection<LatestPlaySingleSong> _latestPlayList = new ObservableCollection<LatestPlaySingleSong>();

        #endregion fields

        #region constructor
        public LatestPlayBatchManagementViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        { }
        #endregion constructor
        public ObservableCollection<LatestPlaySingleSong> LatestPlayList
        {
            get { return _latestPlayList; }
            set { SetProperty(ref _latestPlayList, value); }
        }

        /// <summary>
        /// 关闭批量管理
        /// </summary>
        public ICommand _closeBatchManagementCmd { get; private set; }
        /// <summary>
        /// 关闭批量管理
        /// </summary>
        public ICommand CloseBatchManagementCmd
        {
            get
            {
                if (_closeBatchManagementCmd == null)
                {
                    _closeBatchManagementCmd = new DelegateCommand(() =>
                    {
                        // Goes back through the MainContentRegion journal; with no earlier entry
                        // the command does nothing.
                        var journal = RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
                        if (journal.CanGoBack)
                        {
                            journal.GoBack();
                        }
                    });
                }
                return _closeBatchManagementCmd;
            }
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The "latestPlayList" parameter is the same collection instance LatestPlayViewModel
            // passes, not a copy. A missing or differently typed parameter leaves the current list
            // in place.
            var latestPlayList = navigationContext.Parameters["latestPlayList"] as ObservableCollection<LatestPlaySingleSong>;
            if (latestPlayList != null)
            {
                LatestPlayList = latestPlayList;
            }
        }
    }
}

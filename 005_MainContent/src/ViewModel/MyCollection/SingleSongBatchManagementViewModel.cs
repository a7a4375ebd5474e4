/*
 * Backs a batch-management page for collected single songs. The list to manage arrives through the
 * "collectedSingleList" navigation parameter, and a close command steps back through
 * MainContentRegion's journal. IsNavigationTarget always returns true, so Prism reuses one
 * instance for every navigation to this view; each visit replaces the list, and the previous one
 * stays when no list is passed.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.ModelBase;
using HttpService.Models.Response;

namespace MainContent.ViewModel.MyCollection
{
    public class SingleSongBatchManagementViewModel : ViewModelBase
    {
        public SingleSongBatchManagementViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {

        }

        private ObservableCollection<CollectedSingleSongItem> _collectedSingleList = new ObservableCollection<CollectedSingleSongItem>();
        public ObservableCollection<CollectedSingleSongItem> CollectedSingleList
        {
            get { return _collectedSingleList; }
            set { SetProperty(ref _collectedSingleList, value); }
        }

        /// <summary>
        /// Backing store for CloseBatchManagementCmd, created the first time the command is read.
        /// </summary>
        public ICommand _closeBatchManagementCmd { get; private set; }

        /// <summary>
        /// 关闭页面命令
        /// </summary>
        public ICommand CloseBatchManagementCmd
        {
            get
            {
                if (this._closeBatchManagementCmd == null)
                {
                    this._closeBatchManagementCmd = new DelegateCommand(() =>
                    {
                        // Returns to whatever page opened this one; when the journal has no
                        // history, the command does nothing.
                        IRegionNavigationJournal journal = RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
                        if(journal.CanGoBack)
                            journal.GoBack();
                    });
                }

                return this._closeBatchManagementCmd;
            }
        }

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Reusing the existing instance means OnNavigatedTo, not the constructor, is where
            // each visit's data is loaded.
            return true;
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The as-cast yields null when the parameter is missing or of another type; otherwise
            // the caller's own collection object is bound, so changes made here appear in it.
            var _collectedSingleList = navigationContext.Parameters["collectedSingleList"] as ObservableCollection<CollectedSingleSongItem>;
            if (_collectedSingleList != null)
                CollectedSingleList = _collectedSingleList;
        }
    }
}

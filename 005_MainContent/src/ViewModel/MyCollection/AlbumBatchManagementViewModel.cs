/*
 * Holds a list of collected albums for display and a command that leaves the page. Each arrival
 * takes the collection passed under "collectedAlbumList" and uses it as the list. Closing steps
 * the "MainContentRegion" journal back one entry.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.ModelBase;

namespace MainContent.ViewModel.MyCollection
{
    /// <summary>
    /// Page for batch handling of collected albums; the list arrives as a navigation parameter
    /// and closing goes back one journal entry.
    /// </summary>
    public class AlbumBatchManagementViewModel : ViewModelBase
    {
        public AlbumBatchManagementViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {

        }

        private ObservableCollection<CollectedAlbumItem> _collectedAlbumList = new ObservableCollection<CollectedAlbumItem>();
        public ObservableCollection<CollectedAlbumItem> CollectedAlbumList
        {
            get { return _collectedAlbumList; }
            set { SetProperty(ref _collectedAlbumList, value); }
        }

        /// <summary>
        /// Public with a private setter, so only the CloseBatchManagementCmd getter below assigns
        /// it.
        /// </summary>
        public ICommand _closeBatchManagementCmd { get; private set; }

        /// <summary>
        /// 关闭页面命令
        /// </summary>
        public ICommand CloseBatchManagementCmd
        {
            get
            {
                // Built on first read and then reused, so every binding gets the same command
                // instance.
                if (this._closeBatchManagementCmd == null)
                {
                    this._closeBatchManagementCmd = new DelegateCommand(() =>
                    {
                        IRegionNavigationJournal journal = RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
                        // With an empty back stack the click does nothing rather than calling
                        // GoBack.
                        if (journal.CanGoBack)
                            journal.GoBack();
                    });
                }

                return this._closeBatchManagementCmd;
            }
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view, so
        /// OnNavigatedTo runs again on the same object.
        /// </summary>
        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Nothing is cleared on leaving; the list stays until a later arrival brings another.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The as-cast gives null when the key is missing or holds another type; then the
            // current list is kept.
            var collectedAlbumList = navigationContext.Parameters["collectedAlbumList"] as ObservableCollection<CollectedAlbumItem>;
            if (collectedAlbumList != null)
                CollectedAlbumList = collectedAlbumList;
        }
    }
}

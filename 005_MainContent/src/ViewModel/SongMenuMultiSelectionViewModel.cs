/*
 * Backs the batch page for a song list. It receives the list under the "songMenuMultiSelection"
 * key from the detail page and exposes it as MusicListDetailRet. Its close command steps back
 * through the main content region's navigation journal.
 */
using HttpService.Models.Response;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure.ModelBase;
using System.Windows.Input;

namespace MainContent.ViewModel
{
    public class SongMenuMultiSelectionViewModel : ViewModelBase
    {
        public SongMenuMultiSelectionViewModel(IEventAggregator eventAggregator
            , IRegionManager regionManager
) : base(eventAggregator, regionManager)
        {
        }

        public ICommand _closeBatchManagementCmd { get; private set; }

        public ICommand CloseBatchManagementCmd
        {
            get
            {
                if (_closeBatchManagementCmd == null)
                {
                    _closeBatchManagementCmd = new DelegateCommand(() =>
                    {
                        // Closing goes back only when the journal has an earlier entry; otherwise
                        // the command does nothing.
                        var journal = RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
                        if (journal.CanGoBack)
                        {
                            journal.GoBack();
                        }
                    }
                   );
                }
                return _closeBatchManagementCmd;
            }
        }

        private GetMusicListDetailRet _musicListDetailRet;

        public GetMusicListDetailRet MusicListDetailRet
        {
            get { return _musicListDetailRet; }
            set { SetProperty(ref _musicListDetailRet, value); }
        }

        #region Override

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            var songMenuMultiSelectionRet = navigationContext.Parameters["songMenuMultiSelection"] as GetMusicListDetailRet;
            // A null or missing parameter keeps the list held before, and since IsNavigationTarget
            // returns true, the same instance is reused across visits.
            if (songMenuMultiSelectionRet!=null)
            {
                MusicListDetailRet = songMenuMultiSelectionRet;
            }
        }

        #endregion Override
    }
}

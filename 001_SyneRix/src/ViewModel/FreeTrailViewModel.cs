/*
 * Backs FreeTrailView. Its one command hides the control by setting
 * GlobalData.FreeTrailControlVisible to Collapsed, and nothing here makes it visible again.
 */
using System.Windows;
using System.Windows.Input;
using Utilities.LogHelper;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using SharedStructure.ModelBase;

namespace SyneRix.ViewModel
{
    public class FreeTrailViewModel : ViewModelBase
    {
        public FreeTrailViewModel(IEventAggregator eventAggregator, Prism.Regions.IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
        }

        private ICommand _iknowCommand;
        public ICommand IknowCommand
        {
            get
            {
                if (_iknowCommand == null)
                {
                    // The command is created on first read and reused; with no CanExecute
                    // condition it is always enabled.
                    _iknowCommand = new DelegateCommand(() => {
                        GlobalData.FreeTrailControlVisible = Visibility.Collapsed;
                    });
                }
                return _iknowCommand;
            }
        }
    }
}

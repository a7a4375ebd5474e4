/*
 * Base for region view models that take part in Prism navigation. Because IsNavigationTarget
 * returns true, navigation reuses the existing instance, and the navigated hooks do nothing unless
 * overridden. GoBack and GoForward look up the named region's journal, store it in NavJournal, and
 * step only when the journal allows it.
 */
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace SharedStructure.RegionNavigationAware
{
    /// <summary>
    /// 实现控制导航的接口
    /// </summary>
    public class NavigationAware : BindableBase, INavigationAware
    {
        protected readonly IRegionManager RegionManager;
        protected IRegionNavigationJournal NavJournal;
        protected IEventAggregator EventAggregator;

        public NavigationAware(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            RegionManager = regionManager;
            // Reads the journal of MainContentRegion, so that region must already be registered
            // when this object is constructed.
            NavJournal = RegionManager.Regions["MainContentRegion"].NavigationService.Journal;
            EventAggregator = eventAggregator;
        }

        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// 回退
        /// </summary>
        public void GoBack(string regionName)
        {
            // Replaces NavJournal with the named region's journal, so derived classes later see
            // the journal of the last region used.
            NavJournal = RegionManager.Regions[regionName].NavigationService.Journal;
            if (NavJournal != null)
            {
                if (NavJournal.CanGoBack)
                {
                    NavJournal.GoBack();
                }
            }
        }

        /// <summary>
        /// 前进
        /// </summary>
        public void GoForward(string regionName)
        {
            NavJournal = RegionManager.Regions[regionName].NavigationService.Journal;
            if (NavJournal != null)
            {
                if (NavJournal.CanGoForward)
                {
                    NavJournal.GoForward();
                }
            }
        }
    }
}

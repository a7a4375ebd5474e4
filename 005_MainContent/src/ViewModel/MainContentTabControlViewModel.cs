/*
 * Reacts to tab changes on the album home tab control. Each switch is recorded as a page view
 * named by the tab header, and selecting the "首页" tab publishes NotificationEvent, which makes
 * NotificationViewModel reload its message list.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using SharedStructure;
using SharedStructure.ModelBase;
using SharedStructure.PubSubEvent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MainContent.ViewModel
{
    /// <summary>
    /// 专辑首页Tab
    /// </summary>
    public class MainContentTabControlViewModel : ViewModelBase
    {


        #region TabControl选项卡切换命令
        private ICommand _tabChangedCommand;
        /// <summary>
        /// TabControl选项卡切换命令
        /// </summary>
        public ICommand TabChangedCommand
        {
            get
            {
                if (_tabChangedCommand == null)
                {
                    _tabChangedCommand = new DelegateCommand<TabControl>((TabControl tab) =>
                    {
                        // If the selected item is not a TabItem, for example when tabs are
                        // generated from bound data items, nothing is recorded or published.
                        var tabItem = tab.SelectedItem as TabItem;
                        if (tabItem == null)
                        {
                            return;
                        }
                        PutPageViewRecord(tabItem.Header.ToString());

                        // The header text must match exactly, so renaming that tab in the view
                        // stops the message reload.
                        if (tabItem.Header.ToString() == "首页")
                        {
                            EventAggregator.GetEvent<NotificationEvent>().Publish();

                        }

                    });
                }
                return _tabChangedCommand;
            }
        }
        #endregion

        public MainContentTabControlViewModel(IEventAggregator eventAggregator, IRegionManager regionManager) : base(eventAggregator, regionManager)
        {
        }



        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
        }


    }
}

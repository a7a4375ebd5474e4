/*
 * Shared base holding the event aggregator and region manager for view models; BindableBase
 * supplies SetProperty change notification.
 */
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace SharedStructure.ModelBase
{
    /// <summary>
    /// 视图模型基类
    /// </summary>
    public abstract partial class ViewModelBase : BindableBase
    {
        protected IEventAggregator EventAggregator;
        /// <summary>
        /// 区域管理器
        /// </summary>
        protected IRegionManager RegionManager;
    }
}

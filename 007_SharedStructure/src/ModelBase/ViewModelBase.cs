using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace SharedStructure.ModelBase
{
    /// <summary>
    /// 视图模型基类
    /// </summary>
    public abstract class ViewModelBase : BindableBase
    {
        protected readonly IEventAggregator EventAggregator;
        /// <summary>
        /// 区域管理器
        /// </summary>
        protected readonly IRegionManager RegionManager;

        /// <summary>
        /// 存在构造注入
        /// </summary>
        /// <param name="eventAggregator"></param>
        protected ViewModelBase(IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            // Both services are only stored here, and the readonly fields cannot be reassigned
            // after construction.
            EventAggregator = eventAggregator;
            RegionManager = regionManager;
        }
    }
}

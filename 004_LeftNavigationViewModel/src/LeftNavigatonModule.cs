using LeftNavigation.View;
using Prism.Modularity;
using Prism.Regions;

namespace LeftNavigation
{
    /// <summary>
    /// Prism calls Initialize once when the module loads; it puts the left navigation panel in
    /// its region of the shell.
    /// </summary>
    public class LeftNavigatonModule : IModule
    {
        private readonly IRegionManager regionManager;

        public LeftNavigatonModule(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            regionManager.RegisterViewWithRegion("LeftNavigationRegion", typeof(LeftNavigationView));
        }
    }
}

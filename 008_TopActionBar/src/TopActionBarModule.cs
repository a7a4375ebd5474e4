using Prism.Modularity;
using Prism.Regions;
using TopActionBar.View;

namespace TopActionBar
{
    /// <summary>
    /// Prism calls Initialize once when the module loads; it puts the top bar in its region of
    /// the shell.
    /// </summary>
    public class TopActionBarModule : IModule
    {
        private readonly IRegionManager regionManager;

        public TopActionBarModule(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            regionManager.RegisterViewWithRegion("TopActionBarRegion", typeof(TopActionBarView));
        }
    }
}

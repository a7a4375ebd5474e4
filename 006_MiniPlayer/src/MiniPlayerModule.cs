using MiniPlayer.View;
using Prism.Modularity;
using Prism.Regions;

namespace MiniPlayer
{
    /// <summary>
    /// 迷你播放器模块: puts the player bar in the shell's MiniPlayerRegion.
    /// </summary>
    public class MiniPlayerModule : IModule
    {
        private readonly IRegionManager regionManager;

        public MiniPlayerModule(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            regionManager.RegisterViewWithRegion("MiniPlayerRegion", typeof(MiniPlayerView));
        }
    }
}

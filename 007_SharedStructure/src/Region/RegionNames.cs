/*
 * String constants for the four region names, so every place that registers or looks up a region
 * uses the same key.
 */
namespace SharedStructure.Region
{
    public static class RegionNames
    {
        public const string TopActionBarRegion = "TopActionBarRegion";
        public const string LeftNavigationRegion = "LeftNavigationRegion";
        public const string MainContentRegion = "MainContentRegion";
        public const string MiniPlayerRegion = "MiniPlayerRegion";
    }
}

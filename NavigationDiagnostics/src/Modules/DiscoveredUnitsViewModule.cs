/*
 * Prism module that registers DiscoveredUnitsView (discovered units list) against RegionNames.DiscoveredUnitsRegion, so the view
 * is placed into that region when the region exists.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class DiscoveredUnitsViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public DiscoveredUnitsViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.DiscoveredUnitsRegion, typeof(DiscoveredUnitsView));
        }
    }
}

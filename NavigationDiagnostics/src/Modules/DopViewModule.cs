/*
 * Prism module whose initialization registers DopView against RegionNames.DopViewRegion, so the
 * view is placed into that region when the region exists.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class DopViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public DopViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            // Registering a type rather than an instance defers creation until the region shows it
            // and lets the container supply constructor arguments.
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.DopViewRegion, typeof(DopView));
        }
    }
}

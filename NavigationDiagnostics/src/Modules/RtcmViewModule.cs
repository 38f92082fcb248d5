/*
 * Prism module whose initialization registers RtcmView with the region named by
 * RegionNames.RtcmViewRegion, so the view appears whenever that region is created.
 */
using Prism.Modularity;
using Prism.Regions;
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Views.Modules
{
    class RtcmViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public RtcmViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            // Only the type is registered, so construction is deferred and RtcmView's constructor
            // dependencies come from the container.
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.RtcmViewRegion, typeof(RtcmView));
        }
    }
}

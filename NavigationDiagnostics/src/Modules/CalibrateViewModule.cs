/*
 * Prism module that registers CalibrateView with RegionNames.CalibrationRegion during
 * initialization, so the calibration screen fills that region once it appears.
 */
using NavigationDiagnostics.Infrastructure;
using Prism.Modularity;
using Prism.Regions;

namespace NavigationDiagnostics.Views.Modules
{
    class CalibrateViewModule : IModule
    {
        private readonly IRegionViewRegistry m_regionViewRegistry;

        public CalibrateViewModule(IRegionViewRegistry regionViewRegistry)
        {
            m_regionViewRegistry = regionViewRegistry;
        }

        public void Initialize()
        {
            // Only the view type is stored here; creation waits until the region exists, and the
            // container supplies CalibrateView's constructor dependencies.
            m_regionViewRegistry.RegisterViewWithRegion(RegionNames.CalibrationRegion, typeof(CalibrateView));
        }

    }
}

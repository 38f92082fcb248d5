/*
 * Adds nothing to QualaZoSplashScreenData; App returns a new instance as its splash screen data.
 */
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Resource.Images;
using Lantedor.Themes;
using Lantedor.Windows.Data.Application;

namespace Lantedor.QualaZo.PatrollerConfigTool
{
    public sealed class PatrollerConfigToolSplashScreenData : QualaZoSplashScreenData
    {
    }
}

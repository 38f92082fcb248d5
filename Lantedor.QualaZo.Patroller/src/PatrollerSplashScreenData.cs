using Lantedor.QualaZo.Patroller.Common;

namespace Lantedor.QualaZo.Patroller
{
    /// <summary>
    /// Implementation of the SplashScreen class for QualaZo Patroller.
    /// </summary>
    public sealed class PatrollerSplashScreenData : QualaZoSplashScreenData
    {
    }
}

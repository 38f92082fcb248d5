/*
 * Converts the application's camera orientation into the one of the plate reader service
 * contract; both enums share their member names, and an orientation the contract lacks becomes None.
 */
using System;
using WcfCameraOrientationType = Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF.CameraOrientationType;

namespace Lantedor.QualaZo.Common.Helpers
{
    public static class ConvertMethods
    {
        public static WcfCameraOrientationType ConvertEnum(Enumerations.CameraOrientationType cameraOrientation)
        {
            WcfCameraOrientationType result;
            return Enum.TryParse(cameraOrientation.ToString(), out result) ? result : WcfCameraOrientationType.None;
        }
    }
}

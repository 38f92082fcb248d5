using System;

namespace Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF
{
    /// <summary>
    /// Converts the common enumerations to their plate reader service counterparts.
    /// </summary>
    public static class ConvertForPlateReaderService
    {
        /// <summary>
        /// Converts a common camera orientation to the plate reader service's, by its number (as
        /// ConvertForLpmService.ConvertEnum does for the LPM service).
        /// </summary>
        public static CameraOrientationType ConvertEnum(this Common.Enumerations.CameraOrientationType o)
        {
            return (CameraOrientationType)Enum.ToObject(typeof(CameraOrientationType), o);
        }
    }
}

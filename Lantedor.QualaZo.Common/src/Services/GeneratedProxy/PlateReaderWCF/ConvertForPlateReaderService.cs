namespace Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF
{
    /// <summary>
    /// Converts the common enumerations to their plate reader service counterparts.
    /// </summary>
    public static class ConvertForPlateReaderService
    {
        /// <summary>
        /// Converts a common camera orientation to the plate reader service's (by name, see ConvertMethods).
        /// </summary>
        public static CameraOrientationType ConvertEnum(this Common.Enumerations.CameraOrientationType o)
        {
            return Helpers.ConvertMethods.ConvertEnum(o);
        }
    }
}

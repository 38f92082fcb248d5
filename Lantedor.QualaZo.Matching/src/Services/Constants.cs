using System;

namespace Lantedor.QualaZo.Matching.Services
{
    internal static class Constants
    {
        /// <summary>
        /// This suffix is added to the plate list text file path to name the optional decrypted
        /// copy.
        /// </summary>
        public const string DecryptedPlateListFileExtension = ".dec";
        public const string CameraOrientationAttribute = "CameraOrientation";

        /// <summary>
        /// This GUID represents the value used to identify the "New Plate" list.
        /// </summary>
        public static readonly Guid NewWantedPlateListGuid = Guid.Empty;

        /// <summary>
        /// This GUID represents the value used to identify the search plate list.
        /// </summary>
        public static readonly Guid SearchPlateListGuid = new Guid("FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF");

        /// <summary>
        /// This GUID represents the value used to identify the "Shared Permit List".
        /// </summary>
        public static readonly Guid SharedPermitSearchListGuid = new Guid("7725B226-6335-4DB4-8F91-CDCD6152F097");
    }
}

namespace Lantedor.QualaZo.Patroller.Core.Sdk
{
    /// <summary>
    /// Defines read/hit tag constants use for with the SimpleHost Wcf contract.
    /// </summary>
    public static class SimpleHostDefinitions
    {
        #region TAGs ****************************************************************************

        /// <summary>Name of tag that represent Rectangle image area around plate.</summary>
        public const string TagAddress = "Address";

        /// <summary>Name of tag that represent plate attributes.</summary>
        public const string TagAttributes = "Attributes";

        /// <summary>Name of tag that represent the number of hits found.</summary>
        public const string TagQualaZoReturn = "QualaZoReturn";

        /// <summary>Name of tag that represent Camera name.</summary>
        public const string TagCameraName = "CameraName";

        /// <summary>Name of tag that represent camera source.</summary>
        public const string TagCameraSource = "CameraSource";

        /// <summary>Name of tag that represent hot list name.</summary>
        public const string TagHotlistName = "HotlistName";

        /// <summary>Name of tag that represent plate data.</summary>
        public const string TagData = "Data";

        /// <summary>Name of tag that represent read elapsed time in millisecond.</summary>
        public const string TagElapsedTime = "ElapsedTime";

        /// <summary>Name of tag that represent location'for street.</summary>
        public const string TagFromStreet = "FromStreet";

        /// <summary>Name of tag that represent heading.</summary>
        public const string TagHeading = "Heading";

        /// <summary>Hit tag.</summary>
        public const string TagHit = "Hit";

        /// <summary>Name of tag that represent hit ID.</summary>
        public const string TagHitId = "HitID";

        /// <summary>Name of tag that represent hit category.</summary>
        public const string TagHitCategory = "HitCategory";

        /// <summary>Name of tag that represent hit priority.</summary>
        public const string TagHitPriority = "HitPriority";

        /// <summary>Hits tag.</summary>
        public const string TagHits = "Hits";

        /// <summary>Hit Type tag.</summary>
        public const string TagHitType = "HitType";

        /// <summary>Name of tag that represent hotlist plate state.</summary>
        public const string TagHotlistPlateState = "HotlistPlateState";

        /// <summary>Name of tag that represent Base64 image of the plate.</summary>
        public const string TagImage = "Image";

        /// <summary>Name of tag that represent latitude.</summary>
        public const string TagLatitude = "Latitude";

        /// <summary>Name of tag that represent GPS coordinates.</summary>
        public const string TagLocation = "Location";

        /// <summary>Name of tag that represent longitude.</summary>
        public const string TagLongitude = "Longitude";

        /// <summary>Name of tag that represent matched date and time.</summary>
        public const string TagMatchedTime = "MatchedTime";

        /// <summary>Name of tag that represent plate number.</summary>
        public const string TagPlateMatched = "PlateMatched";

        /// <summary>Name of tag that represent plate number.</summary>
        public const string TagPlateNumber = "PlateNumber";

        /// <summary>The tag for Purpose for Stolen Plates</summary>
        public const string TagPurpose = "Purpose";

        /// <summary>Name of tag that represent date and time.</summary>
        public const string TagTimeStamp = "TimeStamp";

        /// <summary>Name of tag that represent location'to street.</summary>
        public const string TagToStreet = "ToStreet";

        /// <summary>Name of tag that represent unit name.</summary>
        public const string TagUnitName = "UnitName";

        /// <summary>Name of tag that represent user action.</summary>
        public const string TagUserAction = "UserAction";

        /// <summary>Name of tag that represent user name.</summary>
        public const string TagUserName = "UserName";

        /// <summary>Vehicle tag.</summary>
        public const string TagVehicle = "Vehicle";

        #endregion
    }
}

namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Enum describing the type of data being offloaded from one side to another.
    /// </summary>
    public enum OffloadDataType : byte
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Patroller position type.
        /// </summary>
        PatrollerPosition = 1,

        /// <summary>
        /// Read type.
        /// </summary>
        Read = 2,

        /// <summary>
        /// HitALERT type.
        /// </summary>
        Hit = 3,

        /// <summary>
        /// User has logged in the application
        /// </summary>
        UserLogin = 4,

        /// <summary>
        /// Unknown data type.
        /// </summary>
        OffloadDataTypeUnknown = 5
    }
}

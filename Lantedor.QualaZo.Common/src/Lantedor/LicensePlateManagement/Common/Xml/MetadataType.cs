namespace Lantedor.LicensePlateManagement.Common.Xml
{
    /// <summary>
    /// Describes the type of file that is associated to the metadata file.
    /// </summary>
    public enum MetadataType
    {
        /// <summary>
        /// Hit.
        /// </summary>
        Hit = 0,

        /// <summary>
        /// Read.
        /// </summary>
        Read = 1
    }
}

namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Enforcement types.
    /// </summary>
    public enum EnforcementType
    {
        /// <summary>
        /// Enforcement valid for the current parking spot only.
        /// </summary>
        SamePosition = 0,

        /// <summary>
        /// Enforcement valid for the block face.
        /// </summary>
        BlockFace = 1,

        /// <summary>
        /// Enforcement valid in a district.
        /// </summary>
        District = 2
    }
}

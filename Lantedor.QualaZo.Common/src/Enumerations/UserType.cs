namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// User IP Type
    /// </summary>
    public enum UserType
    {
        /// <summary>
        /// Used for web spa SecurityCenter patroller sessions
        /// </summary>
        SecurityCenter = 1,

        /// <summary>
        /// Used for Cloud to Cloud or SC to Cloud patroller sessions
        /// </summary>
        Cloud = 2,

        /// <summary>
        /// Used for Windows domain users validated with Active Directory
        /// </summary>
        ActiveDirectory = 3
    }
}

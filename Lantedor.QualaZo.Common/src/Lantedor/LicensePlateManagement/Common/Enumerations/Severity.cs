namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Enumerated severity levels.
    /// </summary>
    [Lantedor.Obfuscation.DontRenameEnumerationMembers]
    public enum Severity
    {
        /// <summary>
        /// Error.
        /// </summary>
        Error = 0,

        /// <summary>
        /// Warning.
        /// </summary>
        Warning = 1,

        /// <summary>
        /// Information.
        /// </summary>
        Information = 2,
        /// <summary>
        /// Alert.
        /// </summary>
        Alert = 3,
        /// <summary>
        /// Other.
        /// </summary>
        Other = 4
    }
}

/*
 * Names kinds of regular-expression checks with explicit integer values.
 */
namespace QualaZo.Common.Utilities.RegexUtilities
{
    /// <summary>
    /// Types of regex
    /// </summary>
    public enum RegexType
    {
        /// <summary>
        /// Zero, so an unset RegexType field reads as None.
        /// </summary>
        None = 0,
        NonNegativeInt = 1,
        Int = 2,
        LettersOnly = 3,
        TimeFormat = 4,
        Ftp = 5,
        Http = 6,
        FolderPath = 7,
        FilePath = 8
    }
}

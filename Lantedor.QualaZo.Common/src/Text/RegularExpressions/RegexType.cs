/*
 * Names the predefined regular-expression kinds; with no explicit values, the members number
 * upward from None at zero in source order.
 */
namespace Lantedor.QualaZo.Common.Text.RegularExpressions
{
    /// <summary>
    /// Predefined Regex specific to Sentinel.
    /// </summary>
    public enum RegexType
    {
        None,
        NonNegativeInt,
        Int,
        IPv4,
        LettersOnly,
        TimeFormat,
        Ftp,
        Http,
        FolderPath,
        FilePath,
        Drive,
        Lower,
        LowerCaseAlphaPattern,
        AlphaNumericPattern,
        AuxInput,
        /// <summary>
        /// A path.
        /// </summary>
        Path
    }
}

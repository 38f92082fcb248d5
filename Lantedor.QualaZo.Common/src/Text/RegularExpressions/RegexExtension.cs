using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Lantedor.QualaZo.Common.Text.RegularExpressions;

/// <summary>
/// Class to help regular expression validation.
/// </summary>
public static class RegexExtension
{
    #region Fields
    
    /// <summary>
    /// Both cached patterns are built lazily at first use and then reused.
    /// </summary>
    private static Regex s_alphaNumericPattern;
    private static Regex s_lowerAlphaPattern;
    #endregion
    
    /// <summary>
	/// Validates the specified aux input.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <returns>True if the value is a valid aux input.</returns>
	private static bool IsAuxInput(string value)
	{
		// Exactly one character from a, A, b or B matches.
		var regex = new Regex("^[aAbB]{1}$");
		return regex.IsMatch(value);
	}

	/// <summary>
	/// Validates the specified drive name.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <returns>True if the value is a valid drive name.</returns>
	private static bool IsDrive(string value)
	{
		// Only a bare drive root with a trailing backslash matches, such as "C:\".
		return Regex.IsMatch(value, @"^[a-zA-Z]:\\$");
	}

	/// <summary>
	/// Validates the specified file path.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <returns>True if the value is a file path.</returns>
	private static bool IsFilePath(string value)
	{
		// The "." before the extension matches only a literal dot.
		var regex = new Regex(@"^[A-Za-z]{1}:(\\{1}[^\\/|:*?<>""]+)+\.[a-zA-Z]+$");
		return regex.IsMatch(value);
	}

	/// <summary>
	/// Validates the specified folder path.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <returns>True if the value is a folder path.</returns>
	private static bool IsFolderPath(string value)
	{
		// A folder path needs at least one segment and must end with a backslash, so "C:\" alone
		// fails.
		var regex = new Regex(@"^[A-Za-z]{1}:(\\{1}[^\\/|:*?<>""]+)+\\$");
		return regex.IsMatch(value);
	}

    /// <summary>
    /// Validates the specified ftp url
    /// </summary>
    /// <param name="value">value</param>
    /// <returns>True if the value is a ftp url.</returns>
    private static bool IsFtp(string value)
    {
        // The host needs at least three characters before the final dot and a top-level part of
        // two or more letters.
        var regex = new Regex(@"^(ftp://){1}([A-Za-z0-9][A-Za-z0-9\-\.]+[A-Za-z0-9]\.[A-Za-z]{2,})+$");
        return regex.IsMatch(value);
    }

    /// <summary>	
    /// Validates the specified http url
    /// </summary>
    /// <param name="value">value</param>
    /// <returns>True if the value is a http url.</returns>	
    private static bool IsHttp(string value)
    {
        // The scheme may be left out; "\43-\176" is an octal range that allows any trailing
        // printable text.
        var regex = new Regex(@"^(http://|https://){0,1}[A-Za-z0-9][A-Za-z0-9\-\.]+[A-Za-z0-9]\.[A-Za-z]{2,}[\43-\176]*$");
        return regex.IsMatch(value);
    }

    /// <summary>
    /// Validates the specified integer.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <returns>True if the value is a valid integer.</returns>
    private static bool IsInt(string value)
    {
        // One optional leading minus is allowed; no range check is made, so overlong digit strings
        // still match.
        var regex = new Regex(@"^-{0,1}[0-9]+$");
        return regex.IsMatch(value);
    }

    /// <summary>	
    /// Validates the specified IPv4 address.	
    /// </summary>	
    /// <param name="value">Value.</param>
    /// <returns>True if the value is a valid IPv4 address.</returns>	
    private static bool IsIPv4(string value)
    {
        IPAddress ip;
        if (!IPAddress.TryParse(value, out ip))
            return false;
        // TryParse also accepts IPv6, so only InterNetwork results count.
        return ip.AddressFamily == AddressFamily.InterNetwork;
    }

    /// <summary>
    /// Validates if the specified value contains only letters.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <returns>True if the string values is only letters.</returns>
    private static bool IsLettersOnly(string value)
    {
        var regex = new Regex(@"^[a-zA-Z]+$");
        return regex.IsMatch(value);
    }

    /// <summary>	
    /// Validates the specified value contains only lower case alpha or not.	
    /// </summary>	
    /// <param name="value">Value.</param>
    /// <returns>True if the string values is only lower alpha pattern.</returns>	
    private static bool IsLowerCaseAlphaPattern(string value)
    {
        // The pattern is anchored and matches only when every character is from a to z.
        if (s_lowerAlphaPattern == null)
        {
            s_lowerAlphaPattern = new Regex("^[a-z]+$", RegexOptions.Compiled);
        }
        return s_lowerAlphaPattern.IsMatch(value);
    }

    /// <summary>
    /// Validates the specified non negative integer value.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <returns>True if the value is a non negative integer.</returns>
    private static bool IsNonNegativeInt(string value)
    {
        // Leading zeros are allowed and no value limit applies.
        var regex = new Regex(@"^[0-9]+$");
        return regex.IsMatch(value);
    }

    /// <summary>
    /// Validates the specified the time.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <returns>True if the value is a valid time ex. 13:15:25</returns>
    private static bool IsTimeFormat(string value)
    {
        // Hours 00 to 23 with two-digit minutes and seconds.
        var regex = new Regex(@"^([01]\d|20|21|22|23):([0-5]\d):([0-5]\d)$");
        return regex.IsMatch(value);
    }

    /// <summary>	
    /// Validates the specified value comply to the provided regular expression type.	
    /// </summary>	
    /// <param name="value">Value.</param>
    /// <param name="regularExpressionType">Regular expression type.</param>
    /// <returns>returns true if value matches the regex type.</returns>	
    public static bool IsValidExpression(RegexType regularExpressionType, string value)
    {
        // None and any unlisted type both return true, so an unknown type always passes.
        switch (regularExpressionType)
        {
            case RegexType.None:
                return true;
            case RegexType.Drive:
                return IsDrive(value);
            case RegexType.NonNegativeInt:
                return IsNonNegativeInt(value);
            case RegexType.Int:
                return IsInt(value);
            case RegexType.LettersOnly:
                return IsLettersOnly(value);
            case RegexType.TimeFormat:
                return IsTimeFormat(value);
            case RegexType.Ftp:
                return IsFtp(value);
            case RegexType.Http:
                return IsHttp(value);
            case RegexType.FolderPath:
                return IsFolderPath(value);
            case RegexType.FilePath:
                return IsFilePath(value);
            case RegexType.LowerCaseAlphaPattern:
                return IsLowerCaseAlphaPattern(value);
            case RegexType.AlphaNumericPattern:
                return IsAlphaNumericPattern(value);
            case RegexType.IPv4:
                return IsIPv4(value);
            case RegexType.AuxInput:
                return IsAuxInput(value);
            default:
                return true;
        }
    }

    /// <summary>
    /// Validates if the value starts with Alpha numeric.
    /// </summary>
    /// <param name="value">Value.</param>
    /// <returns>True if the string values starts with an alpha numeric.</returns>
    private static bool IsAlphaNumericPattern(string value)
    {
        if (s_alphaNumericPattern == null)
        {
            // Only the first character is tested; the rest of the value may be anything.
            s_alphaNumericPattern = new Regex(@"^[A-Za-z0-9]", RegexOptions.Compiled);
        }
        return s_alphaNumericPattern.IsMatch(value);
    }
}

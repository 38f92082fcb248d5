using System;
using System.Text;

namespace Lantedor.QualaZo.Common.Text;

/// <summary>
/// Utility class for obfuscation.
/// </summary>
public static class Obfuscation
{
	/// <summary>
	/// Replaces any alphanumeric character with an asterisk.
	/// </summary>
	/// <param name="input">The input string to obfuscate.</param>
	/// <returns>The obfuscated string.</returns>
	public static string ObfuscateAlphanumericCharacters(string input)
	{
		// Early out if the input is null.
		if (string.IsNullOrEmpty(input))
		{
			// Null comes back as null and empty as empty, never as a masked string.
			return input;
		}
		// Allocate the buffer the size of the input string.
		var result = new StringBuilder(input.Length);
		// Letters and digits of any script become "*" while spaces and punctuation stay, so "AB-12
		// 3" becomes "**-** *".
		foreach (var letter in input)
		{
			// If it's not a digit or letter we don't obfuscate it.
			result.Append(Char.IsLetterOrDigit(letter) ? "*" : letter.ToString());
		}

		return result.ToString();
	}

    /// <summary>
    /// Replaces the entire string with asterisks.
    /// </summary>
    /// <param name="input">The string to obfuscate.</param>
    /// <returns>The obfuscated string.</returns>
    public static string ObfuscateString(this string input)
	{
		// Early out if the input is null.
		if (string.IsNullOrEmpty(input))
		{
			// Null comes back as null and empty as empty.
			return input;
		}
		// Allocate the buffer the size of the input string.
		var result = new StringBuilder(input.Length);

		// The output keeps the input length, so "ABC" becomes "***".
		for (var i = 0; i < input.Length; ++i)
		{
			result.Append("*");
		}

		return result.ToString();
	}
}

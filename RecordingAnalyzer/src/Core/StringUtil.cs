/*
 * Splits a string on whitespace while keeping double-quoted phrases together, and returns them
 * without their quotes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace RecordingAnalyzer.Core
{
	public class StringUtil
	{
		public static String[] SplitSpaceSeparatedList(String input)
		{
			// Example: a "b c" d yields a, b c and d.
			Regex regex = new Regex(@"(?:\""(?<name>.+?)\""|(?<name>\S+))\s*");
			return regex.Matches(input).Cast<Match>().Select(m => m.Groups["name"].Value).ToArray();
		}
	}
}

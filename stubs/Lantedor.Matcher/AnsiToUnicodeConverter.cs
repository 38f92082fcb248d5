// Stand-in for the maker's Lantedor.Matcher.Text.Encoding.AnsiToUnicodeConverter: tells which
// scripts a plate is written in, and keeps Thai plates readable by separating their characters.
using System.Text;

namespace Lantedor.Matcher.Text.Encoding
{
    public static class AnsiToUnicodeConverter
    {
        public const char ZeroWidthNonJoiner = '\u200C';

        /// <summary>
        /// The scripts of the plate's letters. Digits belong to every script, so a plate of digits
        /// only (or an empty one, as a search by state alone gives) is Latin. With
        /// <paramref name="unambiguous"/>, any character outside the known scripts (a wildcard, a
        /// symbol) makes the plate None; otherwise such characters are ignored.
        /// </summary>
        public static MatcherCharacterSet GetCharacterSet(string plateNumber, bool unambiguous)
        {
            if (plateNumber == null)
            {
                return MatcherCharacterSet.None;
            }

            var result = MatcherCharacterSet.None;
            foreach (var c in plateNumber)
            {
                if (c == ZeroWidthNonJoiner || char.IsDigit(c) || c == ' ' || c == '-')
                {
                    continue;
                }

                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                {
                    result |= MatcherCharacterSet.Latin;
                }
                else if (c >= '\u0400' && c <= '\u04FF')
                {
                    result |= MatcherCharacterSet.Cyrillic;
                }
                else if (c >= '\u0E00' && c <= '\u0E7F')
                {
                    result |= MatcherCharacterSet.Thai;
                }
                else if (unambiguous)
                {
                    return MatcherCharacterSet.None;
                }
            }

            return result == MatcherCharacterSet.None ? MatcherCharacterSet.Latin : result;
        }

        /// <summary>
        /// Puts a zero-width non-joiner between two Thai characters so that they are shown apart;
        /// a plate without Thai characters comes back unchanged.
        /// </summary>
        public static string AddZeroWidthNonJoiner(string plateNumber)
        {
            if (string.IsNullOrEmpty(plateNumber) || (GetCharacterSet(plateNumber, false) & MatcherCharacterSet.Thai) == 0)
            {
                return plateNumber;
            }

            var builder = new StringBuilder();
            for (var i = 0; i < plateNumber.Length; i++)
            {
                builder.Append(plateNumber[i]);
                if (i + 1 < plateNumber.Length && IsThai(plateNumber[i]) && IsThai(plateNumber[i + 1]))
                {
                    builder.Append(ZeroWidthNonJoiner);
                }
            }

            return builder.ToString();
        }

        private static bool IsThai(char c)
        {
            return c >= '\u0E00' && c <= '\u0E7F';
        }
    }
}

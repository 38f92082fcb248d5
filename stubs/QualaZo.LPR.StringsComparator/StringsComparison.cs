// Stand-in for the plate-recognition engine's QualaZo.LPR.StringsComparator: plate strings compared
// by edit distance, counting OCR-equivalent substitutions apart.
using System;
using System.Collections.Generic;

namespace QualaZo.LPR.StringsComparator
{
    /// <summary>
    /// Compares two plate strings by edit distance. A substitution between two characters of the
    /// same OCR-equivalent group (for example "0" and "O" in "0ODQ") counts as an OCR difference;
    /// any other substitution, insertion or deletion counts as a plain difference.
    /// </summary>
    public class StringsComparison
    {
        readonly Dictionary<char, int> m_ocrGroupOfCharacter = new Dictionary<char, int>();

        /// <summary>
        /// Each string is one group of characters that OCR confuses with one another.
        /// </summary>
        public StringsComparison(string[] ocrEquivalents)
        {
            if (ocrEquivalents == null)
                return;

            for (int group = 0; group < ocrEquivalents.Length; ++group)
            {
                foreach (char character in ocrEquivalents[group] ?? "")
                    m_ocrGroupOfCharacter[character] = group;
            }
        }

        /// <summary>
        /// Aligns the strings with the fewest plain differences, then the fewest OCR differences.
        /// Identical strings give (0, 0). A null string compares as an empty one.
        /// </summary>
        public void Compare(string a, string b, out int differences, out int ocrDifferences)
        {
            a = a ?? "";
            b = b ?? "";

            // Each cell holds the best (differences, ocrDifferences) pair for the prefixes a[..i]
            // and b[..j].
            int[,] plain = new int[a.Length + 1, b.Length + 1];
            int[,] ocr = new int[a.Length + 1, b.Length + 1];
            for (int i = 0; i <= a.Length; ++i)
                plain[i, 0] = i;
            for (int j = 0; j <= b.Length; ++j)
                plain[0, j] = j;

            for (int i = 1; i <= a.Length; ++i)
            {
                for (int j = 1; j <= b.Length; ++j)
                {
                    char ca = a[i - 1];
                    char cb = b[j - 1];
                    int bestPlain = plain[i - 1, j - 1];
                    int bestOcr = ocr[i - 1, j - 1];
                    if (ca != cb)
                    {
                        if (AreOcrEquivalent(ca, cb))
                            ++bestOcr;
                        else
                            ++bestPlain;
                    }

                    Keep(ref bestPlain, ref bestOcr, plain[i - 1, j] + 1, ocr[i - 1, j]);
                    Keep(ref bestPlain, ref bestOcr, plain[i, j - 1] + 1, ocr[i, j - 1]);
                    plain[i, j] = bestPlain;
                    ocr[i, j] = bestOcr;
                }
            }

            differences = plain[a.Length, b.Length];
            ocrDifferences = ocr[a.Length, b.Length];
        }

        bool AreOcrEquivalent(char a, char b)
        {
            return m_ocrGroupOfCharacter.TryGetValue(a, out int groupA)
                && m_ocrGroupOfCharacter.TryGetValue(b, out int groupB)
                && groupA == groupB;
        }

        static void Keep(ref int bestPlain, ref int bestOcr, int plain, int ocr)
        {
            if (plain < bestPlain || (plain == bestPlain && ocr < bestOcr))
            {
                bestPlain = plain;
                bestOcr = ocr;
            }
        }
    }
}

using System;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    public static class Extensions
    {
        /// <summary>
        /// Find the index of a byte sequence in another byte array.
        /// </summary>
        /// <param name="buff">The byte array to search in.</param>
        /// <param name="search">The byte array for which to search.</param>
        /// <returns>The index or -1 if not found.</returns>
        public static int Find(this byte[] buff, byte[] search)
        {
            return Find(buff, buff.Length, search);
        }

        /// <summary>
        /// Find the index of a byte sequence in another byte array.
        /// </summary>
        /// <param name="buff">The byte array to search in.</param>
        /// <param name="length">The number of valid bytes in <paramref name="buff"/>.</param>
        /// <param name="search">The byte array for which to search.</param>
        /// <returns>The index or -1 if not found.</returns>
        public static int Find(this byte[] buff, int length, byte[] search)
        {
            // An empty pattern counts as not found, never as a match at index 0.
            if (search.Length == 0) { return -1; }
            // A single byte needs no inner comparison, so a plain IndexOf within the valid length
            // is enough.
            if (search.Length == 1) { return Array.IndexOf(buff, search[0], 0, length); }
            // Jumps to each occurrence of the first byte and stops once the pattern can no longer
            // fit before length; e.g. length 10 and a 3-byte pattern allow starts 0 to 7.
            for (var i = Array.IndexOf(buff, search[0], 0, length); i >= 0 && i <= (length - search.Length); i = Array.IndexOf(buff, search[0], i + 1, length - (i + 1)))
            {
                var j = 1;
                for (; j < search.Length; j++)
                {
                    // The loop bound keeps i + j below length, so bytes past the valid region are
                    // never read.
                    if (buff[i + j] != search[j]) { break; }
                }

                if (j == search.Length) { return i; }
            }

            return -1;
        }
    }
}

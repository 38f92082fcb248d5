/*
 * Compares strings by exact ordinal equality, with hashing given to string.GetHashCode, which
 * agrees with ordinal equality.
 */
using System.Collections.Generic;

namespace Lantedor.QualaZo.Matching.Services
{
    internal sealed class OcrEquivalenceEqualityComparer : IEqualityComparer<string>
    {
        #region IEqualityComparer implementation
        public bool Equals(string x, string y)
        {
            // We always use Ordinal.
            return string.Equals(x, y, System.StringComparison.Ordinal);
        }

        public int GetHashCode(string obj)
        {
            // A null argument throws here.
            return obj.GetHashCode();
        }
        #endregion
    }
}

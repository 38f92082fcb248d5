// Stand-in for the maker's Lantedor.Utils conversion helpers: only the byte-array to Base64 text
// conversion that the patroller's SDK host calls.
using System;

namespace Lantedor.Utils
{
    public static class Conversions
    {
        public static string bytes2stringBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }
    }
}

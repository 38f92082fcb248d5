// Stand-in for Lantedor.Zip (the maker's compression helpers): GZip decompression of the packets
// the Gateway sends, done for real with System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace Lantedor.Zip
{
    public static class GZipHelpers
    {
        /// <summary>Decompresses GZip data.</summary>
        public static byte[] DecompressBytesToBytes(byte[] compressed)
        {
            using (var input = new GZipStream(new MemoryStream(compressed), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}

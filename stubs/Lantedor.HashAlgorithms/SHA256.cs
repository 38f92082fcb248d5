// Stand-in for the maker's Lantedor.HashAlgorithms: a hash interface with a SHA-256 implementation
// over the framework's SHA256.
using System.Linq;

namespace Lantedor.HashAlgorithms
{
    public partial interface IHash
    {
        byte[] ComputeHash(byte[] data);

        bool VerifyHash(byte[] data, byte[] hash);
    }

    public partial class SHA256 : IHash
    {
        public byte[] ComputeHash(byte[] data)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                return sha.ComputeHash(data);
            }
        }

        /// <summary>True when data hashes to hash; false for null data or hash.</summary>
        public bool VerifyHash(byte[] data, byte[] hash)
        {
            if (data == null || hash == null)
                return false;
            return ComputeHash(data).SequenceEqual(hash);
        }
    }
}

// Stand-in for Lantedor.Security.Cryptography (the maker's password library): the preferred password
// handler that turns a plain password into the salted SHA-256 form "salt:hash" (both Base64) stored
// in the users table.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Lantedor.Security.Cryptography.PasswordHandler
{
    public sealed class PasswordHandler
    {
        private const int SaltSize = 16;

        public static PasswordHandler PreferredHandler { get; } = new PasswordHandler();

        public string Encrypt(string password)
        {
            byte[] salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Hash(salt, password));
        }

        internal static byte[] Hash(byte[] salt, string password)
        {
            byte[] text = Encoding.UTF8.GetBytes(password ?? string.Empty);
            byte[] input = new byte[salt.Length + text.Length];
            Buffer.BlockCopy(salt, 0, input, 0, salt.Length);
            Buffer.BlockCopy(text, 0, input, salt.Length, text.Length);
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(input);
            }
        }
    }
}

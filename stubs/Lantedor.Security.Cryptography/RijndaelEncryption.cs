// Stand-in for the maker's Lantedor.Security.Cryptography.RijndaelEncryption: Rijndael (AES, CBC)
// encryption of text with a key and an initialization vector given as text; the result is Base64.
// The key is the SHA-256 of the key text and the vector the first 16 bytes of the SHA-256 of the
// vector text.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Lantedor.Security.Cryptography
{
    public class RijndaelEncryption
    {
        private readonly byte[] m_key;
        private readonly byte[] m_iv;

        public RijndaelEncryption(string key, string iv)
        {
            using (var sha = SHA256.Create())
            {
                m_key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                m_iv = new byte[16];
                Array.Copy(sha.ComputeHash(Encoding.UTF8.GetBytes(iv)), m_iv, m_iv.Length);
            }
        }

        public string Encrypt(string text)
        {
            using (var rijndael = new RijndaelManaged { Key = m_key, IV = m_iv, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            using (var encryptor = rijndael.CreateEncryptor())
            {
                var plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }
}

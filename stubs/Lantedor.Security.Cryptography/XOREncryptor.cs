// Stand-in for the maker's Lantedor.Security.Cryptography.XOREncryptor: each character of the text
// XORed with the key's characters in turn (the same call with the same key gives the text back).
using System.Text;

namespace Lantedor.Security.Cryptography
{
    public static class XOREncryptor
    {
        public static string Encrypt(string text, string key)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(key))
            {
                return text;
            }

            var builder = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                builder.Append((char)(text[i] ^ key[i % key.Length]));
            }

            return builder.ToString();
        }
    }
}

// Stand-in for Lantedor.Security.Cryptography (the maker's password library): CryptoHelper checks a
// plain password against the stored "salt:hash" form that PasswordHandler writes; a stored value
// that is not in that form is reported as a SecurityBreachException.
using System;
using System.Linq;
using Lantedor.Security.Cryptography.PasswordHandler;

namespace Lantedor.Security.Cryptography
{
    public class SecurityBreachException : Exception
    {
        public SecurityBreachException(string message)
            : base(message)
        {
        }
    }

    public static class CryptoHelper
    {
        public static bool IsKnownMatch(string password, string storedPassword)
        {
            var parts = (storedPassword ?? string.Empty).Split(':');
            byte[] salt;
            byte[] hash;
            try
            {
                if (parts.Length != 2) throw new FormatException();
                salt = Convert.FromBase64String(parts[0]);
                hash = Convert.FromBase64String(parts[1]);
            }
            catch (FormatException)
            {
                throw new SecurityBreachException("The stored password is not in the expected form.");
            }

            return PasswordHandler.PasswordHandler.Hash(salt, password).SequenceEqual(hash);
        }
    }
}

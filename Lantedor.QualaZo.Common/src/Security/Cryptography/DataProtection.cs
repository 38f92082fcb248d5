using System;
using System.Security.Cryptography;
using System.Text;

namespace Lantedor.QualaZo.Common.Security.Cryptography
{
    /// <summary>
    ///  Provides the ability to encrypt and decrypt data using the DPAPI API.
    /// </summary>
    public class DataProtection
    {
        #region Member Variables
        private readonly byte[] _additionalEntropy;
        #endregion

        #region Construction
        /// <summary>
        /// Construct the data protection object with additional entropy.
        /// </summary>
        /// <param name="entropyData">The entropy data to use.</param>
        public DataProtection(byte[] entropyData)
        {
            Guard.ArgumentNotNull(entropyData, "entropyData");

            _additionalEntropy = entropyData;
        }

        /// <summary>
        /// Construct the data protection with no additional entropy.
        /// </summary>
        public DataProtection()
        {
            _additionalEntropy = null;
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Protects the data for the current machine.
        /// </summary>
        /// <param name="data">The string to be protected.</param>
        /// <returns>The protected version of that string encoded as a base64 string.</returns>
        public string ProtectForMachine(string data)
        {
            Guard.ArgumentNotNull(data, "data");

            byte[] dataBytes = Encoding.Unicode.GetBytes(data);
            
            // Encrypt the data.
            byte[] cipherBytes = ProtectedData.Protect(dataBytes, _additionalEntropy, DataProtectionScope.LocalMachine);

            // Return as a string.
            string cipherString = Convert.ToBase64String(cipherBytes);

            return cipherString;
        }

        /// <summary>
        /// Protects the data for the current user.
        /// </summary>
        /// <param name="data">The string to be protected.</param>
        /// <returns>The protected version of that string encoded as a base64 string.</returns>
        public string ProtectForUser(string data)
        {
            Guard.ArgumentNotNull(data, "data");

            byte[] dataBytes = Encoding.Unicode.GetBytes(data);

            // Encrypt the data.
            byte[] cipherBytes = ProtectedData.Protect(dataBytes, _additionalEntropy, DataProtectionScope.CurrentUser);

            // Return as string.
            string cipherString = Convert.ToBase64String(cipherBytes);

            return cipherString;
        }

        /// <summary>
        /// Unprotects the data for the current machine.
        /// </summary>
        /// <param name="data">The data to be unprotected.</param>
        /// <returns>Unprotected original data as a string.</returns>
        public string UnprotectForMachine(string data)
        {
            Guard.ArgumentNotNull(data, "data");

            // Convert to bytes.
            byte[] cypherBytes = Convert.FromBase64String(data);

            // Decrypt the encrypted data.
            byte[] dataBytes = ProtectedData.Unprotect(cypherBytes,_additionalEntropy, DataProtectionScope.LocalMachine);
            
            // Return the decoded result.
            string dataString = Encoding.Unicode.GetString(dataBytes);

            return dataString;
        }

        /// <summary>
        /// Unprotects the data for the current user.
        /// </summary>
        /// <param name="data">The data to be unprotected.</param>
        /// <returns>Unprotected original data as a string.</returns>
        public string UnprotectForUser(string data)
        {
            Guard.ArgumentNotNull(data, "data" );

            byte[] cypherBytes = Convert.FromBase64String(data);

            byte[] dataBytes = ProtectedData.Unprotect(cypherBytes, _additionalEntropy, DataProtectionScope.CurrentUser);

            // Store result.
            string dataString = Encoding.Unicode.GetString(dataBytes);

            return dataString;
        }
        #endregion
    }
}

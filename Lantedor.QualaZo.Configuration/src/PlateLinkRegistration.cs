using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;

namespace Lantedor.QualaZo.Configuration
{
    /// <summary>
    /// The registration of a patroller to PlateLink: its private key, kept in the machine key
    /// store under a container named after the registration id, and the registration settings.
    /// </summary>
    public class PlateLinkRegistration
    {
        /// <summary>Configuration file that holds the PlateLink settings.</summary>
        public const string ConfigurationFileName = "Lantedor.QualaZo.Configuration.config";

        /// <summary>Setting holding the id under which the patroller registered.</summary>
        public const string RegistrationIdKey = "Hit.DataSharing.RegistrationId";

        /// <summary>Prefix of the key container of a registration.</summary>
        public const string KeyContainerPrefix = "PlateLink.";

        /// <summary>
        /// Deletes the private key of the patroller's registration from the key store, then empties
        /// the registration id in the configuration of <paramref name="patrollerDirectory"/>.
        /// </summary>
        /// <returns>False when the private key could not be deleted (the settings are reset anyway).</returns>
        public bool ClearAndResetSettings(string patrollerDirectory)
        {
            var configurationFile = Path.Combine(patrollerDirectory, ConfigurationFileName);
            if (!File.Exists(configurationFile))
            {
                return true;
            }

            var doc = new XmlDocument();
            doc.Load(configurationFile);
            var registrationId = doc.SelectSingleNode("//add[@key='" + RegistrationIdKey + "']") as XmlElement;
            if (registrationId == null || string.IsNullOrEmpty(registrationId.GetAttribute("value")))
            {
                return true;
            }

            var keyCleared = DeleteKey(KeyContainerPrefix + registrationId.GetAttribute("value"));

            registrationId.SetAttribute("value", string.Empty);
            doc.SaveAtomically(configurationFile, ".new.tmp");

            return keyCleared;
        }

        /// <summary>
        /// Removes a key container of the machine store; a container that does not exist counts as removed.
        /// </summary>
        private static bool DeleteKey(string keyContainerName)
        {
            var parameters = new CspParameters
            {
                KeyContainerName = keyContainerName,
                Flags = CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseExistingKey
            };

            try
            {
                using (var rsa = new RSACryptoServiceProvider(parameters))
                {
                    rsa.PersistKeyInCsp = false;
                    rsa.Clear();
                }
                return true;
            }
            catch (CryptographicException)
            {
                // No such container: nothing to clear.
                return !KeyExists(parameters);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool KeyExists(CspParameters parameters)
        {
            try
            {
                using (new RSACryptoServiceProvider(parameters))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

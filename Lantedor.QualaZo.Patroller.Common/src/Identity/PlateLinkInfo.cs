namespace Lantedor.QualaZo.Patroller.Common.Identity
{
    /// <summary>
    /// What a patroller registered to PlateLink signs in with: the STS address and the id under
    /// which it registered (its private key is kept under a container named after that id).
    /// </summary>
    public class PlateLinkInfo
    {
        /// <summary>
        /// Creates the sign-in information of a registration.
        /// </summary>
        public PlateLinkInfo(string stsUri, string registrationId)
        {
            StsUri = stsUri ?? string.Empty;
            RegistrationId = registrationId ?? string.Empty;
        }

        /// <summary>
        /// Address of the PlateLink STS.
        /// </summary>
        public string StsUri { get; }

        /// <summary>
        /// Id under which the patroller registered to PlateLink; also its client id at the STS.
        /// </summary>
        public string RegistrationId { get; }

        /// <summary>
        /// True when both the STS address and the registration id are known.
        /// </summary>
        public bool IsRegistered => !string.IsNullOrEmpty(StsUri) && !string.IsNullOrEmpty(RegistrationId);
    }
}

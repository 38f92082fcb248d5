using System.Runtime.Serialization;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Represents an access token to allow acces to a specific blob in Azure.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    public sealed class BlobEntityWithSas
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the blob.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the rest api SAS of the blob.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Sas { get; set; }

        /// <summary>
        /// Gets or sets the Uri of the blob.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Uri { get; set; }

        #endregion
    }
}

using Newtonsoft.Json;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Client.Generated.Models
{
    /// <summary>
    /// Sent to Provision. The connection string travels in the request body and should not be
    /// logged.
    /// </summary>
    public class ProvisionTenantModel
    {
        /// <summary>
        /// Initializes a new instance of the ProvisionTenantModel class.
        /// </summary>
        public ProvisionTenantModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProvisionTenantModel class.
        /// </summary>
        public ProvisionTenantModel(string connectionString = default(string), string tenantId = default(string))
        {
            ConnectionString = connectionString;
            TenantId = tenantId;
        }

        [JsonProperty(PropertyName = "connectionString")]
        public string ConnectionString { get; set; }

        [JsonProperty(PropertyName = "tenantId")]
        public string TenantId { get; set; }

    }
}

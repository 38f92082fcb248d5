using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;

namespace Lantedor.QualaZo.CurbSense.ValueObjects
{
    /// <summary>
    /// A read loaded from the database with the model sent for it to the Curb Sense service.
    /// </summary>
    public class ReadUploadInfo
    {
        public Vehicle Read { get; set; }

        public ReadModel ReadModel { get; set; }
    }
}

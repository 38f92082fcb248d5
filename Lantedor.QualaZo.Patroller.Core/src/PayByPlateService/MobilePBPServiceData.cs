// Data contracts of IMobilePBPService (IMobilePBPService.cs), written from their use by the
// pay-by-plate context: the plates and permit hits sent, and the results the service returns.
namespace Lantedor.QualaZo.Patroller.Core.PayByPlateService
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A plate as the service looks it up.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="Plate")]
    public partial class Plate
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PlateNumber { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RegionName { get; set; }
    }

    /// <summary>
    /// A permit hit to validate: the permit list entity and the plate that raised it.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="PermitHit")]
    public partial class PermitHit
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Entity { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Plate Plate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Plate[] SharedPermitHitPlates { get; set; }
    }

    /// <summary>
    /// The validity of one permit hit.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="IsPermitHitsValidResult")]
    public partial class IsPermitHitsValidResult
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PermitHit PermitHit { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LastChanceLookupResult Result { get; set; }
    }

    /// <summary>
    /// A permit of the synchronized entity.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="PermitKey")]
    public partial class PermitKey
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PermitId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PermitName { get; set; }
    }

    /// <summary>
    /// The result of a plate data synchronization: one result per permit of the entity.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="PlateDataSyncResult")]
    public partial class PlateDataSyncResult
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CouldNotLocateEntity { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Dictionary<PermitKey, PermitSyncResult> PermitSyncResults { get; set; }
    }
}

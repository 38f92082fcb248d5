using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// HitRead for project
    /// </summary>
    public sealed class HitRead
    {
        /// <summary>
        /// Most of these properties have no behaviour of their own and simply carry hit data
        /// between components.
        /// </summary>
        public string AcceptReason { get; set; }

        public HitUserAction? ActionTaken { get; set; }

        public string Category { get; set; }

        public HitType HitType { get; set; }

        public Guid Id { get; set; }

        /// <summary>
        /// LprRuleId is the identifier of the LPR rule this hit is tied to.
        /// </summary>
        public Guid LprRuleId { get; set; }

        /// <summary>
        /// This value is a permit id (ex. VL33) for offline LEC permit.
        /// If the hit is created from a permit odyssey client (online / offline),
        /// this value will be the GUID of the permit.
        /// </summary>
        public string PermitId { get; set; }

        /// <summary>
        /// Gets or sets the platesRead.
        /// </summary>
        public PlateRead[] PlatesRead { get; set; }

        /// <summary>
        /// Reason accociated with a rejected hit.
        /// </summary>
        public string RejectReason { get; set; }

        public Guid SourceId { get; set; }

        public string State { get; set; }

        public DateTime Timestamp { get; set; }

        public Guid UnitId { get; set; }

        public Guid UserId { get; set; }

        /// <summary>
        /// Represent the current state of a watermark associated with this read and any other reads associated 
        /// with any other hit of this read.
        /// </summary>
        public WatermarkState Watermark { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using Lantedor.Geometry;
using Lantedor.Matcher;
using Lantedor.QualaZo.Common.Entities;
using HitType = Lantedor.QualaZo.Common.Entities.HitType;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A hit as shown to the user interface and to add-ins: the matched record, what the user did
    /// with it and the reads it was raised on.
    /// </summary>
    public abstract class Hit : ISupportLocation
    {
        public Guid Id { get; protected set; }

        public HitType Type { get; protected set; }

        public HitUserAction UserAction { get; protected set; }

        public DateTime Timestamp { get; protected set; }

        public IDictionary<string, string> Metadatas { get; protected set; }

        public CovertType CovertType { get; protected set; }

        public string MatchPlate { get; protected set; }

        public Color HitColor { get; protected set; }

        public string PlateState { get; protected set; }

        public string RejectReason { get; protected set; }

        public string Category { get; protected set; }

        public string AudioPath { get; protected set; }

        public int Priority { get; protected set; }

        public string HotlistName { get; protected set; }

        public string MultipleHit { get; protected set; }

        public int HitIndex { get; protected set; }

        public int HitCount { get; protected set; }

        public bool IsMuted { get; protected set; }

        public bool AcceptedHitCanEnforce { get; protected set; }

        public bool AcceptedHitCanNotEnforce { get; protected set; }

        public string ProcessMessage { get; protected set; }

        public Guid TireImage1 { get; set; }

        public Guid TireImage2 { get; set; }

        /// <summary>
        /// True while the user has not yet acted on the hit.
        /// </summary>
        public bool IsActive
        {
            get { return UserAction == HitUserAction.None; }
        }

        public Coordinate? Location { get; protected set; }

        public List<Read> Reads { get; protected set; }

        /// <summary>
        /// True when the hit's watermark proves it was not altered.
        /// </summary>
        public virtual bool HasValidWatermark
        {
            get { return false; }
        }
    }
}

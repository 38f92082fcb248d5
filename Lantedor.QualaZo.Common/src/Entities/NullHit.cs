using System;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// This is a null Hit
    /// </summary>
    public class NullHit : IHit
    {
        /// <summary>
        /// Placeholder hit that carries only the IHit values, with no further behaviour.
        /// </summary>
        public Guid HitId { get; set; }

        public HitType HitType { get; set; }

        public UserActionType UserAction { get; set; }
    }
}

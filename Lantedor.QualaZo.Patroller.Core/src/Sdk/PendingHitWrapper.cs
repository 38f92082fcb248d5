using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Patroller.Core.Sdk
{
    /// <summary>
    /// Wrap a hit entity and control if a hit can be pending (non completed) or not (forced complete).
    /// </summary>
    internal class PendingHitWrapper
    {
        private bool m_isPending;

        public IHit Hit { get; private set; }
        public Guid HitId { get { return Hit.HitId; } }
        public bool IsPending
        {
            get { return m_isPending; }
            set
            {
                m_isPending = value;

                // Once a hit is forced complete, the real hit is dropped and only its id is kept.
                // Anything reading Hit afterwards sees a NullHit, never the original entity.
                if (false == m_isPending)
                {
                    // Copies the hit id, so XML subscribers receives the complete event on their pending hit.
                    var hitId = HitId;
                    Hit = new NullHit { HitId = hitId };
                }
            }
        }

        public PendingHitWrapper(IHit hit)
        {
            // A null hit is rejected here because HitId dereferences Hit.
            if (hit == null) { throw new ArgumentNullException("hit"); }

            Hit = hit;
            // A new wrapper always starts pending. It goes through the setter, so the field and
            // Hit stay consistent.
            IsPending = true;
        }
    }
}

using System;

namespace Lantedor.QualaZo.CurbSense.Events
{
    /// <summary>
    /// Defines the evidence request status event args.
    /// </summary>
    public sealed class EvidenceRequestStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the evidence request count.
        /// </summary>
        public uint EvidenceRequestCount
        {
            // Unsigned, so it is never negative.
            get;
        }

        /// <summary>
        /// Gets the evidence count.
        /// </summary>
        public uint EvidenceCount
        {
            // Unsigned, so it is never negative.
            get;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="evidenceRequestCount">The request count to backend server.</param>
        /// <param name="evidenceCount">The evidence count this PARM has.</param>
        public EvidenceRequestStatusEventArgs(uint evidenceRequestCount, uint evidenceCount)
        {
            // Values are stored as given, with no check between the two counts.
            EvidenceRequestCount = evidenceRequestCount;
            EvidenceCount = evidenceCount;
        }
    }
}

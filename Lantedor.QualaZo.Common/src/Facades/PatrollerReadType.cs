using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Enumerates the different type of read produced by a patroller.
    /// </summary>
    [Flags]
    public enum PatrollerReadType
    {
        /// <summary>
        /// No bit set. Every other member is a single bit, so members can be combined; for example,
        /// Permit | Overtime equals 0x6.
        /// </summary>
        None = 0x0000,
        /// <summary>
        /// Type of the read when there is no attribut.
        /// </summary>
        Standard = 0x0001,
        /// <summary>
        /// Type of the read when there is a permit associated to the read.
        /// </summary>
        Permit = 0x0002,
        /// <summary>
        /// Type of the read when there is an overtime associated to the read.
        /// </summary>
        Overtime = 0x0004,
        /// <summary>
        /// Type of the read when there is a shared permit associated to the read.
        /// </summary>
        SharedPermit = 0x0008,
    }
}

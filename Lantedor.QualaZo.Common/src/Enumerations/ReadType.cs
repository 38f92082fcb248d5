#region Using Directives

using System;

#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Enumeration of the possible read type
    /// </summary>
    [Flags]
    public enum ReadType
    {
        /// <summary>
        /// Can be either permit or overtime
        /// </summary>
        Standard = 1,

        /// <summary>
        /// Permit
        /// </summary>
        Permit = 1 << 1,

        /// <summary>
        /// OverTime
        /// </summary>
        Overtime = 1 << 2,

        /// <summary>
        /// Shared Permit
        /// </summary>
        SharedPermit = 1 << 3,

        /// <summary>
        /// Read of a vehicle parked under a permit that only grants a limited time
        /// </summary>
        TimeLimitedPermittedParking = 1 << 4,

        /// <summary>
        /// Read entered by hand (manual capture)
        /// </summary>
        Manual = 1 << 5,

        /// <summary>
        /// Read flagged as a violation
        /// </summary>
        Violation = 1 << 6,

        /// <summary>
        /// Read that raised a hit
        /// </summary>
        Hit = 1 << 7
    }
}

/*
 * Shortens a Guid to the first eight lowercase hex digits of its standard text, for use in log
 * lines.
 */
using System;

namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// Extensions methods for the Guid type
    /// </summary>
    public static class GuidExtensions
    {
        /// <summary>
        /// Returns a shorted string version of the Guid for logging
        /// </summary>
        /// <param name="guid">Guid to return as a shorted version</param>
        /// <returns>Shorted representation of the Guid</returns>
        public static string ToLog(this Guid guid)
        {
            // Example: a1b2c3d4-... gives a1b2c3d4; different Guids can share this prefix.
            return guid.ToString().ToLowerInvariant().Substring(0, 8);
        }
    }
}

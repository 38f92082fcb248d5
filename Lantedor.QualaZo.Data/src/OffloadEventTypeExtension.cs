using System;
using System.Text;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Data
{
    /// <summary>
    /// Builds a quoted, comma-separated list of UserActionType names for the hit kinds chosen for
    /// offload.
    /// </summary>
    internal static class OffloadEventTypeExtension
    {
        /// <summary>
        /// Gets the hit types to offload as a CSV string.
        /// </summary>
        public static string HitsToUserActionTypeCsv(this OffloadEventType flag)
        {
            var sb = new StringBuilder();
            // Flags are tested in a fixed order, so HitEnforced | HitRejected gives "'Enforced',
            // 'Reject'": the names of the answers the hits are stored under.
            if ((flag & OffloadEventType.HitEnforced) == OffloadEventType.HitEnforced)
            {
                sb.AppendFormat($"'{Enum.GetName(typeof(UserActionType), UserActionType.Enforced)}'");
            }

            if ((flag & OffloadEventType.HitNotEnforced) == OffloadEventType.HitNotEnforced)
            {
                // A separator goes in only once something has been written, so the list never
                // starts with a comma.
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.AppendFormat($"'{Enum.GetName(typeof(UserActionType), UserActionType.NotEnforced)}'");
            }

            if ((flag & OffloadEventType.HitRejected) == OffloadEventType.HitRejected)
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.AppendFormat($"'{Enum.GetName(typeof(UserActionType), UserActionType.Reject)}'");
            }

            // With no matching flag the result is "''", so the list always holds at least one
            // quoted item.
            return string.IsNullOrEmpty(sb.ToString()) ? "''" : sb.ToString();
        }
    }
}

using System;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.DataSharing.Mappings
{
    /// <summary>
    /// Gives the rule a read is shared under: its overtime zone for an overtime read, otherwise its
    /// permit for a permit read. An empty id means the read cannot be shared.
    /// </summary>
    internal static class RuleIdFactory
    {
        public static string BuildRuleId(Vehicle vehicle)
        {
            if (vehicle.ReadType.HasFlag(ReadType.Overtime) && vehicle.ZoneGuid != Guid.Empty)
            {
                return vehicle.ZoneGuid.ToString();
            }

            if (vehicle.ReadType.HasFlag(ReadType.Permit) && vehicle.PermitGuid != Guid.Empty)
            {
                return vehicle.PermitGuid.ToString();
            }

            return string.Empty;
        }
    }
}

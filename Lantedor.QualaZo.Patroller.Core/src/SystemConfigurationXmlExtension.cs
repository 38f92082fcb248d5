/*
 * Reads string lists from the system configuration: hotlist categories, and reject reasons chosen
 * by hit type. Each method returns the configured list as an array.
 */
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Xml;

namespace Lantedor.QualaZo.Patroller.Core
{
    public static class SystemConfigurationXmlExtension
    {
        public static string[] GetHotlistCategories(this SystemConfigurationXml patrollerSettings)
        {
            return patrollerSettings.HotlistSettings.HotlistCategories.ToArray();
        }

        public static string[] GetRejectReasons(this SystemConfigurationXml patrollerSettings, HitType hitType)
        {
            // A null configuration yields a single default reason instead of reading any settings.
            if (patrollerSettings == null)
                return new[] { "Misread" };

            switch (hitType)
            {
                case HitType.Hotlist:
                    return patrollerSettings.HotlistSettings.HotlistRejectReasons.ToArray();

                // Both permit hit types, grace and non-grace, share one reject reason list.
                case HitType.PermitGrace:
                case HitType.PermitNonGrace:
                    return patrollerSettings.PermitSettings.PermitRejectReasons.ToArray();

                case HitType.Overtime:
                    return patrollerSettings.OvertimeSettings.OvertimeRejectReasons.ToArray();

                // Any hit type not matched above falls back to the hotlist reject reasons.
                default:
                    return patrollerSettings.HotlistSettings.HotlistRejectReasons.ToArray();
            }
        }
    }
}

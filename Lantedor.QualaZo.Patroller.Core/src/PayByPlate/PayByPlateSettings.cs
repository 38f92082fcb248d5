using System.Collections.Generic;
using Lantedor.QualaZo.Common;

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    /// <summary>
    /// Settings of the [PayByPlate] section (see Configuration.OptionNames.PayByPlate); the static
    /// fields hold the configured values.
    /// </summary>
    public static class PayByPlateSettings
    {
        [Settings("PayByPlate.UsePayByPlate",
            Comment = "Indicates if Pay-by-Plate is actually used for the primary permit.")]
        static bool SettingsUsePayByPlate = false;

        [Settings("PayByPlate.DisableEnforceButtonOnFalseHits",
            Comment = "If a plate read is rejected as a false hit, will the Enforce button be disabled?")]
        static bool SettingsDisableEnforceOnFalseHits = false;

        [Settings("PayByPlate.DisableEnforceButtonOnValidationError",
            Comment = "The Enforce button will be disabled when there is a validation error on permit selection.")]
        static bool SettingsDisableEnforceOnFailedLookup = false;

        [Settings("PayByPlate.UpdatePermitOnFalseHits",
            Comment = "If a read plate is rejected as a false hit, will the permit be updated in Security Center?")]
        static bool SettingsForceUpdateOnFalseHit = false;

        [Settings("PayByPlate.UpdatePermitOnPermitSelection",
            Comment = "Indicates if we need to update the Pay-by-Plate permit when detecting that the permit has been updated to Security Center.")]
        static bool SettingsRequestPermitUpdate = false;

        [Settings("PayByPlate.ShowSyncStatusOnPermitSelection",
            Comment = "Indicates if we display the sync status of the selected permit when selecting a new read zone.")]
        static bool SettingsShowWaitMessage = true;

        [Settings("PayByPlate.SecurityCenterUrl",
            Comment = "Address where to reach the Pay-by-Plate service.")]
        static string SettingsServiceUrl = string.Empty;

        [Settings("PayByPlate.SecurityCenterFailoverUrl1", Comment = "Failover address 1 of the Pay-by-Plate service.")]
        static string SettingsFailoverUrl1 = string.Empty;

        [Settings("PayByPlate.SecurityCenterFailoverUrl2", Comment = "Failover address 2 of the Pay-by-Plate service.")]
        static string SettingsFailoverUrl2 = string.Empty;

        [Settings("PayByPlate.SecurityCenterFailoverUrl3", Comment = "Failover address 3 of the Pay-by-Plate service.")]
        static string SettingsFailoverUrl3 = string.Empty;

        public static bool UsePayByPlate => SettingsUsePayByPlate;

        public static bool DisableEnforceOnFalseHits => SettingsDisableEnforceOnFalseHits;

        public static bool DisableEnforceOnFailedLookup => SettingsDisableEnforceOnFailedLookup;

        public static bool ForceUpdateOnFalseHit => SettingsForceUpdateOnFalseHit;

        public static bool RequestPermitUpdate => SettingsRequestPermitUpdate;

        public static bool ShowWaitMessage => SettingsShowWaitMessage;

        /// <summary>
        /// The addresses of the service, the primary one first, then the failovers that are set.
        /// </summary>
        public static List<string> GetServiceUris()
        {
            var uris = new List<string>();
            foreach (var url in new[] { SettingsServiceUrl, SettingsFailoverUrl1, SettingsFailoverUrl2, SettingsFailoverUrl3 })
            {
                if (!string.IsNullOrWhiteSpace(url))
                    uris.Add(url);
            }
            return uris;
        }
    }
}

using Lantedor.QualaZo.Common;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    /// <summary>
    /// Settings for the navigation module; the static fields hold configured values read by
    /// GetSettings.
    /// </summary>
    public class IPNavBoxSettings
    {
        /// <summary>
        /// Allows verbose logging for odometer diagnostic.
        /// </summary>
        [Settings("IO.Services.Odometry.VerboseDiagnostic")]
        static bool SettingsVerboseDiagnostic = false;

        /// <summary>
        /// Allows positioning calculation (based on GPS dead reckoning).
        /// </summary>
        [Settings("IO.Services.NavBox.UsePositioning")]
        static bool SettingsUsePositioning = true;

        /// <summary>
        /// Sets the driving direction of the vehicle relative to the odometer signal (REV line state).
        /// If set to true, reverses the positive value of the speed.
        /// </summary>
        [Settings("IO.Services.NavBox.IsReverse")]
        static bool SettingsIsReverse = false;

        public bool IsReverse { get; set; }

        public bool VerboseDiagnostic { get; set; }

        public bool UsePositioning { get; set; }

        /// <summary>
        /// Copies the current configured values into a new instance each call.
        /// </summary>
        internal static IPNavBoxSettings GetSettings()
        {
            return new IPNavBoxSettings
            {
                IsReverse = SettingsIsReverse,
                UsePositioning = SettingsUsePositioning,
                VerboseDiagnostic = SettingsVerboseDiagnostic
            };
        }
    }
}

/*
 * Wraps one navigation module's client for setup work: connecting through discovery or directly to
 * a known module, logging its parameters, reading and writing odometry polarity and lever-arm
 * offsets, and running calibration. Most operations go through the inherited NavClient; the
 * direct-module constructor sets it at once, while the other leaves it to InitializeAsync.
 * Calibration is a two-part sequence. StartCalibration sets the input source, aborts any
 * calibration already running, starts a new one and raises m_calibrating.
 * PollNavigationCalibrationStatus is then called repeatedly: while that flag is set it reads setup
 * data and raises CalibrationDataChanged, and the flag is cleared by AbortCalibration or by a poll
 * that sees SetupDone.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities.Navigation;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors.Ip;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    /// <summary>
    /// Drives calibration, offsets and configuration logging of one navigation module.
    /// </summary>
    public class NavigationModuleConfigurator : IPNavBoxModule
    {
        /// <summary>
        /// Passed as the argument of each GetNavBoxSetupData call during polling; this is separate
        /// from the fixed half-second pause that comes before every poll.
        /// </summary>
        private const int CalibrationUpdateInterval = 500;
        /// <summary>
        /// Volatile so a change made on one thread is seen on another. It is set only after
        /// StartCalibration has sent the start request, and while it is false,
        /// PollNavigationCalibrationStatus only waits.
        /// </summary>
        private volatile bool m_calibrating;
        /// <summary>
        /// Static, so one dump at a time runs across all instances; a second call while dumping
        /// returns with nothing logged.
        /// </summary>
        private static volatile bool s_isDumping = false;

        public bool IsMonitoring { get; set; }

        /// <summary>
        /// Raised on the polling caller's thread after every successful setup-data read, not only
        /// when the data differs from the previous read.
        /// </summary>
        public event EventHandler<NavigationSetupDataChangedEventArgs> CalibrationDataChanged;

        /// <summary>
        /// Leaves NavClient unset, so InitializeAsync must run discovery over the given units
        /// before any client call can work.
        /// </summary>
        public NavigationModuleConfigurator(
            ConnectionSettings[] lprUnitCandidates,
            IMessageManager logger)
            : base(
                new IPNavBoxSettings
                {
                    UsePositioning = true,
                    VerboseDiagnostic = false,
                },
                lprUnitCandidates,
                logger)
        {
        }

        /// <summary>
        /// Connects directly to a known module, skipping discovery, and is operational at once.
        /// </summary>
        public NavigationModuleConfigurator(NavigationBoxDescription navBox, IMessageManager logger)
            : base(
                new IPNavBoxSettings
                {
                    UsePositioning = true,
                    VerboseDiagnostic = false,
                },
                new[] { new ConnectionSettings(navBox.LprUnitName) },
                logger)
        {
            // Bound directly to the module's address, so no plate-reader unit is queried; the unit
            // name only fills the single connection candidate passed to the base.
            NavClient = new NavBoxRestClient(navBox.IpAddress, Logger);
            IsOperational = true;
        }

        private void OnCalibrationDataChanged(NavigationSetupDataChangedEventArgs e)
        {
            // Copied to a local so a handler removed on another thread cannot cause a null call.
            var handler = CalibrationDataChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public async Task InitializeAsync(CancellationToken token)
        {
            try
            {
                // With no settings, initialization returns quietly without discovering or logging
                // anything.
                if (NavBoxSettings == null)
                {
                    return;
                }

                // Any earlier connection is shut down before discovering again unless cancellation
                // is already requested.
                if (!token.IsCancellationRequested)
                    Shutdown();

                // Discovery still runs when the token is already cancelled; in that case only the
                // Shutdown call is skipped.
                await DiscoverNavBoxAsync(token);

                Logger.PostDebug(ModuleName, "Module initialized.");
            }
            catch (Exception e)
            {
                // Every failure, including cancellation, surfaces as InitializationException.
                throw new InitializationException("Exception initializing NavigationModuleConfigurator", e);
            }
        }

        public void AbortCalibration()
        {
            // Cleared first so the polling loop stops even if the abort request fails.
            m_calibrating = false;
            if (NavClient != null)
            {
                NavClient.AbortCalibration();
            }
        }

        /// <summary>
        /// Reads each parameter from the module one call at a time and logs them all as a single
        /// info message, one line per parameter with its name, value, unit and description.
        /// </summary>
        public void DumpConfiguration()
        {
            if (NavClient == null)
            {
                return;
            }


            if (s_isDumping)
            {
                return;
            }

            s_isDumping = true;

            var builder = new StringBuilder();

            try
            {
                // If any getter throws, the rest of the sequence is skipped; the lines already
                // added stay in the builder.
                var supportedTagCount = NavClient.GetNumberOfSupportedTags();
                builder.AppendLine("SupportedTags = {0}\t - The number of tags currently in operation.", supportedTagCount);

                var tagWheelTicks = NavClient.GetNumberOfWheelTicksPerTag();
                builder.AppendLine("TicksPerTag = {0}\t - Number of wheel ticks per tag read sent to the GPS (for dead reckoning).", tagWheelTicks);

                // Thresholds are read in half-degree units; multiplying by 0.5 gives Celsius, so
                // 140 becomes 70.
                var warningTemperature = (int)(NavClient.GetWarningTemperatureThreshold() * 0.5); // in celcius
                builder.AppendLine("WarningTemperature = {0} Celcius\t - - Warning event rose when temperature exceeds that value.", warningTemperature);

                var criticalTemperature = (int)(NavClient.GetCriticalTemperatureThreshold() * 0.5); // in celcius
                builder.AppendLine("CriticalTemperature = {0} Celcius\t - Critical event rose when temperature exceeds that value.", criticalTemperature);

                var warningMissedTagsThreshold = NavClient.GetMissedTagsWarningThreshold();
                builder.AppendLine("WarningMissedTags = {0}%\t - Percentage of missed tags before reporting a warning.", warningMissedTagsThreshold);

                var criticalMissedTagsThreshold = NavClient.GetPercentMissedTagsCritical();
                builder.AppendLine("CriticalMissedTags = {0}%\t - Percentage of missed tags before reporting a critical event.", criticalMissedTagsThreshold);

                var movingThreshold = NavClient.GetGpsMovingThreshold();
                builder.AppendLine("MovingMinDistance = {0} meters\t - Minimum GPS displacement to consider vehicle is moving.", movingThreshold);

                var movingMinSpeed = NavClient.GetMinSpeed();
                builder.AppendLine("MovingMinSpeed = {0} km/h\t - Minimum speed to consider vehicle is moving.", movingMinSpeed);

                var pulseOffset = NavClient.GetPulseOffset();
                builder.AppendLine("PulseOffset = {0} mV\t - Amplified odometer pulse offset voltage before zero-crossing detection.", pulseOffset);

                var pulseGain = NavClient.GetPulseGain();
                builder.AppendLine("PulseGain = {0} \t - Amplified odometer pulse gain factor before zero-crossing detection.", pulseGain);

                var pulsePolarity = NavClient.GetPulsePolarity();
                builder.AppendLine("PulsePolarity = {0} \t - Polarity of the physical REV input used for odometer mode..", pulsePolarity);

                var maxSpeed = NavClient.GetMaxSpeed();
                builder.AppendLine("MaxSpeedWarning = {0} km/h\t - Maximum speed after which a warning event is rose.", maxSpeed);

                var rfidVerification = NavClient.GetNumberOfRfidVerificationTimeout();
                builder.AppendLine("RfidVerificationTimeout = {0} seconds\t - Number of seconds to wait for a tag read before entering the tag reprogramming routine.", rfidVerification);

                var maxRfidReprogramming = NavClient.GetNumberOfRfidReprogrammingAttempts();
                builder.AppendLine("MaxRfidReprogramming = {0}\t - Maximum reprogramming attempts before reporting any tag as defective.", maxRfidReprogramming);

                var reverseSignalTime = NavClient.GetPulseReverseSignalTimeout();
                builder.AppendLine("ReverseSignalTimeout = {0} seconds\t - Timeout before the REV signal verification expires.", reverseSignalTime);

                var gpsInitTime = NavClient.GetGpsReadyTimeout();
                builder.AppendLine("GpsCalibrationTimeout = {0} minutes.\t - Maximum time to wait for calibrating the GPS.", gpsInitTime);

                var accelerometerOffset = NavClient.GetGpsAccelerometerOffset();
                builder.AppendLine("GpsAccelerometerOffset = ({0},{1},{2}) centimeters.\t - Lever-arm distance from accelerometer (in LPR unit) to reference point.", accelerometerOffset.X, accelerometerOffset.Y, accelerometerOffset.Z);

                var antennaOffset = NavClient.GetGpsAntennaOffset();
                builder.AppendLine("GpsAntennaOffset = ({0},{1},{2}) centimeters.\t - Lever-arm distance from GPS antenna to reference point.", antennaOffset.X, antennaOffset.Y, antennaOffset.Z);
            }
            catch (Exception e)
            {
                // The partial list gathered before the failure is still logged in the finally
                // block.
                builder.AppendLine("*** INCOMPLETE LIST ***");
                Logger.PostWarning(ModuleName, @"Could not retrieve all the QualaZo Navigation system parameters. {0}", e);
            }
            finally
            {
                Logger.PostInfo(ModuleName, "The QualaZo Navigation system has the following parameters: {0}{1}", Environment.NewLine, builder.ToString());
                // Reset in finally so a failure cannot block later dumps.
                s_isDumping = false;
            }
        }

        /// <summary>
        /// Unlike the offset accessors below, this method and the two polarity methods check for a
        /// client and throw a plain Exception when none is connected.
        /// </summary>
        public OdometrySignalSource GetOdometrySignalSource()
        {
            if (NavClient == null)
            {
                throw new Exception("Cannot retrieve odometry signal source.");
            }
            return NavClient.GetInputState();
        }

        public bool GetPolarity()
        {
            if (NavClient == null)
            {
                throw new Exception("Cannot retrieve odometry polarity.");
            }
            return NavClient.GetPulsePolarity();
        }

        public void SetPolarity(bool polarity)
        {
            if (NavClient == null)
            {
                throw new Exception("Cannot retrieve odometry polarity.");
            }
            NavClient.SetPulsePolarity(polarity);
        }

        /// <summary>
        /// The offset and get/set methods below assume a connected client and throw if there is
        /// none.
        /// </summary>
        public OffsetData GetAccelerometerOffset()
        {
            return NavClient.GetGpsAccelerometerOffset();
        }

        public void SetAccelerometerOffset(OffsetData data)
        {
            NavClient.SetGpsAccelerometerOffset(data);
        }

        public OffsetData GetAntennaOffset()
        {
            return NavClient.GetGpsAntennaOffset();
        }

        public void SetAntennaOffset(OffsetData data)
        {
            NavClient.SetGpsAntennaOffset(data);
        }

        public void StartCalibration(OdometrySignalSource source)
        {
            Logger.PostInfo(ModuleName, string.Format("QualaZo Navigator calibration starting with '{0}'.", source));
            // The input source is set before any ongoing calibration is checked and aborted.
            NavClient.SetInputState(source);

            // If each read takes its full 5000 ms, the worst case is 5 s for this check plus six
            // reads and six one-second sleeps in the loop below, about 41 s in total, all of it
            // blocking the caller's thread.
            if (NavClient.GetNavBoxData(5000).State.HasFlag(NavigationState.CalibrationInProgress))
            {
                Logger.PostInfo(ModuleName, "Calibration was still in progress when requesting another one. Aborting the first one.");

                NavClient.AbortCalibration();

                // Waits up to six checks one second apart, each read allowing 5000 ms; calibration
                // is started even if the abort never completes.
                var remainingAttempts = 6;
                for (; remainingAttempts > 0 && NavClient.GetNavBoxData(5000).State.HasFlag(NavigationState.CalibrationInProgress); remainingAttempts--)
                {
                    Thread.Sleep(1000);
                }

                // The counter reaches zero only when the sixth check still showed calibration in
                // progress; a loop that ends early leaves it above zero, so no warning is logged.
                if (remainingAttempts <= 0)
                {
                    Logger.PostWarning(ModuleName, "Could not abort pending calibration: still in progress.");
                }
            }

            // m_calibrating is raised only after the start request returns, so if StartCalibration
            // throws, polling stays idle.
            NavClient.StartCalibration();
            m_calibrating = true;
        }

        /// <summary>
        /// Meant to be called repeatedly; each call waits half a second, then polls once while
        /// calibrating.
        /// </summary>
        public async Task PollNavigationCalibrationStatus(CancellationToken token)
        {
            // The pause happens on every call, calibrating or not, so a caller loop that is idle
            // runs at about two iterations per second.
            await WaitForHalfSecond(token);

            if (m_calibrating)
            {
                NavBoxSetupData data = null;
                try
                {
                    // A null result is passed to the event as it is; only a non-null result whose
                    // State is SetupDone stops the polling.
                    data = NavClient.GetNavBoxSetupData(CalibrationUpdateInterval);
                    Logger.PostDebug(ModuleName, "--->>> Navigation response means: {0}.", data);

                    OnCalibrationDataChanged(new NavigationSetupDataChangedEventArgs(data));
                    // Success is recorded only after the event handlers return, so a handler that
                    // throws is also counted as a communication failure.
                    CommunicationFaultTolerance.ReportSuccessfulOperation();
                }
                catch (Exception e)
                {
                    Logger.PostError(ModuleName, "Could not retrieve (or notify about) calibration data: {0}", e.Message);
                    // Errors are tolerated until the fault-tolerance policy says to rethrow.
                    if (CommunicationFaultTolerance.ReportUnsuccessfulOperation())
                    {
                        // When the exception is rethrown, m_calibrating stays set unless the
                        // finally block saw SetupDone, so later calls keep polling.
                        throw;
                    }
                }
                finally
                {
                    // Runs even after a notify failure, so a finished setup always stops polling.
                    if (data != null && data.State == SetupState.SetupDone)
                    {
                        Logger.PostInfo(ModuleName, "Navigation data for QualaZo Navigator reported the setup is finished.");
                        m_calibrating = false;
                    }
                }
            }
        }
    }
}

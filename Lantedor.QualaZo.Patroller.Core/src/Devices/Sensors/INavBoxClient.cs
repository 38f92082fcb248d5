/*
 * Client operations for a navigation box. It reads setup thresholds, offsets, pulse settings,
 * versions and data snapshots, and it writes offsets, input source, polarity and diagnostic mode.
 * It also starts or aborts calibration and changes the box's IP address. The client is disposable,
 * so whoever creates it owns its lifetime.
 */
using Lantedor.QualaZo.Common.Entities;
using System;
using System.Net;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public interface INavBoxClient : IDisposable
    {
        void AbortCalibration();
        /// <summary>
        /// Success is reported as a bool, so callers have to check the result before relying on the
        /// new address.
        /// </summary>
        bool TryChangeIpAddress(IPAddress ipAddress);

        int GetCriticalTemperatureThreshold();
        OffsetData GetGpsAccelerometerOffset();
        OffsetData GetGpsAntennaOffset();
        int GetGpsMovingThreshold();
        int GetGpsReadyTimeout();
        OdometrySignalSource GetInputState();
        int GetMaxSpeed();
        int GetMinSpeed();
        int GetMissedTagsWarningThreshold();
        /// <summary>
        /// Only the three snapshot getters (data, DoP and setup data) take a time-out argument; the
        /// other getters take none.
        /// </summary>
        NavBoxData GetNavBoxData(int timeOut);
        NavDoP GetNavBoxDoP(int timeOut);
        NavBoxSetupData GetNavBoxSetupData(int timeOut);
        int GetNumberOfRfidReprogrammingAttempts();
        int GetNumberOfRfidVerificationTimeout();
        int GetNumberOfSupportedTags();
        int GetNumberOfWheelTicksPerTag();
        int GetPercentMissedTagsCritical();
        int GetPulseGain();
        int GetPulseOffset();
        bool GetPulsePolarity();
        int GetPulseReverseSignalTimeout();
        NavBoxVersion GetVersions();
        int GetWarningTemperatureThreshold();
        void SetDiagnosticMode(DiagnosticMode diagnosticMode);
        void SetExpectedNumberOfRfidTags(int nbTags);
        void SetGpsAccelerometerOffset(OffsetData data);
        void SetGpsAntennaOffset(OffsetData data);
        /// <summary>
        /// OdometrySignalSource is a flags enum whose NoInput is zero, so the value passed here may
        /// combine several sources.
        /// </summary>
        void SetInputState(OdometrySignalSource inputType);
        void SetPulsePolarity(bool polarity);
        void StartCalibration();
    }
}

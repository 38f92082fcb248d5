/*
 * Serial navigation box submodule. It exposes odometer, polarity, ignition and stop-time values
 * alongside request, set and toggle methods, and raises odometry and parameter-refresh events.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    public interface ISerialNavBoxModule:INavBoxModule
    {
        bool CalibrationMode { get; set; }
        bool? IgnitionState { get; }
        bool? Polarity { get; }
        int OdometerCount { get; }
        float OdometerScale { get; }
        decimal OdometerSensitivity { get; }
        decimal StopTime { get; }
        Odometry LastOdometry { get; }

        event EventHandler<OdometryEventArgs> OdometryUpdated;
        /// <summary>
        /// The parameter type comes from the SerialNavBoxModule class, and each refresh carries a
        /// bool with it.
        /// </summary>
        event Action<SerialNavBoxModule.ParameterTypes, bool> ParameterRefreshed;

        void SetPolarity(bool polarity);

        void TogglePolarity();

        /// <summary>
        /// The request methods return void, so any values they obtain reach callers only through
        /// the properties and events.
        /// </summary>
        void RequestIgnitionStatus();
        void RequestOdomoterScale();
        void RequestOdomoterSensitivity();
        void RequestStopTime();
        void ResetInertial();
        void SetOdomoterScale(float scale);
        void SetOdomoterSensitivity(decimal sensitivity);
        /// <summary>
        /// This takes a float, while StopTime is exposed as a decimal.
        /// </summary>
        void SetStopTime(float stopTime);
    }
}

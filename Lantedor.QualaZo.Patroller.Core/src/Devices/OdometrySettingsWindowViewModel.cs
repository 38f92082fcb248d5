/*
 * Backs the odometry settings window. The constructor subscribes to the navigation box, requests
 * scale, sensitivity and stop time, puts the box in calibration mode and starts a 60-second
 * watchdog. OnParameterRefreshed clears each answered parameter from a bit mask. Once all three
 * have arrived, it stops the watchdog and copies range-checked values into the properties. If they
 * don't arrive in time, the watchdog warns the operator and closes the window. Ending a
 * calibration turns the driven distance and tick span into a new Scale, which in turn derives
 * StopTime. Dispose undoes the subscriptions, calibration mode and timer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Input;
using Lantedor.QualaZo.Patroller.Core.Devices.Sensors;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    public partial class OdometrySettingsWindowViewModel : INotifyPropertyChanged, IDisposable
    {
        #region member variables

        /// <summary>
        /// Shared by all instances; the watchdog executes it to close the window when the box never
        /// answers.
        /// </summary>
        public static RoutedUICommand CloseCommand { get; } = new RoutedUICommand("Close", "Close", typeof(OdometrySettingsWindow));

        private bool m_runningCalibration;
        /// <summary>
        /// Both ticks are reset to -1 each time a calibration starts; the end tick must exceed the
        /// start tick or no scale is computed.
        /// </summary>
        private int m_startTick = -1;
        private int m_endTick = -1;

        private ISerialNavBoxModule m_navBoxModule;

        /// <summary>
        /// Bit mask of parameters still awaited; each ParameterRefreshed clears its bits, and zero
        /// means initialization is complete.
        /// </summary>
        private SerialNavBoxModule.ParameterTypes m_expectedUpdates = SerialNavBoxModule.ParameterTypes.Scale | SerialNavBoxModule.ParameterTypes.Sensitivity | SerialNavBoxModule.ParameterTypes.StopTime;

        private Timer m_timerInitialization;
        private decimal m_scale;
        private int m_sensitivity;
        #endregion

        #region properties

        public int Sensitivity
        {
            get => m_sensitivity;
            set
            {
                if (m_sensitivity != value)
                {
                    m_sensitivity = value;
                    // Every change is written straight to the box, including values read back from
                    // it.
                    OnNoiseLevelChanged();
                }
            }
        }
        public decimal Scale
        {
            get => m_scale;
            set
            {
                if (m_scale != value)
                {
                    m_scale = value;
                    OnPropertyChanged(nameof(Scale));
                    // Runs after the notification, so listeners see the new Scale before StopTime
                    // is re-derived.
                    OnScaleValueChanged();
                }
            }
        }

        public int Noise { get; set; }

        public decimal StopTime { get; set; }

        public bool CalibrationStarted { get; set; }

        public bool IsStep1Enabled { get; set; }

        public bool IsStep2Enabled { get; set; }

        public bool IsStep3Enabled { get; set; }

        public bool IsCloseEnable { get; set; }

        public string CalibrateInfo { get; set; }

        public decimal Distance { get; set; }

        public bool IsMetric { get; set; }

        public ICommand StartCalibration { get; set; }

        private static int MinStopTime => 0;

        /// <summary>
        /// The stop time can't be larger than 8
        /// </summary>
        private static int MaxStopTime => 8;

#endregion

        public event PropertyChangedEventHandler PropertyChanged;
        public OdometrySettingsWindowViewModel(ISerialNavBoxModule navBoxModule)
        {
            m_navBoxModule = navBoxModule;

            CalibrationStarted = false;
            // Handlers are attached before the requests go out, so an early reply is not missed.
            m_navBoxModule.OdometryUpdated += OnUpdatedUI;
            m_navBoxModule.ParameterRefreshed += OnParameterRefreshed;

            m_timerInitialization = new Timer();
            m_timerInitialization.Tick += OnTimerInitializationOnTick;
            m_timerInitialization.Interval = 60000; // 60 seconds
            m_timerInitialization.Start();

            m_navBoxModule.RequestOdomoterScale();
            m_navBoxModule.RequestOdomoterSensitivity();
            m_navBoxModule.RequestStopTime();
            // Set the navbox in calibration mode.
            m_navBoxModule.CalibrationMode = true;

            StartCalibration = new RoutedCommand();
        }

        void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// The first odometry update after a run starts captures the start tick; the first update
        /// after it ends captures the end tick.
        /// </summary>
        private void OnUpdatedUI(object sender, EventArgs args)
        {
            if (m_runningCalibration && m_startTick == -1)
                m_startTick = m_navBoxModule.OdometerCount;

            if (!m_runningCalibration && m_startTick != -1 && m_endTick == -1)
                m_endTick = m_navBoxModule.OdometerCount;
        }

        /// <summary>
        /// Starts or ends the calibration; when ending, computes the scale from the driven distance.
        /// </summary>
        public void ExecuteStartClibrationCommand(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            // One command both starts and ends calibration: an odd press starts it, an even press
            // ends it.
            m_runningCalibration = !m_runningCalibration;
            CalibrationStarted = true;
            try
            {
                if (m_runningCalibration)
                {
                    m_startTick = -1;
                    m_endTick = -1;
                    return;
                }

                decimal calibratedScale;
                using (CalibrateOdometryForm calibrateForm = new CalibrateOdometryForm())
                {
                    if (calibrateForm.ShowDialog() != DialogResult.OK)
                        return;

                    if (m_endTick <= m_startTick)
                        return;

                    // Scale is distance × 1000 per tick. For example, 1 driven over ticks 0 to
                    // 5000 gives 1000 / 5000 = 0.2.
                    var scale = (double)(calibrateForm.Distance * 1000 / (m_endTick - m_startTick));

                    if (!calibrateForm.IsMetric)
                        scale *= 1.6093440055847168; // miles → km

                    calibratedScale = (decimal)scale;
                }

                // Out-of-range results are rejected with a message, and the current Scale is left
                // unchanged.
                if (calibratedScale < 0 || calibratedScale > 100)
                {
                    MessageBox.Show(String.Format("Scale has to be between [{0}, {1}]", 0, 100));
                    return;
                }

                Scale = calibratedScale;
            }
            finally
            {
                // Runs on every exit path, including a cancelled dialog, so the button label
                // always matches the toggled state.
                UpdateUI();
            }
        }

        private void OnParameterRefreshed(SerialNavBoxModule.ParameterTypes parameterTypes, bool _)
        {
            // Duplicate or unrequested refreshes only clear bits that may already be clear, so
            // they are harmless.
            m_expectedUpdates &= ~parameterTypes;
            if (m_expectedUpdates != 0)
                return;

            m_timerInitialization.Stop();

            // Unsubscribes after the first full set, so later refreshes no longer overwrite the
            // user's edits.
            m_navBoxModule.ParameterRefreshed -= OnParameterRefreshed;

            if (m_navBoxModule.OdometerSensitivity <= 255 && m_navBoxModule.OdometerSensitivity >= 0)
            {
                // Assigning Sensitivity sends the value back to the box whenever it differs from
                // the current field.
                Sensitivity = (int)m_navBoxModule.OdometerSensitivity;
            }
            if (m_navBoxModule.StopTime <= MaxStopTime && m_navBoxModule.StopTime >= MinStopTime)
            {
                StopTime = m_navBoxModule.StopTime;
            }

            // Scale is applied after StopTime, so an in-range scale change replaces the box's stop
            // time with the derived one.
            decimal scale = (decimal)m_navBoxModule.OdometerScale;
            if (scale <= 100 && scale >= 0)
            {
                Scale = scale;
            }
            // Steps and Close are enabled only once all three parameters have been received.
            IsStep1Enabled = IsStep2Enabled = IsStep3Enabled = IsCloseEnable = true;
            OnPropertyChanged(nameof(Sensitivity));
            OnPropertyChanged(nameof(StopTime));
            OnPropertyChanged(nameof(IsStep1Enabled));
            OnPropertyChanged(nameof(IsStep2Enabled));
            OnPropertyChanged(nameof(IsStep3Enabled));
            OnPropertyChanged(nameof(IsCloseEnable));
        }

        /// <summary>
        /// Updates the start calibration button name.
        /// </summary>
        private void UpdateUI()
        {
            if (m_runningCalibration)
            {
                CalibrateInfo = "End calibration";
            }
            else
            {
                CalibrateInfo = "Start calibration";
            }
            OnPropertyChanged(nameof(CalibrateInfo));
        }

        private void OnScaleValueChanged()
        {
            // Stop time is Scale / 0.138, floored at 1. For example, 0.2 gives about 1.449, 0.05
            // gives 1, and 1.2 gives about 8.7, which exceeds the maximum and is skipped.
            decimal newStopTime = Math.Max(1, (Scale / 0.138M));
            if (newStopTime < MinStopTime || newStopTime > MaxStopTime)
            {
                // Don't update the stop time
                return;
            }

            StopTime = newStopTime;
            OnPropertyChanged(nameof(StopTime));
        }

        /// <summary>
        /// Updates and saves the noise.
        /// </summary>
        private void OnNoiseLevelChanged()
        {
            m_navBoxModule.SetOdomoterSensitivity(Sensitivity);
        }

        private void OnTimerInitializationOnTick(object sender, EventArgs eventArgs)
        {
            // Stopped first so the modal message box is not shown again on later ticks.
            m_timerInitialization.Stop();
            MessageBox.Show("There was a problem communicating with the Navbox, it's not responding.");
            IsCloseEnable = true;
            OnPropertyChanged(nameof(IsCloseEnable));
            CloseCommand.Execute(this, null);
        }

        public void Dispose()
        {
            if (m_navBoxModule != null)
            {
                // Takes the box out of the calibration mode that the constructor turned on.
                m_navBoxModule.CalibrationMode = false;
                m_navBoxModule.OdometryUpdated -= OnUpdatedUI;
                m_navBoxModule.ParameterRefreshed -= OnParameterRefreshed;
            }

            if (m_timerInitialization != null)
            {
                m_timerInitialization.Tick -= OnTimerInitializationOnTick;
                m_timerInitialization.Dispose();
                // Nulling the timer lets a second Dispose skip the timer cleanup.
                m_timerInitialization = null;
            }
        }
    }
}

/*
 * Holds the calibration state of five motion sensors and packs them into one integer, two bits
 * each: gyro Z in bits 0-1, accelerometer X in bits 2-3, Y in bits 4-5, Z in bits 6-7 and wheel
 * ticks in bits 8-9. The integer constructor decodes that layout and ToInt rebuilds it, so the two
 * round-trip. Every property setter raises PropertyChanged only when the value really changes, so
 * bound displays refresh one sensor at a time. Equals and GetHashCode both rest on the five
 * states, and ToPercent sums them into one progress figure.
 */
using System;
using System.ComponentModel;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors
{
    /// <summary>
    /// This is a class used to determine the calibration state of the DBox sensors. 
    /// The calibration state for each individual sensor is represented by two bits.
        /// This class provide several functions to access and convert the data in different forms.
    /// </summary>
    public class GpsSensorCalibration : INotifyPropertyChanged
    {
        #region internal member
        /// <summary>
        /// Backing fields, written only through the property setters below, so every change passes
        /// the change check and notification.
        /// </summary>
        CalibrationState m_accelerometerXState;
        CalibrationState m_accelerometerYState;
        CalibrationState m_accelerometerZState;
        CalibrationState m_gyroZState;
        CalibrationState m_wheelTickState;

        #endregion internal member

        #region Public function

        public CalibrationState AccelerometerXState
        {
            get { return m_accelerometerXState; }
            set
            {
                // Skipping equal values keeps bound displays from refreshing, and handlers from
                // running, when nothing changed.
                if (m_accelerometerXState == value)
                    return;

                m_accelerometerXState = value;

                OnPropertyChanged("AccelerometerXState");
            }
        }

        public CalibrationState AccelerometerYState
        {
            get { return m_accelerometerYState; }
            set
            {
                if (m_accelerometerYState == value)
                    return;

                m_accelerometerYState = value;

                OnPropertyChanged("AccelerometerYState");
            }
        }

        public CalibrationState AccelerometerZState
        {
            get { return m_accelerometerZState; }
            set
            {
                if (m_accelerometerZState == value)
                    return;

                m_accelerometerZState = value;

                OnPropertyChanged("AccelerometerZState");
            }
        }

        public CalibrationState GyroZState
        {
            get { return m_gyroZState; }
            set
            {
                if (m_gyroZState == value)
                    return;

                m_gyroZState = value;

                OnPropertyChanged("GyroZState");
            }
        }

        public CalibrationState WheelTickState
        {
            get { return m_wheelTickState; }
            set
            {
                if (m_wheelTickState == value)
                    return;

                m_wheelTickState = value;

                OnPropertyChanged("WheelTickState");
            }
        }

        public GpsSensorCalibration()
        {
            // Goes through the setters, so every sensor starts from NotCalibrated rather than from
            // the enum's default value.
            Reset();
        }

        public GpsSensorCalibration(int val)
        {
            // Each mask keeps exactly two bits and ignores bits above 9; for example 0x1E4 (binary
            // 1 1110 0100) gives gyro 0, X 1, Y 2, Z 3, wheel 1.
            GyroZState = (CalibrationState)(val & 0x03);
            AccelerometerXState = (CalibrationState)((val >> 2) & 0x03);
            AccelerometerYState = (CalibrationState)((val >> 4) & 0x03);
            AccelerometerZState = (CalibrationState)((val >> 6) & 0x03);
            WheelTickState = (CalibrationState)((val >> 8) & 0x03);
        }

        #endregion Public function

        #region Property change notifier

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Property change notifier

        #region Private function

        private void OnPropertyChanged(String propertyName)
        {
            // With no subscriber the event is null, and invoking it would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Private function
        #region Public function

        public override bool Equals(Object obj)
        {
            GpsSensorCalibration sens = obj as GpsSensorCalibration;
            if (sens != null)
            {
                // All five states must match; any object that is not a GpsSensorCalibration, or
                // null, compares unequal.
                return (AccelerometerXState == sens.AccelerometerXState &&
                        AccelerometerYState == sens.AccelerometerYState &&
                        AccelerometerZState == sens.AccelerometerZState &&
                        GyroZState == sens.GyroZState &&
                        WheelTickState == sens.WheelTickState);
            }

            return false;
        }


        public override int GetHashCode()
        {
            // Equal objects pack to the same integer, so the hash stays consistent with Equals.
            return ToInt();
        }

        public int ToInt()
        {
            // Adding shifted values equals a bitwise OR only while each state fits in two bits; a
            // larger value would spill into the next sensor's bits.
            return (int)GyroZState +
                   ((int)AccelerometerXState << 2) +
                   ((int)AccelerometerYState << 4) +
                   ((int)AccelerometerZState << 6) +
                   ((int)WheelTickState << 8);
        }

        /// <summary>
        /// Returns the calibration value in percent.
        /// The maximum value is 100
        /// </summary>
        public int ToPercent()
        {
            // Integer division runs per term, left to right: a state of 3 gives 300/3/5 = 20, 2
            // gives 200/3 = 66, then 13, and 1 gives 33, then 6, so only all five at 3 reach 100.
            int percent = ((int)GyroZState) * 100 / 3 / 5 +
                          ((int)AccelerometerXState) * 100 / 3 / 5 +
                          ((int)AccelerometerYState) * 100 / 3 / 5 +
                          ((int)AccelerometerZState) * 100 / 3 / 5 +
                          ((int)WheelTickState) * 100 / 3 / 5;
            return percent;
        }

        public override String ToString()
        {
            // Base-2 output has no leading zeros, so 1 prints as "1" and 2 as "10".
            String str = String.Format("GyroZ={0} AccelX={1} AccelY={2} AccelZ={3} WheelTicks={4}",
                                        Convert.ToString(((int)GyroZState), 2),
                                        Convert.ToString(((int)AccelerometerXState), 2),
                                        Convert.ToString(((int)AccelerometerYState), 2),
                                        Convert.ToString(((int)AccelerometerZState), 2),
                                        Convert.ToString(((int)WheelTickState), 2));

            return str;
        }

        internal void Reset()
        {
            // Uses the setters, so subscribers hear about each sensor whose state actually drops
            // back.
            AccelerometerXState = CalibrationState.NotCalibrated;
            AccelerometerYState = CalibrationState.NotCalibrated;
            AccelerometerZState = CalibrationState.NotCalibrated;
            GyroZState = CalibrationState.NotCalibrated;
            WheelTickState = CalibrationState.NotCalibrated;
        }
        #endregion Public function
    }
}

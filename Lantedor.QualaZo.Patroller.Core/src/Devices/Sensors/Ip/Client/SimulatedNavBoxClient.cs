using System;
using System.IO;
using System.Net;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Entities.Navigation;

namespace Lantedor.QualaZo.Patroller.Core.Devices.Sensors.IP.Client
{
    /// <summary>
    /// An <see cref="INavBoxClient"/> implementation that use data from a Nav box log as input.
    /// </summary>
    internal class SimulatedNavBoxClient : INavBoxClient
    {
        /// <summary>
        /// Protocol version passed to NavBoxData.Parse for replayed lines; recorded lines must be
        /// in this format.
        /// </summary>
        private const string ClientProtocolVersion = "v1";
        private readonly StreamReader m_reader;

        private bool m_disposed;

        /// <summary>
        /// Starting DoP values for the replay. They are changed in place on each call, and the same
        /// instance is returned every time.
        /// </summary>
        private NavDoP m_lastDop = new NavDoP
        {
            GeometricDop = 10.34,
            PositionDop = 11.87,
            TimeDop = 18.9,
            HorizontalDop = 9.85,
            VerticalDop = 8.53,
            EastingDop = 13.32,
            NorthingDop = 10.06
        };

        #region Contructors

        public SimulatedNavBoxClient(string navBoxLogPath)
        {
            // An empty path is rejected here as well as null, although the exception type names
            // only null.
            if (String.IsNullOrEmpty(navBoxLogPath))
            {
                throw new ArgumentNullException(nameof(navBoxLogPath));
            }
            // The file is opened here and kept open until Dispose, so a missing file fails at
            // construction.
            m_reader = new StreamReader(navBoxLogPath);
        }

        #endregion Contructors

        #region Public Methods

        #region Public Dispose Methods

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Protected Dispose Methods

        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    if (m_reader != null)
                    {
                        m_reader.Dispose();
                    }
                }
            }

            m_disposed = true;
        }

        #endregion

        #region INavBoxClient Members

        /// <summary>
        /// Stops the on-going calibration if one is in progress
        /// </summary>
        public void AbortCalibration()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the critical temperature threshold
        /// </summary>
        /// <returns></returns>
        public int GetCriticalTemperatureThreshold()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the GPS accelerometer offset
        /// </summary>
        /// <returns></returns>
        public OffsetData GetGpsAccelerometerOffset()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return GPS antenna offset. The offset data contains offset in X and Y
        /// direction. Offset in Z is not returned at this time.
        /// </summary>
        /// <returns></returns>
        public OffsetData GetGpsAntennaOffset()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the speed threshold (in km/h) for switching between moving and
        /// stationary GPS modes.
        /// </summary>
        public int GetGpsMovingThreshold()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets timeout (in seconds) from startup to the first time GPS fix
        /// is considered good enough to use for calibration, etc.
        /// </summary>
        public int GetGpsReadyTimeout()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get the input source the NAvBox is currently using
        /// </summary>
        /// <returns></returns>
        public OdometrySignalSource GetInputState()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the max speed configured for the NavBox
        /// </summary>
        /// <returns></returns>
        public int GetMaxSpeed()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the min speed configured for the NAvBox
        /// </summary>
        /// <returns></returns>
        public int GetMinSpeed()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the number of missed tags considered WARNING by the NavBox
        /// </summary>
        /// <returns></returns>
        public int GetMissedTagsWarningThreshold()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Polls for NavBox data.
        /// </summary>
        /// <param name="timeout">Time to wait until this API should throw an exception.</param>
        /// <returns>An instance of type <type>NavBoxData</type> with all data gotten from the NAvBox.</returns>
        public NavBoxData GetNavBoxData(int timeout)
        {
            string line = ReadNextLine();
            // When the log is used up, an empty NavBoxData is returned rather than an exception,
            // so polling goes on without failing.
            if (string.IsNullOrEmpty(line))
            {
                return new NavBoxData();
            }
            else
            {
                return NavBoxData.Parse(line, ClientProtocolVersion);
            }
        }

        /// <summary>
        /// Poly for NavNox GPS DOP.
        /// </summary>
        /// <param name="timeOut">Time to wait until this API should throw an exception.</param>
        /// <returns>An instance of type <see cref="NavDoP"/> with the current simulated DOP.</returns>
        public NavDoP GetNavBoxDoP(int timeOut)
        {
            // Make the DoP fluctuate.
            // So they can be differentiate in the trace view.
            m_lastDop.GeometricDop += 0.01;
            m_lastDop.PositionDop += 0.01;
            m_lastDop.TimeDop += 0.01;

            m_lastDop.HorizontalDop += 0.01;
            m_lastDop.VerticalDop += 0.01;

            m_lastDop.EastingDop += 0.01;
            m_lastDop.NorthingDop += 0.01;
            // The shared instance is returned, so earlier results held by callers change as well.
            return m_lastDop;
        }

        /// <summary>
        /// Polls for the nav box setup data
        /// </summary>
        /// <param name="timeout">Time to wait until this API should throw an exception.</param>
        /// <returns></returns>
        public NavBoxSetupData GetNavBoxSetupData(int timeout)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the number of RFID reprogramming attempts
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfRfidReprogrammingAttempts()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the RFID verification timeout in seconds
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfRfidVerificationTimeout()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the number of RFID tags that are currently being supported
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfSupportedTags()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the number of wheel ticks per RFID tag.
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfWheelTicksPerTag()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the percentage of missed tags considered CRITICAL by the NavBox
        /// </summary>
        /// <returns></returns>
        public int GetPercentMissedTagsCritical()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the pulse gain
        /// </summary>
        /// <returns></returns>
        public int GetPulseGain()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the pulse offset
        /// </summary>
        /// <returns></returns>
        public int GetPulseOffset()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the pulse polarity
        /// true = Positive polarity , false = negative polarity
        /// </summary>
        /// <returns></returns>
        public bool GetPulsePolarity()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the time in ms the board waits before using the Wheel Speed Pulse after transitioning into reverse
        /// </summary>
        /// <returns></returns>
        public int GetPulseReverseSignalTimeout()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the software version and serial number unique identifier for the NavBox.
        /// </summary>
        /// <returns></returns>
        public NavBoxVersion GetVersions()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the warning temperature threshold
        /// </summary>
        /// <returns></returns>
        public int GetWarningTemperatureThreshold()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Set the diagnostic level for the NavBox
        /// </summary>
        /// <param name="diagnosticMode"></param>
        public void SetDiagnosticMode(DiagnosticMode diagnosticMode)
        {
            // Cannot set the diagnostic on the log player.
        }

        /// <summary>
        /// Set the expected number of tags
        /// This is used by the RFID to determine to start looking for missed tags or not.
        /// </summary>
        /// <param name="nbTags"></param>
        public void SetExpectedNumberOfRfidTags(int nbTags)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Set GPS accelerometer offset
        /// </summary>
        /// <param name="data"></param>
        public void SetGpsAccelerometerOffset(OffsetData data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sets the GPS antenna offset. The offset data carries offset in X and Y
        /// direction.
        /// </summary>
        /// <param name="data"></param>
        public void SetGpsAntennaOffset(OffsetData data)
        {
            throw new NotImplementedException();
        }

        public void SetInputState(OdometrySignalSource desiredInput)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Set the pulse polarity
        /// </summary>
        /// <param name="polarity"></param>
        public void SetPulsePolarity(bool polarity)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Initiates a calibration on the NavBox.
        /// </summary>
        public void StartCalibration()
        {
            throw new NotImplementedException();
        }

        public bool TryChangeIpAddress(IPAddress ipAddress)
        {
            // Rediscovery with this client in place reaches this call, and the throw is caught by
            // DiscoverNavClient.
            throw new NotImplementedException();
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the first line from the log that has a "Data:". When all lines are exchausted,
        /// return an empty line.
        /// </summary>
        private string ReadNextLine()
        {
            // The lock makes concurrent readers each take a whole line; the reader is never
            // replaced, so locking on it is stable.
            lock (m_reader)
            {
                string line;
                while ((line = m_reader.ReadLine()) != null)
                {
                    // Lines without the "Data: " marker are skipped; only the text after the
                    // marker is returned.
                    int dataIndex = line.IndexOf("Data: ");
                    if (dataIndex != -1)
                    {
                        return line.Substring(dataIndex + "Data: ".Length);
                    }
                }

                // Empty means the end of the file; the reader stays at the end, so every later
                // call also returns empty.
                return string.Empty;
            }
        }

        #endregion Private Methods
    }
}

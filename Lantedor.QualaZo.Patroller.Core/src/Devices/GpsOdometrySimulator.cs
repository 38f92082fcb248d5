/*
 * Replays a recorded text file as live location and odometry data. A timer fires every 500 ms,
 * reads one line under a lock, and hands it to ExtractRecord, which routes it by prefix to a
 * parser that raises GpsChanged or OdometryChanged on the timer thread. The reader is shared
 * state: OpenFile opens it, and Reset replaces it whenever the file has ended or was never opened,
 * so playback loops and a missing file is retried on each tick. Listeners subscribe through the
 * Add and Remove overloads, and Dispose stops the timer, waiting for running callbacks, before it
 * closes the reader.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Sensors;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Communication;
using GpsEventArgs = Lantedor.QualaZo.Patroller.Core.Communication.GpsEventArgs;
using OdometryEventArgs = Lantedor.QualaZo.Patroller.Core.Communication.OdometryEventArgs;
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Create a GPS and Odometry data using a simulation file
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    class GpsOdometrySimulator : IGpsProvider, IOdometryProvider, IDisposable
    {
        #region Private constants
        // Device name used by the message manager
        private const string MessageSourceName = "GpsOdometrySimulator";
        /// <summary>
        /// Upper bound on how long Dispose blocks waiting for a running tick to finish; once it
        /// passes, a warning is posted and disposal carries on.
        /// </summary>
        private const int DisposeWaitTimeMilliseconds = 5000;
        /// <summary>
        /// Searched for anywhere in the line, not only at its start; ExtractRecord checks this
        /// prefix before the odometry one.
        /// </summary>
        private const string GpsPrefix = "GPS";
        private const string OdometryPrefix = "ODOMETRY";
        /// <summary>
        /// Splits a record into fields, where field 0 carries the prefix and fields 1 to 5 each
        /// hold one key=value pair.
        /// </summary>
        private const char Separator = ';';
        #endregion

        #region Private members
        /// <summary>
        /// Used as both the first delay and the period, so the first line is read half a second
        /// after construction and then one line every half second.
        /// </summary>
        private readonly TimeSpan m_eventTimeInterval = new TimeSpan(0, 0, 0, 0, 500);
        /// <summary>
        /// Stays null when OpenFile returns false, which only happens when no file name is
        /// configured; then no ticks ever run and Dispose skips the timer.
        /// </summary>
        private readonly Timer m_timer;
        private bool m_disposed;
        /// <summary>
        /// Guards m_streamReader between timer callbacks, which can overlap on thread-pool threads,
        /// and OpenFile. Monitor is reentrant, so OpenFile taking it again inside a tick's lock
        /// does not block.
        /// </summary>
        private readonly object m_lock = new object();
        /// <summary>
        /// Null until the file opens, and nulled again by Reset before it reopens, so a tick may
        /// find it null.
        /// </summary>
        private StreamReader m_streamReader;
        #endregion

        #region Public events
        public event ProviderEventArgsDelegate<IGpsProvider, GpsEventArgs> GpsChanged;
        public event ProviderEventArgsDelegate<IOdometryProvider, OdometryEventArgs> OdometryChanged;
        #endregion

        #region Constructor/destructor
        /// <summary>
        /// Initializes a new instance of the GPS simulator.
        /// </summary>
        internal GpsOdometrySimulator()
        {
            // OpenFile returns true even when the file is missing or fails to open, so the timer
            // still starts and each tick retries through Reset. Only an empty setting leaves the
            // simulator without a timer.
            if (OpenFile())
            {
                m_timer = new Timer(OnTimerTick, null, m_eventTimeInterval, m_eventTimeInterval);
            }
        }

        /// <summary>
        /// Dispose used resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <seealso cref="GpsOdometrySimulator"/> reclaimed by garbage collection.
        /// </summary>
        ~GpsOdometrySimulator()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes managed objects if "disposing" is true.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            // Set before any cleanup, so a repeated Dispose returns at once even if the cleanup
            // below times out or throws.
            m_disposed = true;

            // On the finalizer path only the flag is set, and the timer and reader are left alone
            // because other managed objects may already have been finalized.
            if (!disposing)
                // Nothing to dispose.
                return;

            if (m_timer != null)
            {
                // Synchronize timer disposal to ensure its callback will no longer execute (kinda like stopping the timer).
                using (var handle = new ManualResetEvent(false))
                {
                    // Dispose(WaitHandle) signals the handle once every queued or running callback
                    // has finished. It returns false if the timer was already disposed, and then
                    // there is nothing to wait for.
                    if (m_timer.Dispose(handle))
                    {
                        // Waiting before closing the reader keeps a tick from reading a disposed
                        // stream; after 5000 ms the reader is closed anyway.
                        if (!handle.WaitOne(DisposeWaitTimeMilliseconds))
                        {
                            MessageManager.This.PostWarning(
                                MessageSourceName,
                                string.Format("Timer disposal didn't complete within a delay of {0} milliseconds.",
                                    DisposeWaitTimeMilliseconds));
                        }
                    }
                }
            }

            try
            {
                // Releases the file handle; the field is nulled so it no longer refers to a closed
                // reader.
                m_streamReader?.Dispose();
                m_streamReader = null;
            }
            catch (Exception ex)
            {
                MessageManager.This.PostError(
                    MessageSourceName,
                    "Failed to dispose the stream reader on simulation file '" + SettingsManager.SettingPathSimulationFile + "': " +
                    ex.Message.DotTerminated(),
                    ex);
            }
        }
        #endregion

        #region Event methods
        /// <summary>
        /// Simulate a GPS info at regular interval
        /// </summary>
        private void OnTimerTick(object state)
        {
            try
            {
                string buffer;
                // All access to m_streamReader stays inside the lock, while parsing and event
                // raising happen after the lock is released so slow listeners do not hold it.
                lock (m_lock)
                {
                    // Restart the file if necessary (i.e. at the end of the file or not yet opened)
                    if (m_streamReader?.EndOfStream ?? true)
                        Reset();
                    // Ensure the binary readers are valid (i.e. when the resource has to be created)
                    if (m_streamReader == null)
                        return;
                    // Stream the string
                    buffer = m_streamReader.ReadLine();
                    // Restart if reached end of file
                    if (buffer == null)
                    {
                        // ReadLine returns null only at end of stream, so the reader is reopened
                        // from the top and this tick emits nothing.
                        Reset();
                        return;
                    }
                }

                // Extract the input string
                ExtractRecord(buffer);
            }
            catch (Exception ex)
            {
                // The parsers catch their own errors, so this mainly reports failures while
                // reading the file or reopening it.
                MessageManager.This.PostErrorOnce(
                    MessageSourceName,
                    "Error while extracting GPS or odometry record from '" + SettingsManager.SettingPathSimulationFile + "': " +
                    ex.Message.DotTerminated(),
                    ex);
            }
        }
        #endregion

        #region IProvider<IGpsListener, GpsEventArgs> members
        /// <summary>
        /// Add a listener to the provider.
        /// </summary>
        /// <param name="listener">Listener to add</param>
        public void Add(IGpsListener listener)
        {
            // A null listener is ignored rather than rejected; adding the same listener twice
            // subscribes its handler twice, so it is called twice per record.
            if (listener != null)
                GpsChanged += listener.HandleGpsChanged;
        }

        /// <summary>
        /// Add a listener to the provider.
        /// </summary>
        /// <param name="listener">Listener to add</param>
        public void Add(IOdometryListener listener)
        {
            if (listener != null)
                OdometryChanged += listener.HandleOdometryChanged;
        }

        /// <summary>
        /// Remove a listener from the provider.
        /// </summary>
        /// <param name="listener">Listener to remove</param>
        public void Remove(IGpsListener listener)
        {
            // Removes one subscription of the handler; removing a listener that was never added
            // does nothing.
            if (listener != null)
                GpsChanged -= listener.HandleGpsChanged;
        }

        /// <summary>
        /// Remove a listener from the provider.
        /// </summary>
        /// <param name="listener">Listener to remove</param>
        public void Remove(IOdometryListener listener)
        {
            if (listener != null)
                OdometryChanged -= listener.HandleOdometryChanged;
        }
        #endregion

        /// <summary>
        /// Extract and return the value from "X=Y".
        /// </summary>
        private static string GetValue(string attribute)
        {
            // IndexOf returns -1 when there is no '=', so Substring(0) returns the whole field.
            // For example, "A=12.5" gives "12.5", and the key itself is never checked.
            return attribute.Substring(attribute.IndexOf('=') + 1);
        }

        /// <summary>
        /// Extract the values from the string
        /// </summary>
        private void ExtractGps(string pBuffer)
        {
            try
            {
                // Fields are read by position, so only their order in the line matters, not their
                // keys.
                var parameters = pBuffer.Split(Separator);

                // Lines with fewer than six fields are skipped without a message, and any fields
                // after the sixth are ignored.
                if (parameters.Length < 6)
                    return;

                // Invariant culture makes '.' the decimal separator whatever the machine's
                // regional settings; a value that cannot be parsed throws and is caught below.
                var longitude = Convert.ToDouble(GetValue(parameters[1]), CultureInfo.InvariantCulture);
                var latitude = Convert.ToDouble(GetValue(parameters[2]), CultureInfo.InvariantCulture);
                var heading = Convert.ToDouble(GetValue(parameters[3]), CultureInfo.InvariantCulture);
                var speed = Convert.ToDouble(GetValue(parameters[4]), CultureInfo.InvariantCulture);
                // Parsed as an integer, so a fractional value such as "1.5" throws FormatException
                // and the whole record is dropped with a warning.
                var timestamp = Convert.ToInt32(GetValue(parameters[5]), CultureInfo.InvariantCulture);

                // Create a GPS on the current thread
                var gpsInfo = new GpsMeasure(
                    DateTime.Now,
                    new Point2D(longitude, latitude),
                    new Heading(heading, AngleUnit.Degree),
                    speed,
                    timestamp,
                    0L,
                    new NavDoP());

                // Notify the changes
                GpsChanged?.Invoke(this, new GpsEventArgs(gpsInfo));
            }
            catch (Exception ex)
            {
                // The event is raised inside the try, so this catches exceptions thrown by
                // GpsChanged handlers as well as parsing errors.
                MessageManager.This.PostWarningOnceOverShortMesssage(
                    MessageSourceName,
                    "Failed to extract GPS info: " + ex.Message.DotTerminated(),
                    ex);
            }
        }

        /// <summary>
        /// Extract the values from the string
        /// </summary>
        private void ExtractOdometry(string pBuffer)
        {
            try
            {
                // Same layout as a GPS record, except that the sixth field is a distance parsed as
                // a double.
                var parameters = pBuffer.Split(Separator);

                if (parameters.Length < 6)
                    return;

                var longitude = Convert.ToDouble(GetValue(parameters[1]), CultureInfo.InvariantCulture);
                var latitude = Convert.ToDouble(GetValue(parameters[2]), CultureInfo.InvariantCulture);
                var heading = Convert.ToDouble(GetValue(parameters[3]), CultureInfo.InvariantCulture);
                var speed = Convert.ToDouble(GetValue(parameters[4]), CultureInfo.InvariantCulture);
                var distance = Convert.ToDouble(GetValue(parameters[5]), CultureInfo.InvariantCulture);

                // Create an odometry record on the current thread
                var odometry = new Odometry(
                    DateTime.Now,
                    new Point2D(longitude, latitude),
                    new Heading(heading, AngleUnit.Degree),
                    speed,
                    distance);

                // Notify the changes
                OdometryChanged?.Invoke(this, new OdometryEventArgs(odometry));
            }
            catch (Exception ex)
            {
                // As in ExtractGps, this also catches exceptions thrown by OdometryChanged
                // handlers.
                MessageManager.This.PostWarningOnceOverShortMesssage(
                    MessageSourceName,
                    "Failed to extract odometry info: " + ex.Message.DotTerminated(),
                    ex);
            }
        }
        /// <summary>
        /// Extract the values from the string
        /// </summary>
        private void ExtractRecord(string buffer)
        {
            // Blank lines in the file are skipped, and each one still uses up a tick.
            if (string.IsNullOrEmpty(buffer))
            {
                return;
            }

            // GPS is checked first, so a line containing both GPS and ODOMETRY goes to ExtractGps;
            // a line containing neither is ignored.
            if (buffer.IndexOf(GpsPrefix, StringComparison.Ordinal) >= 0)
            {
                ExtractGps(buffer);
            }
            else if (buffer.IndexOf(OdometryPrefix, StringComparison.Ordinal) >= 0)
            {
                ExtractOdometry(buffer);
            }
        }

        /// <summary>
        /// Open the simulation file
        /// </summary>
        private bool OpenFile()
        {
            // Read again on every call, including each reopen triggered by Reset.
            var fileName = SettingsManager.SettingPathSimulationFile;

            if (string.IsNullOrEmpty(fileName))
            {
                MessageManager.This.PostWarningOnceOverShortMesssage(
                    MessageSourceName,
                    "Simulation filename not defined. The GPS and odometry simulator will be disabled.");
                return false;
            }

            try
            {
                // Existence is checked first, so a missing file posts a warning instead of
                // throwing; the reader stays null and the next tick retries.
                if (File.Exists(fileName))
                {
                    // Reentrant when reached from Reset inside OnTimerTick's lock.
                    lock (m_lock)
                        m_streamReader = File.OpenText(fileName);
                }
                else
                {
                    MessageManager.This.PostWarningOnceOverShortMesssage(
                        MessageSourceName,
                        "The GPS and odometry simulation file does not exist. The simulation is disabled until the file '" + fileName + "' exists.");
                }
            }
            catch (Exception ex)
            {
                MessageManager.This.PostErrorOnce(
                    MessageSourceName,
                    "Failed to open the GPS and odometry simulation file: " + ex.Message.DotTerminated() +
                    " The simulation is disabled until the file '" + fileName + "' can be opened.",
                    ex);
            }

            // True whenever a file name is configured, whether or not the file opened, so the
            // constructor still starts the retrying timer.
            return true;
        }
        /// <summary>
        /// Reset the file
        /// </summary>
        private void Reset()
        {
            // Called with m_lock held from OnTimerTick. Closing before reopening releases the old
            // file handle, and nulling first leaves the field null if OpenFile cannot open the
            // file.
            m_streamReader?.Close();
            m_streamReader = null;
            OpenFile();
        }
    }
}

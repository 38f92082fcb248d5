using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Timers;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Read image manager build the capture parameters for each read, wait for them to be ready, and notify when they are.
    /// </summary>
    public class ReadImageManager : IReadImageManager
    {
        private ITimerFactory m_timerFactory;

        public event EventHandler<ReadImageCollector> ReadReady;

        private readonly Dictionary<CameraOrientationType, string> m_configurations = new Dictionary<CameraOrientationType, string>();
        private readonly string m_sourceName = "AdditionalContextImages";
        private readonly HashSet<ReadImageCollector> m_pendingCollectors = new HashSet<ReadImageCollector>();


        public ReadImageManager(ITimerFactory timerFactory)
        {
            m_timerFactory = timerFactory;
        }

        /// <summary>
        /// Adds a read to the manager, builds the capture parameters for it and notifies once they are ready.
        /// </summary>
        /// <param name="read"></param>
        /// <param name="patrollerSpeed"></param>
        public void AddRead(Vehicle read, double patrollerSpeed)
        {
            // An orientation with no configured settings gives an empty string, which still goes
            // to ReadImageParameters.
            var captureConfiguration = GetConfiguration(read.CameraOrientation);

            // The read time is taken in UTC so it compares directly with the GNSS corrected time,
            // which is already UTC.
            var referenceTimestamp = read.TimeStamp.ToUniversalTime();
            MessageManager.This.PostDebug(m_sourceName, $"Adding plate read '{read.PlateNumber}' to ReadImageManager with original read timestamp '{referenceTimestamp:yyyy-MM-dd HH:mm:ss.fff}'. The patroller speed is '{patrollerSpeed}' and read image config is '{captureConfiguration}'.");

            // DateTime.MinValue means no satellite correction exists; only then is the camera's
            // own UTC time kept as the reference.
            if (read.GnssCorrectedTimeStampUtc != DateTime.MinValue)
            {
                MessageManager.This.PostDebug(m_sourceName, $"GNSS corrected timestamp for read '{read.PlateNumber}' is '{read.GnssCorrectedTimeStampUtc:yyyy-MM-dd HH:mm:ss.fff}' and delta is {read.GnssCorrectedTimeStampUtc - referenceTimestamp}.");
                referenceTimestamp = read.GnssCorrectedTimeStampUtc;
            }

            var parameters = new ReadImageParameters(captureConfiguration, patrollerSpeed, referenceTimestamp, m_timerFactory);

            for (var i = 0; i < parameters.Times.Length; i++)
            {
                MessageManager.This.PostDebug(m_sourceName, $"Capture parameter {i + 1} for read '{read.PlateNumber}' is camera name '{parameters.Times[i].CameraName}' at time '{parameters.Times[i].When:yyyy-MM-dd HH:mm:ss.fff}'.");
            }

            var collector = new ReadImageCollector(read, parameters);
            InvokeReadReady(collector);
        }

        public string GetConfiguration(CameraOrientationType cameraOrientation)
        {
            return m_configurations.ContainsKey(cameraOrientation) ? m_configurations[cameraOrientation] : string.Empty;
        }

        public void Initialize(
            string frontLeft,
            string frontRight,
            string rearLeft,
            string rearRight)
        {
            // Every call replaces the whole mapping; blank or null settings leave that orientation
            // unconfigured, so its reads get an empty configuration.
            m_configurations.Clear();
            if (!string.IsNullOrWhiteSpace(frontLeft))
                m_configurations.Add(CameraOrientationType.Left, frontLeft);
            if (!string.IsNullOrWhiteSpace(frontRight))
                m_configurations.Add(CameraOrientationType.Right, frontRight);
            if (!string.IsNullOrWhiteSpace(rearLeft))
                m_configurations.Add(CameraOrientationType.RearLeft, rearLeft);
            if (!string.IsNullOrWhiteSpace(rearRight))
                m_configurations.Add(CameraOrientationType.RearRight, rearRight);
        }

        private void InvokeReadReady(ReadImageCollector collector)
        {
            // The handler is subscribed before the IsReady check so a Ready event raised in between
            // still reaches it; parameters already ready on construction make ReadReady fire at once.
            lock (m_pendingCollectors)
                m_pendingCollectors.Add(collector);
            // Otherwise ReadReady fires later from the parameters' Ready event, possibly on
            // another thread.
            collector.Ready += Collector_Ready;
            if (collector.IsReady)
            {
                Collector_Ready(collector, EventArgs.Empty);
            }
        }

        private void Collector_Ready(object sender, EventArgs e)
        {
            if (sender is ReadImageCollector collector)
            {
                // Removing it from the pending set makes each collector report at most once, and
                // unsubscribing lets the manager drop its reference to it.
                collector.Ready -= Collector_Ready;
                bool first;
                lock (m_pendingCollectors)
                    first = m_pendingCollectors.Remove(collector);
                if (first)
                    ReadReady?.Invoke(this, collector);
            }
        }
    }
}

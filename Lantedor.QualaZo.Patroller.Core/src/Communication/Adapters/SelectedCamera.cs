using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    /// <summary>
    /// Describes a camera used by patroller with its name, orientation, plate reader and its purpose in lane.
    /// </summary>
    internal class SelectedCamera
    {
        /// <summary>
        /// Name of the camera.
        /// </summary>
        internal string CameraName { get; set; }
        /// <summary>
        /// Orientations of the camera.
        /// </summary>
        internal CameraOrientationType CameraOrientation { get; set; }
        /// <summary>
        /// Name of the plate reader
        /// </summary>
        internal string PlateReaderName { get; set; }
        /// <summary>
        /// Purpose of the camera used in patroller.
        /// </summary>
        internal PlateReaderCameraType Purpose { get; set; }
    }

    /// <summary>
    /// Defines an abstraction to manage the list of available tire cameras.
    /// </summary>
    internal sealed class TireCamerasStates : IEnumerable<Tuple<string, bool>>
    {
        /// <summary>
        /// Adds a camera to the selected tire camera group.
        /// </summary>
        /// <param name="hostname"><see cref="string"/> - host the camera is attached to.</param>
        /// <param name="lprCamera"><see cref="string"/> - where the camera is connected to in the host.</param>
        public void AddTireCamera(string hostname, string lprCamera)
        {
            // Key is the host plus the connection on that host; a pair already present keeps its
            // current state.
            var key = new Tuple<string, string>(hostname, lprCamera);
            lock (m_tireCamerasByHostsLock)
            {
                if (!m_tireCamerasByHosts.ContainsKey(key))
                {
                    // New cameras start as not holding a valid vehicle, so they count as invalid
                    // until set.
                    m_tireCamerasByHosts.Add(key, false);
                }
            }
        }

        /// <summary>
        /// Gets an enumerator over the list of available tire cameras.
        /// </summary>
        /// <returns>An enumerator over the list of available tire cameras augmented with a state (valid/invalid vehicle).</returns>
        public IEnumerator<Tuple<string, bool>> GetEnumerator()
        {
            var tireCamerasList = new List<Tuple<string, bool>>();
            // When overtime is not enabled the enumeration is empty even if cameras were added.
            if (SettingsManager.SettingUseOvertime == OvertimeType.OvertimeWithTireImages)
            {
                lock (m_tireCamerasByHostsLock)
                {
                    // A snapshot is copied under the lock so callers iterate without holding it
                    // and without seeing concurrent changes.
                    foreach (var kvp in m_tireCamerasByHosts)
                    {
                        // Display text is host, " : ", then connection, e.g. "hostA : cam1".
                        tireCamerasList.Add(new Tuple<string, bool>($"{kvp.Key.Item1} : {kvp.Key.Item2}", kvp.Value));
                    }
                }
            }
            return tireCamerasList.GetEnumerator();
        }

        /// <summary>
        /// Sets the state (valid/invalid) of a camera.
        /// </summary>
        /// <param name="hostname"><see cref="string"/> - host the camera is attached to.</param>
        /// <param name="lprCamera"><see cref="string"/> - where the camera is connected to in the host.</param>
        /// <param name="state"><see langword="true"/> if the vehicle is valid, otherwise <see langword="false"/>.</param>
        public void SetState(string hostname, string lprCamera, bool state)
        {
            var key = Tuple.Create(hostname, lprCamera);
            lock (m_tireCamerasByHostsLock)
            {
                // Unknown cameras are ignored; a state never adds a new entry.
                if (m_tireCamerasByHosts.ContainsKey(key))
                {
                    m_tireCamerasByHosts[key] = state;
                }
            }
        }

        /// <summary>
        /// Count the number of cameras with an invalid detected plate.
        /// </summary>
        /// <returns>The number of cameras with an invalid detected plate.</returns>
        public int CountInvalid()
        {
            // Follows the same overtime rule as enumeration, so the count matches what the list
            // shows.
            if (SettingsManager.SettingUseOvertime != OvertimeType.OvertimeWithTireImages)
                return 0;

            lock (m_tireCamerasByHostsLock)
            {
                // Counts entries still false, which includes cameras whose state was never set.
                return m_tireCamerasByHosts.Count(kvp => kvp.Value == false);
            }
        }

        /// <summary>
        /// Entry generator of this class.
        /// </summary>
        /// <remarks>
        /// The entries are the camera names and is to be used to populate the UI with the right text.
        /// </remarks>
        /// <returns>An enumerator over the list of available tire cameras.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private readonly Dictionary<Tuple<string, string>, bool> m_tireCamerasByHosts = new Dictionary<Tuple<string, string>, bool>();
        /// <summary>
        /// Guards every read and write of the dictionary, which is not thread-safe by itself.
        /// </summary>
        private readonly object m_tireCamerasByHostsLock = new object();
    }
}

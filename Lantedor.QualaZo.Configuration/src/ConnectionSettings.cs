/*
 * Holds the address of one plate reader server and an array pairing each camera name with the
 * direction it faces. Every constructor stores the host and fills the array, falling back to a
 * single entry built from the static defaults when no usable associations are given. The lookups
 * read that array in order and answer with Front or Empty when nothing matches. They are guarded
 * by HasCameras, so a null or empty array never throws. Equality compares the host and then the
 * entries position by position, and the hash combines the same data so equal settings land in the
 * same bucket.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Enumerations;
using System.Linq;

namespace Lantedor.QualaZo.Configuration
{
    /// <summary>
    /// Data container for a Plate Reader server configuration.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public struct ConnectionSettings
    {
        /// <summary>
        /// Static and writable, so assigning a new value here changes what every later constructor
        /// uses for its fallback entry, while existing instances keep the name they were built
        /// with.
        /// </summary>
        public static string DefaultCameraName = "Lpr Camera";
        public static CameraOrientationType DefaultCameraOrientation = CameraOrientationType.Left;

        /// <summary>
        /// Contain the host name and camera orientation for Lpr
        /// </summary>
        /// <param name="pHost">Full name of the machine.</param>
        public ConnectionSettings(string pHost)
        {
            PlateReaderHost = pHost;

            // The single-host form always yields exactly one entry. Its fields can be set in place
            // because an array element of a struct type is a variable, not a copy.
            SettingCamerasOrientation = new OrientationPerCameraSettings[1];
            SettingCamerasOrientation[0].LprCameraName = DefaultCameraName;
            SettingCamerasOrientation[0].CameraOrientation = DefaultCameraOrientation;
        }

        /// <summary>
        /// Contain the host name and camera orientation for Lpr
        /// </summary>
        /// <param name="pHost">Full name of the machine.</param>
        /// <param name="cameraAssociations">A list of camera associations for multiple LPR camera on the same server.</param>
        public ConnectionSettings(
            string pHost,
            Dictionary<string, CameraOrientationType> cameraAssociations)
        {
            PlateReaderHost = pHost;

            // A null dictionary and an empty one both lead to the one default entry, so an
            // instance built this way always has at least one camera.
            if (cameraAssociations == null || cameraAssociations.Count == 0)
            {
                SettingCamerasOrientation = new OrientationPerCameraSettings[1];
                SettingCamerasOrientation[0].LprCameraName = DefaultCameraName;
                SettingCamerasOrientation[0].CameraOrientation = DefaultCameraOrientation;
            }
            else
            {
                var cameraOrientationSettings = new List<OrientationPerCameraSettings>();
                // Each key and value pair becomes one entry, and names stay distinct because
                // dictionary keys are unique, which keeps GetAllCameraOrientationAssociation from
                // failing on the result.
                cameraOrientationSettings.AddRange(cameraAssociations.Select(s => new OrientationPerCameraSettings(s.Key, s.Value)));
                SettingCamerasOrientation = cameraOrientationSettings.ToArray();
            }
        }

        /// <summary>
        /// Contain the host name and camera orientation for Lpr
        /// </summary>
        /// <param name="pHost">Full name of the machine.</param>
        /// <param name="cameraAssociations">A list of camera associations for multiple LPR camera on the same server.</param>
        public ConnectionSettings(
            string pHost,
            IEnumerable<OrientationPerCameraSettings> cameraAssociations)
        {
            PlateReaderHost = pHost;

            // Only null triggers the fallback here: an empty sequence is kept as an empty array,
            // and duplicate names are kept as given, unlike the dictionary form.
            if (cameraAssociations != null)
                SettingCamerasOrientation = cameraAssociations.ToArray();
            else
            {
                SettingCamerasOrientation = new OrientationPerCameraSettings[1];
                SettingCamerasOrientation[0].LprCameraName = DefaultCameraName;
                SettingCamerasOrientation[0].CameraOrientation = DefaultCameraOrientation;
            }
        }

        /// <summary>
        /// Host name of the Plate Reader server.
        /// </summary>
        [Settings("PlateReaderHost", Comment = "The hostname where the PlateReaderServer is. This can be a name or an IP.")]
        public string PlateReaderHost;

        /// <summary>
        /// Camera orientations for each Lpr camera
        /// </summary>
        [Settings("Cameras", Comment = "Set an orientation for each LPR camera of the host.")]
        public OrientationPerCameraSettings[] SettingCamerasOrientation;

        /// <summary>
        /// Gets the first camera with the given orientation.
        /// </summary>
        /// <param name="orientation">The orientation of the Cameras as a filter</param>
        /// <returns>Returns the first camera with that orientation, or Empty if there is none.</returns>
        public OrientationPerCameraSettings this[CameraOrientationType orientation]
        {
            get
            {   
                if (HasCameras)
                {
                    // Entries are searched in array order, so when two cameras share a direction
                    // the earlier one wins.
                    foreach (var cameraSetting in SettingCamerasOrientation)
                    {
                        if (cameraSetting.CameraOrientation == orientation)
                            return cameraSetting;
                    }
                }

                // Empty carries an empty name and Front, so a search for Front that finds nothing
                // still reports Front; check LprCameraName for an empty string to tell a miss from
                // a match.
                return OrientationPerCameraSettings.Empty;
            }
        }

        /// <summary>
        /// Checks if there are any cameras in the list.
        /// </summary>
        private bool HasCameras
        {
            // Every lookup goes through this guard, which is why a null array and an empty one
            // both behave as having no cameras.
            get { return SettingCamerasOrientation != null && SettingCamerasOrientation.Length > 0; }
        }

        /// <summary>
        /// Gets the orientation of the first associated camera.
        /// </summary>
        /// <returns>Returns Front by default if no camera association is found.</returns>
        public CameraOrientationType GetFirstCameraOrientation()
        {
            if(!HasCameras)
                return CameraOrientationType.FrontCenter;

            // The first entry decides, so with cameras set to Left then Rear this returns Left.
            return SettingCamerasOrientation[0].CameraOrientation;
        }

        /// <summary>
        /// Returns all the camera orientations available.
        /// </summary>
        public IEnumerable<CameraOrientationType> GetAllCameraOrientations()
        {
            if (HasCameras)
                return (SettingCamerasOrientation.Select(cam => cam.CameraOrientation)).ToList();

            return new List<CameraOrientationType>(0);
        }

        /// <summary>
        /// Returns a new dictionary from camera name to direction on each call, empty when there
        /// are no cameras, so callers may change it without touching this instance.
        /// </summary>
        public Dictionary<string, CameraOrientationType> GetAllCameraOrientationAssociation()
        {
            var dict = new Dictionary<string, CameraOrientationType>();
            if (HasCameras)
            {
                foreach (var cameraSetting in SettingCamerasOrientation)
                {
                    // Dictionary.Add throws ArgumentException when two entries share a name and
                    // ArgumentNullException when a name is null, so entries must have distinct,
                    // non-null names for this to succeed.
                    dict.Add(cameraSetting.LprCameraName, cameraSetting.CameraOrientation);
                }
            }
            return dict;
        }

        /// <summary>
        /// Checks if we have at least one orientation.
        /// </summary>
        /// <param name="orientation">Orientation to look for.</param>
        /// <returns>Returns True if the orientation exists.</returns>
        public bool HasOrientation(CameraOrientationType orientation)
        {
            return HasCameras && SettingCamerasOrientation.Any(setting => setting.CameraOrientation == orientation);
        }

        /// <summary>
        /// Gets the orientation of the camera associated.
        /// </summary>
        /// <param name="lprCameraName">Name of the camera to get the orientation from.</param>
        /// <returns>If the camera does not have associated information, then return Front.</returns>
        public CameraOrientationType GetCameraOrientation(string lprCameraName)
        {
            if (HasCameras)
            {
                foreach (var cameraSetting in SettingCamerasOrientation)
                {
                    // string.Equals is ordinal and case sensitive, so "Lpr Camera" and "lpr
                    // camera" differ. The entry's own name is the receiver of the call, so it must
                    // be non-null.
                    if (cameraSetting.LprCameraName.Equals(lprCameraName))
                        return cameraSetting.CameraOrientation;
                }
            }
            // An unknown name gets Front, the same answer as a camera actually set to Front.
            return CameraOrientationType.FrontCenter;
        }

        #region Equality

        /// <summary>
        /// Overrides the == operator.
        /// </summary>
        /// <param name="left">Left object</param>
        /// <param name="right">Right object</param>
        /// <returns>Returns true if both objects are equal.</returns>
        public static bool operator ==(ConnectionSettings left, ConnectionSettings right)
        {
            // The static string.Equals is ordinal and accepts nulls, so two null hosts match but a
            // null host and an empty host do not.
            if (!string.Equals(left.PlateReaderHost, right.PlateReaderHost))
                return false;

            if (left.SettingCamerasOrientation == null && right.SettingCamerasOrientation == null)
                return true;

            // The length check is reached only when both arrays are non-null, because the
            // both-null case returned above and the one-null cases end the chain before it.
            if (left.SettingCamerasOrientation != null && right.SettingCamerasOrientation == null 
             || right.SettingCamerasOrientation != null && left.SettingCamerasOrientation == null
             || left.SettingCamerasOrientation.Length != right.SettingCamerasOrientation.Length)
                return false;

            for (var i = 0; i < left.SettingCamerasOrientation.Length; i++)
            {
                // Entries are compared pair by pair with the entry type's own operator, so order
                // matters: cameras [A, B] and [B, A] are not equal.
                if (left.SettingCamerasOrientation[i] != right.SettingCamerasOrientation[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Overrides the != operator
        /// </summary>
        /// <param name="left">Left object</param>
        /// <param name="right">Right object</param>
        /// <returns>Returns false if the are not equal.</returns>
        public static bool operator !=(ConnectionSettings left, ConnectionSettings right)
        {
            return !(left == right);
        }

        /// <summary>
        /// To be able to use in a dictionary, set or any collection you have to override this method to base the hash
        /// on modifications that represent the notion of equality between two object.
        /// </summary>
        /// <returns>The hashcode of this instance.</returns>
        public override int GetHashCode()
        {
            // A null host hashes like an empty string; this can only make two unequal settings
            // share a hash, which collections allow.
            var hash = (PlateReaderHost ?? string.Empty).GetHashCode();

            if (SettingCamerasOrientation != null)
            {
                // XOR ignores order, and equal settings hold the same entries in the same order,
                // so they always get the same hash. Two identical entries cancel out: [A, A]
                // leaves just the host's hash.
                hash = SettingCamerasOrientation.Aggregate(hash, (current, ocs) => current ^ ocs.GetHashCode());
            }

            return hash;
        }

        /// <summary>
        /// Checks if both objects are the same.
        /// </summary>
        /// <param name="obj">Connection Settings object to compare.</param>
        /// <returns>Returns true if the objects are the same.</returns>
        public override bool Equals(object obj)
        {
            if (obj is ConnectionSettings)
            {
                var other = (ConnectionSettings)obj;

                if (other == default(ConnectionSettings))
                    return this == default(ConnectionSettings);

                // Delegates to the == operator, so Equals follows the same host and entry-by-entry
                // rules.
                return this == other;
            }
            
            return false;
        }

        #endregion
    }
}

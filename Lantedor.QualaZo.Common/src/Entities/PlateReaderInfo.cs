using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Holds configuration information about the LPR Plate Reader.
    /// </summary>
    [Serializable] //to be able to send this object as a parameter
    public class PlateReaderInfo
    {
        /// <summary>
        /// Name of the cameras used to support Plate Reader
        /// </summary>
        public List<string> CameraNames { get; set; }

        /// <summary>
        /// Name of the context cameras used to support Plate Reader
        /// </summary>
        public List<string> ContextCameraNames { get; set; }

        /// <summary>
        /// Name of the tire cameras used to support Plate Reader
        /// </summary>
        public List<string> TireCameraNames { get; set; }
        /// <summary>
        /// List of the orientations of each camera (same order as LPRCameraNames)
        /// </summary>
        public List<CameraOrientationType> CameraOrientations
        {
            get
            {
                // Order follows the dictionary's enumeration order, not LprCameraNames; throws if
                // no orientation dictionary was set, which the parameterless constructor leaves
                // null.
                return m_lprCamerasOrientation.Values.ToList();

            }
        }

        /// <summary>
        /// Firmware version of the underlying Plate Reader
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Is Plate Reader connected in real time (no always mean same Firmware version as Sofware version)
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Name of the camera used to support LPR
        /// </summary>
        public List<string> LprCameraNames { get; set; }

        /// <summary>
        /// Name of the machine
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// Name of the plate reader
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Serial Number of the plate reader
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Software version of the underlying Plate Reader
        /// </summary>
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Type of Plate Reader
        /// </summary>
        public SourceType Source { get; private set; }

        /// <summary>
        /// Dictionnary of  Camera Name and Camera Orientation
        /// </summary>
        public Dictionary<string, CameraOrientationType> CameraOrientationAssociations
        {
            // Returns the live dictionary, so changes made through it show up in every lookup and
            // in CameraOrientations.
            get { return m_lprCamerasOrientation; }
            // Replacing the dictionary here is the only way to set orientations after
            // parameterless construction; a null value makes the lookup methods throw.
            set { m_lprCamerasOrientation = value; }
        }

        /// <summary>
        /// Private variable where to store the Camera and Its Orientation
        /// </summary>
        private Dictionary<string, CameraOrientationType> m_lprCamerasOrientation;

        /// <summary>
        /// Constructor
        /// </summary>
        public PlateReaderInfo()
        {
            // Only TireCameraNames gets a default list; the other camera lists stay null unless
            // assigned, which is why GetPurpose and ToString check them for null.
            TireCameraNames = new List<string>();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pSource">Underlying source of the Plate Reader, i.e: MobileSharpV12</param>
        /// <param name="pName">Name of the Plate Reader</param>
        /// <param name="pCameraNames">Cameras names of the Plate Reader</param>
        /// <param name="lprCamerasOrientation"></param>
        /// <param name="pIsConnected">True if Plate Reader is connected in real time</param>
        public PlateReaderInfo(SourceType pSource, string pName, List<string> pCameraNames, Dictionary<string, CameraOrientationType> lprCamerasOrientation, bool pIsConnected)
            : this()
        {
            Source = pSource;
            Name = pName;
            CameraNames = pCameraNames;
            IsConnected = pIsConnected;
            // The caller's dictionary is kept by reference, not copied.
            m_lprCamerasOrientation = lprCamerasOrientation;
        }
        /// <summary>
        /// Get the Orientation of a Camera
        /// </summary>
        /// <param name="lprCameraName"></param>
        /// <returns></returns>
        public CameraOrientationType GetOrientationByCameraName(string lprCameraName)
        {
            // A reader with Source None reports no orientation for any camera, even when the
            // dictionary has an entry for it.
            if (string.IsNullOrEmpty(lprCameraName) || Source == SourceType.None)
                return CameraOrientationType.None;

            // Unknown names map to None instead of throwing; a null dictionary still throws here.
            if (!m_lprCamerasOrientation.ContainsKey(lprCameraName))
                return CameraOrientationType.None;
            return m_lprCamerasOrientation[lprCameraName];
        }

        /// <summary>
        /// Get purpose of the Camera
        /// </summary>
        /// <param name="cameraName"></param>
        /// <returns></returns>
        public PlateReaderCameraType GetPurpose(string cameraName)
        {
            // Context is the fallback purpose for empty names, a Source of None, and names found
            // in no list.
            if (string.IsNullOrEmpty(cameraName) || Source == SourceType.None)
                return PlateReaderCameraType.Context;

            // LPR membership is tested first, so a name listed as both LPR and tire camera is
            // reported as Lpr.
            if (LprCameraNames != null
                && LprCameraNames.Contains(cameraName))
                return PlateReaderCameraType.Lpr;

            if (TireCameraNames != null
                && TireCameraNames.Contains(cameraName))
                return PlateReaderCameraType.TireOrOverview;

            return PlateReaderCameraType.Context;
        }

        /// <summary>
        /// Get LPR Plate Reader camera associated to the camera orientation
        /// </summary>
        /// <param name="orientation"></param>
        /// <returns></returns>
        public string GetLprCameraNameFromOrientation(CameraOrientationType orientation)
        {
            // When several cameras share an orientation, the first one met in enumeration order
            // wins.
            foreach (var lprCameraOrientation in m_lprCamerasOrientation)
            {
                if (lprCameraOrientation.Value == orientation)
                    return lprCameraOrientation.Key;
            }

            // An empty string, not null, means no camera has this orientation.
            return string.Empty;
        }


        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            string info = string.Empty;

            string lprCameraOrientation = string.Empty;
            // A null orientation dictionary is printed as an empty list instead of throwing.
            foreach (var cameraOrientation in m_lprCamerasOrientation ?? new Dictionary<string, CameraOrientationType>())
            {
                // Builds "name:orientation" pairs joined by ", ", e.g. "Front:Left, Rear:Right".
                if (string.IsNullOrEmpty(lprCameraOrientation))
                    lprCameraOrientation = $"{cameraOrientation.Key}:{cameraOrientation.Value.ToString()}";
                else
                    lprCameraOrientation = $"{lprCameraOrientation}, {cameraOrientation.Key}:{cameraOrientation.Value.ToString()}";
            }

            info += "Name:" + Name + ", ";
            // Null camera lists print as "()" so logging never throws.
            info += "CameraNames:(" + string.Join(", ", CameraNames ?? new List<string>()) + "), ";
            info += "ContextCameraNames:(" + string.Join(", ", ContextCameraNames ?? new List<string>()) + "), ";
            info += "LprCameraNames:(" + string.Join(", ", LprCameraNames ?? new List<string>()) + "), ";
            info += "TireCameraNames:(" + string.Join(", ", TireCameraNames ?? new List<string>()) + "), ";
            info += "CameraOrientation:" + lprCameraOrientation + ", ";
            info += "FirmwareVersion:" + FirmwareVersion + ", ";
            info += "IsConnected:" + IsConnected.ToString() + ", ";
            info += "MachineName:" + MachineName + ", ";
            info += "SerialNumber:" + SerialNumber + ", ";
            info += "SoftwareVersion:" + SoftwareVersion + ", ";
            info += "Source:" + Source.ToString();

            return info;
        }
    }
}

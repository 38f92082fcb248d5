using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Core.UI.Presenters
{
    /// <summary>
    /// Presenter for Select Camera View selection.
    /// </summary>
    public class SelectCameraPresenter : ISelectCameraPresenter
    {
        /// <summary>
        /// Gets the plate reader information.
        /// Can be null if <see cref="IProviderProvider.CameraImageProvider"/> is null.
        /// </summary>
        private static IEnumerable<PlateReaderInfo> PlateReaderInfos
        {
            // A new provider lookup runs on every access, so repeated reads within one method can
            // see different collections.
            get
            {
                var provider = QualazoServices.Get<IProviderProvider>();
                return provider.CameraImageProvider?.PlateReaderInfos;
            }
        }

        /// <summary>
        /// Get the enabled/disabled orientation list.
        /// </summary>
        /// <param name="enabledCameras">Chose between enabled camera orientations and disabled camera orientations.</param>
        /// <returns>All enabled/disabled camera orientations.</returns>
        public List<CameraOrientationType> GetCameraOrientations(bool enabledCameras)
        {
            if (PlateReaderInfos == null)
            {
                return null;
            }

            var cameraOrientations = new List<CameraOrientationType>();

            foreach (var readerInfo in PlateReaderInfos)
            {
                if (readerInfo?.LprCameraNames == null || readerInfo.LprCameraNames.Count <= 0)
                {
                    continue;
                }

                // Enumeration stops at the first configured reader that has LPR cameras, so
                // installed readers after it are not counted. That order matters for the snapshot
                // taken before offload.
                if (readerInfo.Source == LicensePlateManagement.Common.Enumerations.SourceType.Configured)
                {
                    break;
                }

                foreach (var cameraName in readerInfo.LprCameraNames)
                {
                    var isCameraActive = QualazoServices.Get<IProviderProvider>().CameraImageProvider.IsCameraActive(readerInfo.Name, cameraName);
                    // Keeps only cameras whose active state matches the request; each orientation
                    // appears at most once.
                    if (enabledCameras && !isCameraActive || !enabledCameras && isCameraActive)
                    {
                        continue;
                    }

                    var currentOrientation = readerInfo.GetOrientationByCameraName(cameraName);
                    if (!cameraOrientations.Contains(currentOrientation))
                    {
                        cameraOrientations.Add(currentOrientation);
                    }
                }
            }

            return cameraOrientations;
        }

        /// <summary>
        /// Return true if the pVehicle image come from a Back camera.
        /// </summary>
        /// <param name="pVehicle">Vehicle.</param>
        /// <returns>Returns true if the pVehicle image come from a Back camera.</returns>
        public bool IsBackCamera(Vehicle pVehicle)
        {
            return IsCameraOriented(pVehicle, CameraOrientationType.RearCenter);
        }

        /// <summary>
        /// Returns True if the pVehicle comes from a BackLeft camera.
        /// </summary>
        /// <param name="pVehicle">Vehicle.</param>
        /// <returns>Returns true if the pVehicle image come from a BackLeft camera.</returns>
        public bool IsBackLeftCamera(Vehicle pVehicle)
        {
            return IsCameraOriented(pVehicle, CameraOrientationType.RearLeft);
        }

        /// <summary>
        /// Returns True if the pVehicle comes from a BackRight camera.
        /// </summary>
        /// <param name="pVehicle">Vehicle.</param>
        /// <returns>Returns true if the pVehicle image come from a BackRight camera.</returns>
        public bool IsBackRightCamera(Vehicle pVehicle)
        {
            return IsCameraOriented(pVehicle, CameraOrientationType.RearRight);
        }

        /// <summary>
        /// Returns True if the pVehicle comes from a Left camera.
        /// </summary>
        /// <param name="pVehicle">Vehicle.</param>
        /// <returns>Returns true if the pVehicle image come from a Left camera.</returns>
        public bool IsLeftCamera(Vehicle pVehicle)
        {
            return IsCameraOriented(pVehicle, CameraOrientationType.Left);
        }

        /// <summary>
        /// Return True if the pVehicle comes from a Right camera.
        /// </summary>
        /// <param name="pVehicle">Vehicle.</param>
        /// <returns>Returns true if the pVehicle image come from a Right camera.</returns>
        public bool IsRightCamera(Vehicle pVehicle)
        {
            return IsCameraOriented(pVehicle, CameraOrientationType.Right);
        }

        /// <summary>
        /// Return True if the pVehicle comes from a Top camera.
        /// </summary>
        /// <param name="pVehicle">Vehicle.</param>
        /// <returns>Returns true if the pVehicle image come from the Top camera.</returns>
        public bool IsTopCamera(Vehicle pVehicle)
        {
            return IsCameraOriented(pVehicle, CameraOrientationType.Top);
        }

        /// <summary>
        /// Sets all camera orientation as disable.
        /// </summary>
        public void ResetCameraOrientations()
        {
            SetCameraOrientations(false);
        }

        /// <summary>
        /// Sets camera orientation as enable or disable.
        /// </summary>
        /// <param name="pCameraOrientation">Camera orientation.</param>
        /// <param name="pEnabled">True if enable, otherwise False.</param>
        public void SetCameraOrientation(CameraOrientationType pCameraOrientation, bool pEnabled)
        {
            if (PlateReaderInfos == null)
            {
                return;
            }

            foreach (var readerInfo in PlateReaderInfos)
            {
                // Configured readers are skipped here, whereas GetCameraOrientations stops at
                // them.
                if (readerInfo == null || readerInfo.Source == LicensePlateManagement.Common.Enumerations.SourceType.Configured)
                {
                    continue;
                }

                if (readerInfo.LprCameraNames == null || readerInfo.LprCameraNames.Count <= 0)
                {
                    continue;
                }

                foreach (var cameraName in readerInfo.LprCameraNames)
                {
                    var currentOrientation = readerInfo.GetOrientationByCameraName(cameraName);
                    if (currentOrientation == pCameraOrientation)
                    {
                        // The None orientation is always set inactive, even when enabling.
                        var enabled = currentOrientation != CameraOrientationType.None && pEnabled;
                        var provider = QualazoServices.Get<IProviderProvider>();
                        provider.CameraImageProvider.SetCameraActive(readerInfo.Name, cameraName, enabled);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the camera orientation as enable or disable.
        /// </summary>
        /// <param name="pCameraOrientation">Camera orientation.</param>
        /// <param name="pEnabled">True if enable, otherwise False.</param>
        public void SetCameraOrientationAsync(CameraOrientationType pCameraOrientation, bool pEnabled)
        {
            // Fire-and-forget on the thread pool; callers cannot wait for completion or see
            // exceptions.
            ThreadPool.QueueUserWorkItem(h =>
            {
                SetCameraOrientation(pCameraOrientation, pEnabled);
            });
        }

        /// <summary>
        /// Sets all camera orientation as enable.
        /// </summary>
        public void SetCameraOrientations()
        {
            SetCameraOrientations(true);
        }

        /// <summary>
        /// Sets camera orientations as enable or disable.
        /// </summary>
        /// <param name="pCameraOrientations">Camera orientations.</param>
        /// <param name="pEnabled">True if enable, otherwise False.</param>
        public void SetCameraOrientations(List<CameraOrientationType> pCameraOrientations, bool pEnabled)
        {
            if (pCameraOrientations == null)
            {
                return;
            }

            foreach (var cameraOrientation in pCameraOrientations)
            {
                SetCameraOrientation(cameraOrientation, pEnabled);
            }
        }

        /// <summary>
        /// Sets all camera orientation as enable.
        /// </summary>
        public void SetCameraOrientationsAsync()
        {
            ThreadPool.QueueUserWorkItem(h =>
            {
                SetCameraOrientations();
            });
        }

        /// <summary>
        /// Returns the orientation of the image.
        /// </summary>
        /// <param name="vehicle">Vehicle.</param>
        /// <returns>Returns the CameraOrientation of the image based on the configuration file.</returns>
        private static CameraOrientationType GetCameraOrientationFromImage(Vehicle vehicle)
        {
            if (vehicle == null)
            {
                return CameraOrientationType.None;
            }

            var vehicleImage = vehicle.LprImage;

            if (vehicleImage == null || PlateReaderInfos == null)
            {
                return CameraOrientationType.None;
            }

            foreach (var readerInfo in PlateReaderInfos)
            {
                // Only installed readers whose name equals the image source are considered. A None
                // orientation ends the search instead of trying later readers.
                if (readerInfo == null ||
                    readerInfo.Source != LicensePlateManagement.Common.Enumerations.SourceType.Installed ||
                    readerInfo.Name != vehicleImage.SourceName)
                {
                    continue;
                }

                var currentOrientation = readerInfo.GetOrientationByCameraName(vehicleImage.CameraName);
                if (currentOrientation == CameraOrientationType.None)
                {
                    break;
                }

                return currentOrientation;
            }

            return CameraOrientationType.None;
        }

        private static bool IsCameraOriented(Vehicle pVehicle, CameraOrientationType pCameraOrientation)
        {
            return pVehicle != null && GetCameraOrientationFromImage(pVehicle) == pCameraOrientation;
        }

        /// <summary>
        /// Sets camera orientations as enable or disable.
        /// </summary>
        /// <param name="pEnabled">True if enable, otherwise False.</param>
        private void SetCameraOrientations(bool pEnabled)
        {
            // Covers every enum value except None, so orientations with no camera are no-ops.
            foreach (CameraOrientationType cameraOrientation in Enum.GetValues(typeof(CameraOrientationType)))
            {
                if (cameraOrientation != CameraOrientationType.None)
                {
                    SetCameraOrientation(cameraOrientation, pEnabled);
                }
            }

            var summary = new StringBuilder("After setting the configured camera orientations we have:\n");
            var plateReaderInfos = PlateReaderInfos;
            if (plateReaderInfos != null)
            {
                foreach (var readerInfo in plateReaderInfos)
                {
                    // The log lists every reader, configured ones included, even though only
                    // installed ones were changed.
                    foreach (var association in readerInfo.CameraOrientationAssociations)
                    {
                        summary.AppendFormat("   {0} = '{1} - {2}'\n", association.Value, readerInfo.Name, association.Key);
                    }
                }
            }

            MessageManager.This.PostInfo("ImmAdapter", summary.ToString());
        }
    }
}

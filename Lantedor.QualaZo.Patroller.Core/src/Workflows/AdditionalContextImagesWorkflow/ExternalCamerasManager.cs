namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lantedor.QualaZo.Common;
    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Common.Entities;
    using Lantedor.QualaZo.Common.Interfaces;
    using Lantedor.QualaZo.CurbSense.Enumerations;

    /// <summary>
    /// Manages the configuration and the use of the different external cameras available 
    /// for the Additional Context Images feature (ex: Messoa, HikVision, Axis ...)
    /// </summary>
    public sealed class ExternalCamerasManager : IExternalCameraManager, IDisposable
    {
        public ExternalCamerasManager()
        {
        }

        /// <summary>
        /// Tells whether all the cameras are currently successfully connected.
        /// </summary>
        public INotifiableProperty<bool> CameraConnected => m_cameraConnected;

        /// <summary>
        /// How many cameras are available through this interface.
        /// </summary>
        public int Count => m_cameras.Count;

        /// <summary>
        /// Must be called to release the current workflow and all its resources.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls do nothing.
            if (m_disposed)
                return;
            m_disposed = true;

            // Unregister then unload every workflows.
            foreach (var camera in m_cameras.Values)
            {
                // Unsubscribed before disposing so that a connection change raised during disposal
                // does not re-evaluate a half-cleared collection.
                camera.Connected.Changed -= OnCameraConnected;
                camera.Dispose();
            }
            m_cameras.Clear();
        }

        /// <summary>
        /// The argument is ignored; the aggregate is recomputed across all cameras, so it is true
        /// only when every camera is connected.
        /// </summary>
        private void OnCameraConnected(bool e)
        {
            m_cameraConnected.Value = m_cameras.All(kvp => kvp.Value.Connected.Value);
        }
        
        /// <summary>
        /// Adds camera configuration to this particular workflow. The
        /// workflow expects that the camera can be identified via its unique FQID.
        /// <para>
        /// This method is not thread-safe and adding a camera must be done sequentially!
        /// </para>
        /// </summary>
        public void AddCamera(string cameraName,
                                       ICameraCapture camera)
        {
            if (m_disposed)
                throw new ObjectDisposedException("ExternalCamerasManager");

            if (camera == null)
                throw new InvalidOperationException("Can't add a null camera for " + cameraName);

            // Adding the same camera twice is not allowed.
            if (m_cameras.ContainsKey(cameraName))
                throw new InvalidOperationException("Can't add new camera " + cameraName + " because one is already defined with that name.");

            // Adding camera to our internal collection before initializing it as we want to be able to dispose it if
            // the initialization fails.
            m_cameras.Add(cameraName, camera);
            try
            {
                // Subscribed before Initialize so a connection raised during initialization is not
                // missed.
                camera.Connected.Changed += OnCameraConnected;
                camera.Initialize();
                OnCameraConnected(camera.Connected.Value);
            }
            catch
            {
                // On failure the camera is removed, unsubscribed and disposed; the
                // exception is then rethrown to the caller.
                m_cameras.Remove(cameraName);
                camera.Connected.Changed -= OnCameraConnected;
                camera.Dispose();
                throw;
            }
        }


        /// <inheritdoc/>
        public List<RawImage> GetReadImages(
            ReadImageParameters parameters)
        {
            if (m_disposed)
                throw new ObjectDisposedException("ExternalCamerasManager");

            var rawImages = new List<RawImage>();

            // Each entry asks one named camera for its frame nearest the given time; unknown names
            // are skipped silently.
            foreach (var camAndTime in parameters.Times)
            {
                MessageManager.This.PostDebug(LogSourceName, string.Format("GetReadImages. Camera {0}, {1}.", camAndTime.CameraName,
                    camAndTime.When.TimeOfDay));
                if (!m_cameras.TryGetValue(camAndTime.CameraName, out var cam))
                {
                    continue;
                }

                if (cam == null)
                {
                    MessageManager.This.PostWarning(LogSourceName, "Capture parameter refers to camera '" + camAndTime.CameraName + "' which is not configured");
                    continue;
                }

                var rawImage = cam.GetClosestImage(camAndTime.CameraName, camAndTime.When);

                // A camera with no suitable frame contributes nothing, so the result may be
                // shorter than the input or empty.
                if (rawImage != null)
                    rawImages.Add(rawImage);
            }

            return rawImages;
        }

        /// <summary>
        /// Used to set the resolution and image quality settings on the external cameras.
        /// </summary>
        /// <param name="resolution">The desired image resolution.</param>
        /// <param name="imageQuality">The desired image quality.</param>
        public void UpdateCamerasSettings(ImageResolution resolution, uint imageQuality)
        {
            if (m_disposed)
                throw new ObjectDisposedException("ExternalCamerasManager");
            try
            {
                foreach (var camera in m_cameras)
                {
                    // Per-camera failures are logged so one bad camera does not stop the others
                    // from being configured.
                    try
                    {
                        camera.Value.ApplyConfiguration(resolution, imageQuality);
                    }
                    catch (Exception e)
                    {
                        MessageManager.This.PostWarning(LogSourceName,
                            "Error while trying to update settings of camera '" + camera.Key + "': '" + e.Message + "'",
                            e);
                    }
                }
            }
            catch (Exception e)
            {
                MessageManager.This.PostWarning(LogSourceName, "Error while trying to update camera settings: '" + e.Message + "'", e);
            }
        }

        private const string LogSourceName = "AdditionalContextImages";

        private readonly NotifiableProperty<bool> m_cameraConnected = new NotifiableProperty<bool>();

        private readonly Dictionary<string, ICameraCapture> m_cameras = new Dictionary<string, ICameraCapture>();
        private volatile bool m_disposed;
    }
}

/*
 * Tracks which plate reader and named camera supply tire images, and maps camera source URLs to
 * database camera IDs. SetTireCamera chooses the reader and camera name, which GetLastImage uses.
 * UpdateCameraId writes that name, with UnitId, to the database the first time a URL is seen. URLs
 * are cached by their lowercased form, so each distinct URL reaches the database once per
 * instance.
 */
namespace Lantedor.QualaZo.Patroller.Core.Workflows.TireImaging
{
    using Lantedor.QualaZo.Common.Data;
    using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
    using System;
    using System.Collections.Generic;

    internal sealed class CameraSelector
    {
        private readonly IDatabaseAdapter m_databaseAdapter;
        private readonly TireImagingLogger m_logger;
        /// <summary>
        /// Keys are lowercased source URLs; entries are only added, never removed.
        /// </summary>
        private readonly Dictionary<string, Guid> m_cameraIdsBySourceUrl = new Dictionary<string, Guid>();

        public Guid CameraId { get; private set; }

        public string CameraSourceUrl { get; private set; }

        public bool IsCameraSelected
        {
            // Guid.Empty means no camera ID has been set yet; within this class, UpdateCameraId is
            // the only place that sets CameraId.
            get { return CameraId != Guid.Empty; }
        }

        public bool IsPlateReaderSelected
        {
            get { return PlateReader != null; }
        }

        public PlateReaderServiceExtended PlateReader { get; private set; }

        public string TireCameraName { get; private set; }

        public Guid UnitId { get; set; }

        public CameraSelector(IDatabaseAdapter databaseAdapter, TireImagingLogger logger)
        {
            m_databaseAdapter = databaseAdapter;
            m_logger = logger;
        }

        /// <summary>
        /// Gets the camera ID for specified source url.
        /// </summary>
        /// <param name="source">The source url.</param>
        public Guid GetCameraId(string source)
        {
            // Get camera Id for specified source
            if (!string.IsNullOrEmpty(source))
            {
                // An unknown, null or empty source falls back to the current CameraId, which stays
                // Guid.Empty until UpdateCameraId has run.
                if (m_cameraIdsBySourceUrl.ContainsKey(source.ToLower()))
                {
                    return m_cameraIdsBySourceUrl[source.ToLower()];
                }
            }

            return CameraId;
        }

        public PlateReaderServiceRawImage GetLastImage()
        {
            // A plate reader must already be selected: PlateReader is null before any
            // SetTireCamera call and after SetTireCamera(null, ...).
            return PlateReader.GetLastImage(TireCameraName, true);
        }

        /// <summary>
        /// Sets a new tire camera on the specified plate reader.
        /// </summary>
        public void SetTireCamera(PlateReaderServiceExtended plateReader, string tireCameraName)
        {
            var replacing = string.Empty;
            // The replacement note is built only when both a previous reader and a camera name
            // exist, and both log messages below use it.
            if (PlateReader != null && !string.IsNullOrEmpty(TireCameraName))
            {
                replacing = $" (replacing '{PlateReader.GetMachineName()} - {TireCameraName}')";
            }

            if (plateReader != null)
            {
                m_logger.Log($"## New tire camera selected{replacing}: '{plateReader.GetMachineName()} - {tireCameraName}'.");
            }
            else if (PlateReader != null)
            {
                m_logger.Log($"## No tire camera selected{replacing}.");
            }

            PlateReader = plateReader;
            TireCameraName = tireCameraName;
        }

        /// <summary>
        /// Updates current camera ID.
        /// </summary>
        /// <param name="sourceUrl">The camera source URL.</param>
        public void UpdateCameraId(string sourceUrl)
        {
            var prevCamSourceUrl = CameraSourceUrl;

            CameraSourceUrl = sourceUrl;

            // sourceUrl must not be null because it is lowercased. The database write uses the
            // camera name current at that moment, and later calls for the same URL reuse the
            // cached ID even if the name has since changed.
            if (!m_cameraIdsBySourceUrl.ContainsKey(sourceUrl.ToLower()))
            {
                CameraId = m_databaseAdapter.WriteCamera(TireCameraName, sourceUrl, UnitId);
                m_cameraIdsBySourceUrl.Add(sourceUrl.ToLower(), CameraId);
            }
            else
            {
                CameraId = m_cameraIdsBySourceUrl[sourceUrl.ToLower()];
            }

            m_logger.Log($"Forced camera source = '{CameraSourceUrl}', id = '{CameraId}' (from '{prevCamSourceUrl}')");
        }
    }
}

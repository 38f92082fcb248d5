/*
 * Adapts an Axis camera's MJPEG HTTP stream to IExternalCamera. StartReceivingStream builds the
 * video.cgi URI from ServerName and CameraInitializationString and hands it to the stream parser.
 * Each frame the parser reports is re-raised as ImageReceived with this camera as sender. Dispose
 * sets a volatile flag, detaches from the parser and stops it; after that, frames are dropped and
 * ApplyConfiguration or StartReceivingStream throw ObjectDisposedException.
 */
using System;
using System.Net;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.CurbSense.Enumerations;
using ImageResolution = Lantedor.QualaZo.CurbSense.Enumerations.ImageResolution;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    public sealed class AxisExternalCamera : IExternalCamera
    {
        #region Fields
        
        /// <summary>
        /// Volatile so the write in Dispose is seen by StreamImageReceived even when the parser
        /// calls it on another thread.
        /// </summary>
        private volatile bool m_disposed;
        private readonly IMessageManager m_messageManager;
        private readonly IWebRequestStreamParser m_parser;
        private const string LogSourceName = "AdditionalContextImages";

        #endregion

        #region Properties

        /// <summary>
        /// Relative path or querystring parameters appended to the base server URI defined in <see cref="ServerName"/>.
        /// </summary>
        public string CameraInitializationString { get; set; }

        /// <summary>
        /// The camera credentials.
        /// </summary>
        public NetworkCredential Credential { get; set; }

        /// <summary>
        /// The MJPEG stream host or base URI.
        /// </summary>
        public string ServerName { get; set; }

        #endregion

        #region Events

        public event EventHandler<ImageReceivedEventArgs> ImageReceived;
        public event EventHandler<AuxCamSettingsChangedEventArgs> SettingsChanged;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public AxisExternalCamera(IWebRequestStreamParser parser, IMessageManager messageManager)
        {
            m_messageManager = messageManager;
            m_parser = parser;
            m_parser.ImageReceived += StreamImageReceived;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only Dispose(true) is called. The flag makes repeated calls do nothing, and it is set
        /// before the handler is removed so that a frame already in flight is dropped.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            m_disposed = true;

            if (!disposing)
                return;

            m_parser.ImageReceived -= StreamImageReceived;
            m_parser.StopParsing();
        }

        #region Request Actions

        private void StreamImageReceived(object source, ImageReceivedEventArgs imageReceivedEventArgs)
        {
            if (m_disposed)
                return;

            ImageReceived?.Invoke(this, imageReceivedEventArgs);
        }

        #endregion

        /// <summary>
        /// Applies the configuration to this instance.
        /// </summary>
        /// <param name="resolution">See <see cref="ImageResolution"/>.</param>
        /// <param name="imageQualityPercent">Image quality in percent in [0.. 100].</param>
        public void ApplyConfiguration(ImageResolution resolution, uint imageQualityPercent)
        {
            // Resolution and quality are not changed for Axis cameras; the call only logs a
            // warning, yet it still throws once disposed.
            if (m_disposed) throw new ObjectDisposedException(nameof(AxisExternalCamera));
            // No ops for Axis
            m_messageManager.PostWarning(LogSourceName, $"{nameof(AxisExternalCamera)} does not support dynamic configuration changes.");
        }

        /// <summary>
        /// Starts receiving the camera stream.
        /// </summary>
        public void StartReceivingStream()
        {
            
            if (m_disposed) throw new ObjectDisposedException(nameof(AxisExternalCamera));
            string fullUri = "http://" +
                             ServerName +
                             $"/axis-cgi/mjpg/video.cgi";
            if (!string.IsNullOrEmpty(CameraInitializationString))
                fullUri += "?" + CameraInitializationString;

            // Request and parsing failures are logged rather than thrown, so the caller cannot
            // tell from this call whether streaming started.
            try
            {
                m_parser.RequestAndParseMjpegRequest(fullUri, Credential);
            }
            catch (Exception ex)
            {
                m_messageManager.PostError(LogSourceName, "An exception occurred receiving the stream: " + ex.Message, ex);
            }
        }
    }
}

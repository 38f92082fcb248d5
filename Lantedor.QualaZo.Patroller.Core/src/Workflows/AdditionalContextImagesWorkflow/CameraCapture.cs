/*
 * Buffers the frames one external camera delivers so that a caller can later ask for the frame
 * closest to a given time. Each received frame is stored as a JPEG RawImage in a queue guarded by
 * a lock on the queue itself. Frames at least five seconds old are recycled as the object for the
 * next frame, so while frames keep arriving the queue holds about five seconds of them. Frame
 * width and height come from the camera's SettingsChanged event. Connected turns false on a
 * settings change and true on each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Interfaces;
using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.QualaZo.CurbSense.Interfaces;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Handles incoming <see cref="RawImage"/> from an <see cref="IExternalCamera"/> and makes it available for the rest of the application.
    /// Also acts as a buffer for the incoming images so that one <see cref="RawImage"/> can be retrieved ahead of time from an <see cref="IExternalCamera"/>, using <see cref="GetClosestImage"/>.
    /// </summary>
    public sealed class CameraCapture : ICameraCapture
    {
        private const string LogSourceName = "AdditionalContextImages";

        /// <summary>
        /// Volatile so handlers on other threads see the flag Dispose sets; StreamImageReceived
        /// checks it again under the lock before enqueuing.
        /// </summary>
        private volatile bool m_disposed;

        public INotifiableProperty<bool> Connected => m_connected;

        // This contains a value that indicates if the Camera is connected to the stream or not
        private readonly NotifiableProperty<bool> m_connected = new NotifiableProperty<bool>();

        /// <summary>
        /// Oldest frame at the head. Every access, including GetClosestImage and GetBufferCount,
        /// locks on this queue.
        /// </summary>
        private readonly Queue<RawImage> m_imageBuffer = new Queue<RawImage>();

        /// <summary>
        /// A head frame this old is reused for the next incoming frame instead of allocating a new
        /// RawImage.
        /// </summary>
        private readonly TimeSpan m_imagesMaxAge = new TimeSpan(0, 0, 5);

        // The camera whose images capture we want to handle.
        private readonly IExternalCamera m_camera;
        private readonly IMessageManager m_messageManager;

        /// <summary>
        /// Both stay -1 until a SettingsChanged event supplies a resolution, and every frame
        /// converted before then gets those values.
        /// </summary>
        private int m_height = -1;
        private int m_width = -1;

        public CameraCapture(IExternalCamera camera, IMessageManager messageManager)
        {
            m_messageManager = messageManager;
            m_camera = camera;
            m_camera.ImageReceived += StreamImageReceived;
            m_camera.SettingsChanged += HandleCameraSettingsChanged;
        }

        public void Dispose()
        {
            if (m_disposed)
                return;

            m_disposed = true;

            m_camera.ImageReceived -= StreamImageReceived;
            m_camera.SettingsChanged -= HandleCameraSettingsChanged;

            lock (m_imageBuffer)
            {
                while (m_imageBuffer.Any())
                {
                    m_imageBuffer.Dequeue().Dispose();
                }
            }
        }

        /// <summary>
        /// Parses a resolution such as "1280x720" into width 1280 and height 720 using invariant
        /// culture. An empty resolution is ignored with a warning. A value that does not split into
        /// exactly two parts, such as "1280x720x3", or a part that is not a number, is logged as a
        /// warning rather than thrown.
        /// </summary>
        private void HandleCameraSettingsChanged(object source, AuxCamSettingsChangedEventArgs eventArgs)
        {
            if (m_disposed)
            {
                m_messageManager.PostDebug(LogSourceName, "New camera settings ignored because '{0}' object is disposed.", nameof(CameraCapture));
                return;
            }

            try
            {
                // Marked disconnected on every settings change, including ignored ones; the next
                // frame received sets it back to true.
                m_connected.Value = false;

                if (string.IsNullOrEmpty(eventArgs.CameraResolution))
                {
                    m_messageManager.PostWarning(LogSourceName, "New camera settings ignored because the camera resolution is unspecified.");
                    return;
                }

                var dims = eventArgs.CameraResolution.Split('x');
                if (dims.Length == 2)
                {
                    m_width = Int32.Parse(dims[0], System.Globalization.CultureInfo.InvariantCulture);
                    m_height = Int32.Parse(dims[1], System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    throw new ArgumentException("CameraCapture received invalid camera resolution: '" + eventArgs.CameraResolution + "'.", nameof(eventArgs));
                }
            }
            catch (Exception exception)
            {
                m_messageManager.PostWarning(LogSourceName, "Error while camera of type '" + m_camera.GetType().Name + "' is handling settings changed event: " + exception.Message, exception);
            }
        }

        /// <summary>
        /// Takes a recycled or new RawImage under the lock, fills it outside the lock, then
        /// enqueues it under the lock. The second lock checks m_disposed again because Dispose may
        /// have drained the queue in between, and in that case the image is disposed instead.
        /// </summary>
        private void StreamImageReceived(object source, ImageReceivedEventArgs imageReceivedEventArgs)
        {
            if (m_disposed)
            {
                m_messageManager.PostDebug(LogSourceName, "Stream image ignored because '{0}' object is disposed.", nameof(CameraCapture));
                return;
            }

            try
            {
                m_connected.Value = true;
                
                RawImage image;

                lock (m_imageBuffer)
                {
                    image = GetNextImage();
                }

                // Null ImageData leaves the image as it was: either a fresh RawImage or the
                // recycled frame with its old data.
                ConvertBitmapToRawImage(imageReceivedEventArgs.ImageData, imageReceivedEventArgs.TimeStamp, ref image);

                // Only a warning: a zero-sized or empty frame is still queued.
                if (image.Height < 1 || image.Width < 1 || image.Data.Length < 1)
                {
                    m_messageManager.PostWarning(LogSourceName, $"Image buffer is about to enqueue a suspicious RawImage. Height: {image.Height}, Width: {image.Width}, Data length: {image.Data.Length}");
                }

                lock (m_imageBuffer)
                {
                    if (m_disposed)
                    {
                        image.Dispose();
                    }
                    else
                    {
                        m_imageBuffer.Enqueue(image);
                    }
                }
            }
            catch (Exception exception)
            {
                m_messageManager.PostWarning(LogSourceName, "Error while camera of type '" + m_camera.GetType().Name + "' is handling received image: " + exception.Message, exception);
            }
        }

        public void ApplyConfiguration(ImageResolution resolution, uint imageQuality)
        {
            m_camera.ApplyConfiguration(resolution, imageQuality);
        }

        public int GetBufferCount()
        {
            lock (m_imageBuffer)
            {
                return m_imageBuffer.Count;
            }
        }

        /// <summary>
        /// Find a closer image compared to reference timestamp from the image queue.
        /// </summary>
        /// <param name="cameraName">The friendly name of the camera you wish to get the image from. Can be for tracing purposes.</param>
        /// <param name="refDateTime">The DateTime from which you get the closest image from.</param>
        public RawImage GetClosestImage(string cameraName, DateTime refDateTime)
        {
            // Scans the queue for the smallest absolute gap between refDateTime and a frame's
            // timestamp. Because the comparison is strict, the earlier-queued frame wins a tie.
            RawImage bestImage = null;
            var minDiffTicks = long.MaxValue;
            TimeSpan[] times;

            lock (m_imageBuffer)
            {
                if (!m_imageBuffer.Any())
                {
                    m_messageManager.PostDebug(LogSourceName, $"Buffer of camera '{cameraName}' is empty, cannot return a best image.");
                    return bestImage;
                }

                times = new TimeSpan[m_imageBuffer.Count];
                var i = 0;

                foreach (var image in m_imageBuffer)
                {
                    times[i++] = image.TimeStamp.TimeOfDay;
                    var diff = refDateTime - image.TimeStamp;
                    var diffTicks = Math.Abs(diff.Ticks);
                    if (diffTicks < minDiffTicks)
                    {
                        minDiffTicks = diffTicks;
                        bestImage = image;
                    }
                }

                // The limit applies only to frames older than the reference. With reference
                // 12:00:40 and best frame 12:00:08 the gap is 32 s, so null is returned; a frame
                // 40 s newer than the reference is kept.
                var diffImageVsRead = refDateTime - (bestImage?.TimeStamp);

                if (diffImageVsRead > TimeSpan.FromSeconds(30))
                {
                    m_messageManager.PostWarning(LogSourceName, $"Closest image for camera {cameraName} was older than 30 seconds and was discarded.");
                    bestImage = null;
                }
                // times[0] and the last entry are the first- and last-queued frames, shown as time
                // of day only.
                m_messageManager.PostDebug(LogSourceName, $"Buffer of camera {cameraName} contain {m_imageBuffer.Count} images with timestamps between {times[0]} and {times[times.Length - 1]}.");
                m_messageManager.PostDebug(LogSourceName, $"BestImage time for camera '{cameraName}': {bestImage?.TimeStamp.TimeOfDay}");
            }

            // The returned frame stays in the queue and is still owned by the buffer, so Dispose
            // disposes it and GetNextImage may reuse it.
            return bestImage;
        }

        /// <summary>
        /// Initializes this one and starts receiving the camera stream.
        /// </summary>
        public void Initialize()
        {
            ReceiveStream();
        }

        private void ConvertBitmapToRawImage(byte[] data, DateTime dateTime, ref RawImage img)
        {
            if (data == null)
                return;

            var imageStamp = new ImageStamp(dateTime);

            // Received image is JPEG by default
            img.UpdateAndAllocateIfNecessary(m_width, m_height, RawImage.ColourFormat.Jpeg, imageStamp);
            img.Data = data;
            img.IsCompressed = true;
        }

        /// <summary>
        /// Reuses the head frame only when its timestamp is at least five seconds before
        /// DateTime.UtcNow; with the head stamped 4.9 s ago, a new RawImage is allocated and the
        /// queue grows by one.
        /// </summary>
        private RawImage GetNextImage()
        {
            return m_imageBuffer.Any() && m_imageBuffer.Peek().TimeStamp <= DateTime.UtcNow - m_imagesMaxAge
                ? m_imageBuffer.Dequeue()
                : new RawImage();
        }

        private void ReceiveStream()
        {
            m_camera.StartReceivingStream();
        }
    }
}

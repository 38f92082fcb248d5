/*
 * Streams JPEG frames from a roadside camera over RTSP and raises each one as ImageReceived, after
 * first pushing settings to the camera through the camera API. Background work runs as at most one
 * task per name, either configuration or streaming. Each task has its own cancellation source, and
 * both are kept in dictionaries guarded by m_taskLock. The constructor starts configuration.
 * StartReceivingStream then starts a streaming task that waits for that configuration task,
 * connects, and keeps reconnecting while streaming stays on. ApplyConfiguration stops both tasks,
 * updates resolution and quality, reconfigures, notifies listeners and restarts streaming, while
 * Dispose cancels everything and releases the RTSP client and timing logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Helpers;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.Extensions;
using Lantedor.Threading.Tasks;
using RtspClientSharp;
using System.Globalization;
using RtspClientSharp.RawFrames.Video;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Use a Messoa C-251A camera as a capture source.
    /// </summary>
    public sealed class MessoaExternalCamera : IExternalCamera
    {
        /// <summary>
        /// Bounds for the stream frame rate setting; a setting outside 1..30 is clamped to the
        /// nearest bound and a warning is posted.
        /// </summary>
        private const int MinimumFrameRate = 1;
        private const int MaximumFrameRate = 30;
        private readonly IMessoaC251A m_cameraApi;
        private readonly IMessageManager m_messageManager;
        private readonly IRtspClient m_rtspClient;
        private const string LogSourceName = nameof(MessoaExternalCamera);
        /// <summary>
        /// Keyed by task name (nameof the task method) and paired with m_tasks; the entries are
        /// added and removed only while m_taskLock is held.
        /// </summary>
        private readonly IDictionary<string, CancellationTokenSource> m_cancellationTokenSources = new Dictionary<string, CancellationTokenSource>();
        /// <summary>
        /// Pause between RTSP connect attempts, handed to RetryHelper in StartStreamingAsync.
        /// </summary>
        private readonly TimeSpan m_retryDelay = TimeSpan.FromMilliseconds(5000);
        private readonly EventTimingLogger m_timingLogger;
        private readonly object m_taskLock = new object();
        private readonly IDictionary<string, Task> m_tasks = new Dictionary<string, Task>();
        /// <summary>
        /// Volatile so the background tasks see changes to these flags without taking the lock;
        /// m_streaming is cleared by Stop and checked by the streaming loop and the connect lambda
        /// so that reconnecting ends.
        /// </summary>
        private volatile bool m_isDisposed;
        private volatile bool m_streaming;

        /// <summary>
        /// The height of image output.
        /// </summary>
        public int Height => m_cameraApi.Height;

        /// <summary>
        /// The width of image output.
        /// </summary>
        public int Width => m_cameraApi.Width;

        /// <summary>
        /// Triggered when an image is received.
        /// </summary>
        public event EventHandler<ImageReceivedEventArgs> ImageReceived;

        public event EventHandler<AuxCamSettingsChangedEventArgs> SettingsChanged;

        /// <summary>
        /// Create a MessoaExternalCamera implementation.
        /// It is your responsibility to call <see cref="StartReceivingStream" /> after that.
        /// </summary>
        /// <param name="cameraName">The name of the camera</param>
        /// <param name="cameraApi">The Api to use</param>
        /// <param name="initString">The init string to use</param>
        /// <param name="messageManager">Message Manager instance</param>
        /// <param name="rtspClient">The RTSP Client to use to open the stream.</param>
        public MessoaExternalCamera(string cameraName,
                                    IMessoaC251A cameraApi, string initString,
                                    IMessageManager messageManager,
                                    IRtspClient rtspClient)
        {
            m_cameraApi = cameraApi;
            m_messageManager = messageManager;
            m_rtspClient = rtspClient;

            // int.Parse throws on a non-numeric setting, which makes construction fail; for
            // example a setting of 0 becomes 1 and 60 becomes 30.
            var rawStreamFrameRate = int.Parse(SettingsManager.SettingStreamFrameRate, CultureInfo.InvariantCulture);
            if (rawStreamFrameRate is < MinimumFrameRate or > MaximumFrameRate)
            {
                var adjustedFrameRate = Math.Min(Math.Max(rawStreamFrameRate, MinimumFrameRate), MaximumFrameRate);
                m_messageManager.PostWarning(
                  LogSourceName,
                  $"{LogSourceName}: The stream frame rate setting is set to {rawStreamFrameRate} while expecting a value between {MinimumFrameRate} and {MaximumFrameRate} for camera {cameraName}: frame rate has been adjusted to value {adjustedFrameRate}.");

                rawStreamFrameRate = adjustedFrameRate;
            }

            // Frame period in whole milliseconds, truncated: 30 fps gives 1000 / 30 = 33, and 1
            // fps gives 1000; the value is passed as both numeric arguments of the timing logger.
            var rawStreamFrameDelay = (int)(1000.0 / rawStreamFrameRate);
            m_timingLogger = new EventTimingLogger(
                "Image capture camera " + cameraName,
                rawStreamFrameDelay,
                rawStreamFrameDelay,
                messageManager);

            // Configuration starts here so that the task already exists when StartReceivingStream
            // runs; the stream then waits for this task before it connects.
            StartConfigureCamera();

            // The handler stays attached until Dispose, so frames reach ImageReceived whenever the
            // client is receiving.
            m_rtspClient.FrameReceived += OnFrameReceived;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set before any cleanup so repeated calls return at once; the finalizer path
        /// only sets the flag. Because m_isDisposed is already true, the Stop call here only clears
        /// m_streaming, and the tasks are cancelled and awaited by StopAllBackgroundLogic before
        /// the client is disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_isDisposed)
                return;

            m_isDisposed = true;

            if (!disposing)
                return;

            Stop();

            m_rtspClient.FrameReceived -= OnFrameReceived;
            StopAllBackgroundLogic();
            m_rtspClient.Dispose();
            m_timingLogger.Dispose();
        }

        ~MessoaExternalCamera()
        {
            Dispose(false);
        }

        /// <summary>
        /// Runs for every frame the RTSP client delivers; only JPEG frames are accepted, and any
        /// other frame type throws from this handler.
        /// </summary>
        private void OnFrameReceived(object sender, RtspClientSharp.RawFrames.RawFrame frame)
        {
            if (frame is RawJpegFrame jpegFrame)
            {
                m_timingLogger.Start();
                // The bytes of the frame segment are copied into a new byte array (null when
                // there is no array) and stamped with the UTC time of receipt. The timing
                // logger brackets the subscribers so their time is measured.
                ImageReceived?.Invoke(this, new ImageReceivedEventArgs(jpegFrame.FrameSegment.Array?.Skip(jpegFrame.FrameSegment.Offset).Take(jpegFrame.FrameSegment.Count).ToArray(), DateTime.UtcNow));
                m_timingLogger.End();
            }
            else
            {
                throw new Exception($"Received unsupported frame type `{frame.GetType()}` from camera IP `{m_cameraApi.IpAddress}`.");
            }
        }

        /// <summary>
        /// Apply image configuration to the camera instance.
        /// </summary>
        /// <param name="resolution">The image resolution</param>
        /// <param name="imageQualityPercent">The image quality represented as a percentage between 1 and 100</param>
        public void ApplyConfiguration(ImageResolution resolution, uint imageQualityPercent)
        {
            if (m_isDisposed)
                return;

            // Stopping first cancels and waits for both tasks, each for up to 5 s, so that the
            // camera settings are not changed while configuration or streaming is running.
            Stop();

            // Failures in these two updates are only logged, so reconfiguration and the stream
            // restart still happen.
            UpdateImageResolution(resolution);
            UpdateImageQuality(imageQualityPercent);
            StartConfigureCamera();

            // Notify listeners about the stream resolution and quality settings.
            try
            {
                // A listener or converter exception is only logged, so streaming is still
                // restarted below.
                string streamResolutionSetting = m_cameraApi.ResolutionConverter(resolution);
                string streamQualitySetting = m_cameraApi.ImageQualityConverter(imageQualityPercent);
                SettingsChanged?.Invoke(this, new AuxCamSettingsChangedEventArgs(streamResolutionSetting, streamQualitySetting));
            }
            catch (Exception ex)
            {
                m_messageManager.PostWarning(
                  $"Exception raised while invoking {LogSourceName}.{nameof(SettingsChanged)} for external camera at address '{m_cameraApi.IpAddress}'.",
                  ex);
            }

            // Streaming is restarted last so that it waits for the configuration task started just
            // above.
            StartReceivingStream();
        }

        /// <summary>
        /// Start receiving camera images. Configures the camera.
        /// </summary>
        public void StartReceivingStream()
        {
            if (m_isDisposed)
                return;

            m_streaming = true;

            // The configuration task is read under the lock. If none is stored, for example after
            // Stop removed it, a completed task is used and the stream connects without waiting.
            Task configureTask;
            lock (m_taskLock)
            {
                configureTask = m_tasks.TryGetValue(nameof(ConfigureCameraAsync), out var task)
                    ? task
                    : Task.CompletedTask;
            }

            if (m_isDisposed)
                return;

            // StartTask stops and waits for any earlier streaming task before it starts the new
            // one.
            StartTask(nameof(StartStreamingAsync), async token =>
            {
                await StartStreamingAsync(configureTask, token).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Stop sending images.
        /// </summary>
        public void Stop()
        {
            // The flag is cleared before the dispose check so that a running loop ends even while
            // disposing. Configuration is cancelled before streaming, and each stop waits for up
            // to 5 s while holding the lock.
            m_streaming = false;

            if (m_isDisposed)
                return;

            lock (m_taskLock)
            {
                if (m_isDisposed)
                {
                    return;
                }

                StopTask(nameof(ConfigureCameraAsync));
                StopTask(nameof(StartStreamingAsync));
            }
        }

        /// <summary>
        /// The settings calls run in sequence, and SetCameraSettings is skipped if
        /// TryConfigureOobState throws. Cancellation is swallowed only when this token asked for
        /// it. Any other error is posted and the task still completes normally, so the streaming
        /// task waiting on it goes on to connect.
        /// </summary>
        private async Task ConfigureCameraAsync(CancellationToken token)
        {
            try
            {
                await m_cameraApi.TryConfigureOobState(token);
                await m_cameraApi.SetCameraSettings(token);

                // We don't need to notify settings changed if we are running a busypass rfid-lpr.
                if (!SettingsManager.InstallationType.HasFlag(Common.Enumerations.PatrollerInstallationType.MobileGSecGRfidStack))
                {
                    // Notify as soon as the stream resolution setting is updated.
                    SettingsChanged?.Invoke(this, new AuxCamSettingsChangedEventArgs(
                      SettingsManager.SettingStreamResolution,
                      SettingsManager.SettingStreamQualityLvl));
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
            }
            catch (Exception e)
            {
                m_messageManager.PostError(
                  LogSourceName,
                  $"Could not configure external camera at address {m_cameraApi.IpAddress}. " +
                  $"Exception message: {e.Message}",
                  e);
            }
        }

        /// <summary>
        /// Failure to start the task is logged rather than thrown, so the constructor and
        /// ApplyConfiguration continue.
        /// </summary>
        private void StartConfigureCamera()
        {
            try
            {
                StartTask(nameof(ConfigureCameraAsync), ConfigureCameraAsync);
            }
            catch (Exception ex)
            {
                m_messageManager.PostError(
                  LogSourceName,
                  $"Failed to start configuration task for external camera at address {m_cameraApi.IpAddress}. " +
                  $"Exception message: {ex.Message}",
                  ex);
            }
        }

        /// <summary>
        /// Waits for configuration, stopping early if the token is cancelled, and only warns if
        /// configuration faulted. It then loops while streaming is on: retry the connection every 5
        /// s until it succeeds, receive until the stream ends or fails, and then connect again.
        /// </summary>
        private async Task StartStreamingAsync(Task configureTask, CancellationToken token)
        {
            if (configureTask is not null)
            {
                try
                {
                    await configureTask.WithCancellation(token);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    m_messageManager.PostWarning("An exception was while waiting for configuration to be completed in MessoaExternalCamera", ex);
                }
            }

            if (token.IsCancellationRequested)
                return;

            var connectErrorLogMessage = $"Could not connect to aux camera at address {m_cameraApi.IpAddress}. Attempting to reconnect...";

            while (m_streaming && !token.IsCancellationRequested)
            {
                try
                {
                    // The lambda returns a completed task once streaming has stopped, the token is
                    // cancelled or the camera is disposed, which lets the retry end without
                    // connecting.
                    await RetryHelper.DoAsync(() => !m_streaming || token.IsCancellationRequested || m_isDisposed || m_rtspClient == null
                                                   ? Task.CompletedTask
                                                   : m_rtspClient.ConnectAsync(token), token, m_retryDelay, m_messageManager, LogSourceName,
                                              connectErrorLogMessage, true);

                    m_messageManager.PostInfo(LogSourceName, $"Connected to aux camera stream at `{m_cameraApi.Uri}`.");

                    // Its possible to set these to null during the retry wait loop.
                    if (m_streaming && !token.IsCancellationRequested && !m_isDisposed && m_rtspClient != null)
                    {
                        // Blocks for as long as frames arrive; each frame reaches OnFrameReceived
                        // through the FrameReceived event.
                        await m_rtspClient.ReceiveAsync(token);
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    // Receive errors are logged and the loop tries again while m_streaming is
                    // still true.
                    m_messageManager.PostError(
                      LogSourceName,
                      $"Could not receive images from external camera stream {m_cameraApi.Uri}. " +
                      $"Exception message: {ex.Message}",
                      ex);
                }
            }

            if (token.IsCancellationRequested)
            {
                m_messageManager.PostInfo(LogSourceName, $"Streaming from external camera {m_cameraApi.Uri} was canceled.");
            }
        }

        /// <summary>
        /// Replaces a task of the same name: the old one is cancelled and awaited for up to 5 s
        /// while the lock is held, so this call can block. The dispose check is repeated after
        /// StopTask because that wait can overlap with Dispose.
        /// </summary>
        private void StartTask(string taskName, Func<CancellationToken, Task> action)
        {
            if (m_isDisposed)
                return;

            lock (m_taskLock)
            {
                if (m_isDisposed)
                    return;

                StopTask(taskName);

                if (m_isDisposed)
                    return;

                var cancellationTokenSource = new CancellationTokenSource();
                var token = cancellationTokenSource.Token;

                // The source is stored before the task is created, so Stop can cancel it at once.
                // If the token is already cancelled when Task.Run schedules the work, the action
                // never runs.
                m_cancellationTokenSources[taskName] = cancellationTokenSource;
                m_tasks[taskName] = Task.Run(async () =>
                {
                    await action(token).ConfigureAwait(false);
                }, token);
            }
        }

        /// <summary>
        /// All tasks are cancelled first so they wind down together, and then waited for in
        /// parallel, so the total wait is about 5 s rather than 5 s per task. Sources are disposed
        /// and both dictionaries cleared so that nothing is stopped twice.
        /// </summary>
        private void StopAllBackgroundLogic()
        {
            try
            {
                lock (m_taskLock)
                {
                    // Cancel everything.
                    foreach (var source in m_cancellationTokenSources.Values)
                        source.SafeCancel();

                    // Wait everything.
                    Parallel.ForEach(m_tasks, kvp => WaitTaskCompletion(kvp.Key, kvp.Value));

                    // Dispose your friends, they are in the computer!
                    m_cancellationTokenSources.Values.ForEach(s => s.Dispose());
                    m_cancellationTokenSources.Clear();
                    m_tasks.Clear();
                }
            }
            catch (Exception ex)
            {
                m_messageManager.PostWarning(
                  $"Exception raised while stopping background logic started by {LogSourceName} for external camera at address '{m_cameraApi.IpAddress}'.",
                  ex);
            }
        }

        /// <summary>
        /// Callers hold m_taskLock. Entries are removed before waiting so that a following
        /// StartTask finds no stale task. A name with neither a task nor a source is a no-op.
        /// </summary>
        private void StopTask(string taskName)
        {
            try
            {
                if (m_tasks.TryGetValue(taskName, out var task))
                    m_tasks.Remove(taskName);

                if (m_cancellationTokenSources.TryGetValue(taskName, out var tokenSource))
                    m_cancellationTokenSources.Remove(taskName);

                if (tokenSource is null && task is null)
                    return;

                tokenSource?.SafeCancel();
                WaitTaskCompletion(taskName, task);
                tokenSource?.Dispose();

                try
                {
                    // Task.Dispose throws InvalidOperationException for a task that has not
                    // finished, for example after the 5 s wait timed out; that case is ignored.
                    task?.Dispose();
                }
                catch (InvalidOperationException)
                {
                }
            }
            catch (Exception ex)
            {
                m_messageManager.PostError(LogSourceName,
                                           $"Error while stopping the task '{taskName}' in {LogSourceName} for external camera at address '{m_cameraApi.IpAddress}'.",
                                           ex);
            }
        }

        /// <summary>
        /// Failure is only logged; the camera API keeps whatever quality it had.
        /// </summary>
        private void UpdateImageQuality(uint imageQualityPercent)
        {
            try
            {
                m_cameraApi.UpdateImageQuality(imageQualityPercent);
            }
            catch (Exception ex)
            {
                m_messageManager.PostWarning(
                  $"{LogSourceName} failed to update image quality to {imageQualityPercent}%  for external camera at address '{m_cameraApi.IpAddress}'.",
                  ex);
            }
        }

        private void UpdateImageResolution(ImageResolution resolution)
        {
            try
            {
                m_cameraApi.UpdateResolution(resolution);
            }
            catch (Exception ex)
            {
                m_messageManager.PostWarning(
                  $"{LogSourceName} failed to update image resolution to {resolution}  for external camera at address '{m_cameraApi.IpAddress}'.",
                  ex);
            }
        }

        /// <summary>
        /// Waits at most 5 s; on timeout a warning is posted and the task is left running.
        /// Exceptions from the wait are caught so that stopping never throws.
        /// </summary>
        private void WaitTaskCompletion(string taskName, Task task)
        {
            if (task is null)
                return;

            try
            {
                if (!task.Wait(TimeSpan.FromSeconds(5)))
                {
                    m_messageManager.PostWarning($"Timeout in {LogSourceName} while waiting completion of task '{taskName}' for external camera at address '{m_cameraApi.IpAddress}'.", (Exception)null);
                }
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            catch (Exception ex)
            {
                m_messageManager.PostWarning(
                  $"An exception was raised in {LogSourceName} while stopping task '{taskName}' for external camera at address '{m_cameraApi.IpAddress}'.",
                  ex);
            }
        }
    }
}

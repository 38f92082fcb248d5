/*
 * Polls a cloud service on a timer for requests asking this unit to send image evidence for reads,
 * and uploads those images in the background. The timer handler fetches requests, first with one
 * call for all cities and falling back to one call per city when that call is answered 404, then
 * pushes read ids into a shared queue and signals a manager task. The manager drains the queue and
 * starts up to ten concurrent workers, tracked in a dictionary keyed by read id. Each worker loads
 * the read and its images, uploads each image with retries, marks the upload complete on the
 * server and records it in the database. Start must run before polling does anything, Stop cancels
 * and waits for the tasks, and progress is recomputed from the queue, the dictionary and two error
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Infrastructure.Extensions.Threading;
using Lantedor.QualaZo.Common.Infrastructure.Helpers;
using Lantedor.QualaZo.Common.Timers;
using Lantedor.QualaZo.CurbSense.Client.Generated;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;
using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.QualaZo.CurbSense.Events;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.CurbSense.ValueObjects;

using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Workflows
{
    /// <summary>
    /// Implements IUploadProgressIndicator by raising ProgressChanged after each poll and each
    /// finished worker, so subscribers receive the events on timer or thread-pool threads rather
    /// than on the thread that called Start.
    /// </summary>
    public sealed class EvidenceWorkflow : IDisposable, IUploadProgressIndicator
    {
        /// <summary>
        /// Stop passes this to each task wait: ten seconds for the manager and then the same again
        /// for each worker task still registered.
        /// </summary>
        private static readonly TimeSpan StopTimeout = new TimeSpan(0, 0, 10);
        /// <summary>
        /// Pause after an image upload that failed with any status other than 409, or that threw,
        /// before the worker tries the same image again.
        /// </summary>
        private static readonly TimeSpan RetryUploadDelay = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Upper bound on concurrent upload workers, enforced through m_workersSemaphore.
        /// </summary>
        private const int MaxWorkerCount = 10;

        private readonly ICurbSenseService m_curbSenseService;
        /// <summary>
        /// Created with count 0 and maximum 1, so at most one wake-up signal is pending. The
        /// manager empties the whole queue on each wake-up, so one signal covers any number of
        /// requests queued before it runs.
        /// </summary>
        private readonly SemaphoreSlim m_dataSemaphore;
        private readonly ICurbSenseEntitiesDataProvider m_entitiesDataProvider;
        private readonly IImageStitcher m_imageStitcher;
        private readonly TraceSource m_logger;
        private readonly ITimer m_pollingTimer;

        /// <summary>
        /// A unique identifier that identifies the Plate Reader patroller unit / processing unit (PU).
        /// </summary>
        private readonly Guid m_unitId;
        /// <summary>
        /// Holds one slot per running worker. The manager takes a slot before starting a worker,
        /// and the worker gives it back in its finally block.
        /// </summary>
        private readonly SemaphoreSlim m_workersSemaphore;

        /// <summary>
        /// Created by Start, and cancelled, disposed and set to null by Stop. The polling handler
        /// returns early while it is null, so polling only works between Start and Stop.
        /// </summary>
        private CancellationTokenSource m_cancellationTokenSource;
        /// <summary>
        /// Volatile because the manager loop reads it on a pool thread while Dispose sets it on the
        /// caller's thread.
        /// </summary>
        private volatile bool m_disposed;
        private ImageResolution m_imageResolution;
        private uint m_imageQualityPercent = 75;
        /// <summary>
        /// Set by failed per-city polls and by the polling handler's catch blocks, and cleared
        /// whenever a batch of requests is queued. It adds one to the error count in Progress.
        /// </summary>
        private volatile bool m_pollingIsInError;
        private Task m_uploadEvidencesManagerTask;
        /// <summary>
        /// Shared by all workers: the last worker to finish sets or clears it, so one success
        /// clears an error left by another read.
        /// </summary>
        private volatile bool m_uploadIsInError;
        private volatile bool m_workflowEnabled;

        /// <summary>
        /// Read ids waiting for a worker. Every access holds a lock on this queue.
        /// </summary>
        private readonly Queue<Guid> m_evidenceRequestsQueue = new Queue<Guid>();
        /// <summary>
        /// Read ids being handled. The value is null while the manager waits for a worker slot and
        /// holds the worker task after that. The entry is removed when the worker ends, and Stop
        /// also takes entries out while it waits for them.
        /// </summary>
        private readonly Dictionary<Guid, Task> m_uploadEvidencesWorkerTasks = new Dictionary<Guid, Task>();

        public event EventHandler<UploadStatusEventArgs> ProgressChanged;

        /// <summary>
        /// Gets a value indicating the status of plate upload at any point in time.
        /// </summary>
        public UploadProgress Progress { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="EvidenceWorkflow"/>.
        /// </summary>
        /// <param name="context">Basic services used to interact with Curb Sense API.</param>
        /// <param name="workflowTimer">Core timer used to receive notifications indicating that a new evidence request should be checked.</param>
        /// <param name="imageStitcher">Image stitcher.</param>
        public EvidenceWorkflow(CurbSenseContext context, ITimer workflowTimer, IImageStitcher imageStitcher)
        {
            // All three dependencies are required; the context supplies the logger, data provider,
            // service client and unit id.
            Guard.ArgumentNotNull(context, nameof(context));
            Guard.ArgumentNotNull(workflowTimer, nameof(workflowTimer));
            Guard.ArgumentNotNull(imageStitcher, nameof(imageStitcher));

            m_logger = context.Logger;
            m_entitiesDataProvider = context.EntitiesDataProvider;
            m_curbSenseService = context.CurbSenseService;
            m_unitId = context.PatrollerId;

            m_pollingTimer = workflowTimer;

            m_imageStitcher = imageStitcher;

            Progress = new UploadProgress(0, 0, 0, 0);

            const int defaultPollingInterval = 120;
            // The timer interval is in milliseconds and is cut down to whole seconds, so any
            // interval under 1000 ms becomes zero and disables polling.
            var pollingIntervalInSeconds = (int) m_pollingTimer.Interval / 1000;
            var pollingInterval = TimeSpan.FromSeconds(pollingIntervalInSeconds);
            // In the zero case no Elapsed handler is attached, so the timer started by Start never
            // queues any request.
            if (pollingInterval == TimeSpan.Zero)
            {
                // The user has intentionally decided to have a zero interval as a way to disable evidences.
            }
            else
            {
                // A positive interval of up to 24 hours is kept as it is. For example, 300000 ms
                // becomes 300 s, passes the check and is written back unchanged. A negative
                // interval, or one over 24 hours such as 48 h, is replaced by 120 s.
                if (pollingInterval.TotalSeconds > 0 && pollingInterval <= TimeSpan.FromHours(24))
                    m_logger.TraceEvent(TraceEventType.Information, 0, $"SettingRefreshInterval is set to '{pollingInterval.TotalSeconds}' seconds");
                else
                {
                    pollingInterval = TimeSpan.FromSeconds(defaultPollingInterval);
                    m_logger.TraceEvent(TraceEventType.Warning, 0, "SettingRefreshInterval is an invalid value of '{0}' and was replaced by the default value of '{1}'", pollingIntervalInSeconds, pollingInterval.TotalSeconds);
                }

                // Writes the checked value back so the timer uses the interval that was validated
                // and logged.
                m_pollingTimer.Interval = pollingInterval.TotalMilliseconds;
                m_pollingTimer.Elapsed += HandlePollingTimerElapsed;
                // AutoReset keeps the timer ticking, but the handler stops it for the length of
                // each poll so polls never overlap.
                m_pollingTimer.AutoReset = true;
            }

            m_dataSemaphore = new SemaphoreSlim(0, 1);
            m_workersSemaphore = new SemaphoreSlim(MaxWorkerCount, MaxWorkerCount);
        }

        public void Dispose()
        {
            // A second Dispose returns at once.
            if (m_disposed)
                return;

            // Stop runs before the flag is set, so the background tasks are cancelled and waited
            // for while the semaphores and the timer still exist.
            Stop();

            m_disposed = true;

            m_cancellationTokenSource?.Cancel();

            // The handler is detached before the timer is disposed.
            m_pollingTimer.Elapsed -= HandlePollingTimerElapsed;
            m_pollingTimer.Dispose();

            m_cancellationTokenSource?.Dispose();

            m_dataSemaphore?.Dispose();
            m_workersSemaphore?.Dispose();
        }

        /// <summary>
        /// Runs on every timer tick and does all its work synchronously, blocking on the async
        /// service calls. Failures are logged and recorded in m_pollingIsInError. The finally block
        /// always publishes progress and restarts the timer only if the workflow is still enabled.
        /// </summary>
        private void HandlePollingTimerElapsed(object sender, TimeElapsedEventArgs e)
        {
            m_logger.TraceEvent(TraceEventType.Verbose, 0, "Evidence polling triggered.");

            try
            {
                // A tick that arrives after Stop, or before Start, does nothing; the finally block
                // does not restart the timer in that case.
                if (!m_workflowEnabled)
                    return;

                var token = m_cancellationTokenSource?.Token ?? CancellationToken.None;
                // With no token source, the null-coalescing default of true makes this return, so
                // a tick before Start does no work.
                if (m_cancellationTokenSource?.IsCancellationRequested ?? true)
                    return;

                // The timer is paused so a slow poll cannot overlap the next tick; it is started
                // again in the finally block.
                m_pollingTimer.Stop();

                var city = m_curbSenseService.CitySelector.SelectedCity;
                // True when no city is selected or the selected city has no id; polling is skipped
                // in either case.
                if (!city?.Id.HasValue ?? true)
                {
                    m_logger.TraceEvent(TraceEventType.Warning, 0, "Evidence polling not started because no city was selected.");
                }
                else
                {
                    // Blocks on the all-cities request. A result of false means the server
                    // answered 404, and only then does the per-city fallback run.
                    if (!PollEvidencesForAllCitiesAsync(token).Result)
                    {
                        var minServerTimeToLive = TimeSpan.FromHours(12);
                        // The look-back window is the larger of the configured read lifetime and
                        // 12 hours. For example, a 4 h setting gives 12 h, while 36 h stays 36 h.
                        var timeToLive = m_curbSenseService.CpvOptions.ReadsTimeToLive > minServerTimeToLive ? m_curbSenseService.CpvOptions.ReadsTimeToLive : minServerTimeToLive;
                        var task = m_entitiesDataProvider.GetAllCitiesForReadEvidencesAsync(timeToLive, token);
                        task.Wait(token); // Handle this synchronously as we have no other async work to do at this point.
                        var citiesWithEligibleReads = task.Result;
                        if (!citiesWithEligibleReads.Any())
                        {
                            m_logger.TraceEvent(TraceEventType.Verbose, 0, $"Evidence polling skipped because there is no eligible uploaded reads (in the last '{m_curbSenseService.CpvOptions.ReadsTimeToLive}').");
                        }
                        else
                        {
                            // Handle this synchronously as we have no other async work to do in general other than
                            // requesting evidence from Curb Sense for a GIVEN city. Doing this async is pointless...
                            foreach (var cityId in citiesWithEligibleReads)
                                PollEvidencesForCityAsync(cityId, token).Wait(token);
                        }
                    }
                }
            }
            catch (AggregateException ae)
            {
                m_logger.TraceEvent(TraceEventType.Warning, 0, $"An async error occurred when trying to poll Curb Sense for evidence requests: '{ae.FullMessage()}'.{Environment.NewLine}{ae}");
                m_pollingIsInError = true;
            }
            catch (Exception ex)
            {
                m_logger.TraceEvent(TraceEventType.Warning, 0, $"An error occurred when trying to poll Curb Sense for evidence requests: '{ex.Message}'.{Environment.NewLine}{ex}");
                m_pollingIsInError = true;
            }
            finally
            {
                // Runs even after an early return or an error, so subscribers see the latest
                // queue, worker and error counts after every tick.
                RaiseUploadProgressChanged();

                if (m_workflowEnabled)
                {
                    try
                    {
                        m_pollingTimer.Start();
                    }
                    catch (Exception ex)
                    {
                        m_logger.TraceEvent(TraceEventType.Warning, 0, $"An error occurred when trying to restart Curb Sense polling timer: '{ex.Message}'.{Environment.NewLine}{ex}");
                        Console.WriteLine(ex);
                        // A failure to restart the timer is logged and then rethrown from the
                        // event handler.
                        throw;
                    }

                }

                m_logger.TraceEvent(TraceEventType.Verbose, 0, "Evidence polling trigger handled.");
            }
        }

        /// <summary>
        /// Set images settings.
        /// </summary>
        /// <param name="quality">The quality of the images.</param>
        /// <param name="resolution">The resolution of the images.</param>
        public void SetImageSettings(uint quality, ImageResolution resolution)
        {
            // Stores both values without checking range, so any uint is accepted as the quality.
            m_imageQualityPercent = quality;
            m_imageResolution = resolution;
        }

        /// <summary>
        /// Starts the upload and transmit evidence workflow.
        /// </summary>
        public void Start()
        {
            // If the manager task has stopped at some point because of an error
            // that could not be caught by our own logic; then we have to restart it.
            if (m_workflowEnabled && (m_uploadEvidencesManagerTask?.IsCompleted ?? false))
            {
                // The ended manager is dropped. A cancelled token source is disposed so a fresh
                // one is created below, while one that was never cancelled is kept and reused.
                m_uploadEvidencesManagerTask = null;
                if (m_cancellationTokenSource?.IsCancellationRequested ?? false)
                {
                    m_cancellationTokenSource?.Dispose();
                    m_cancellationTokenSource = null;
                }
                m_workflowEnabled = false;
            }

            // If the workflow was not yet started, then start the sub tasks.
            if (!m_workflowEnabled)
            {
                // A fresh start clears both error flags, so Progress reports no errors until
                // something fails again.
                m_uploadIsInError = false;
                m_pollingIsInError = false;

                m_logger.TraceEvent(TraceEventType.Information, 0, "Starting the upload evidence workflow.");

                m_cancellationTokenSource = m_cancellationTokenSource ?? new CancellationTokenSource();
                var cancellationToken = m_cancellationTokenSource.Token;
                // StartNew with an async lambda returns a task wrapping a task. Unwrap gives a
                // task that completes only when UploadEvidencesManagerAsync itself finishes, which
                // is what Stop waits for and what Start checks through IsCompleted.
                m_uploadEvidencesManagerTask = Task.Factory.StartNew(() => UploadEvidencesManagerAsync(cancellationToken), TaskCreationOptions.LongRunning).Unwrap();
            }
            else
            {
                m_logger.TraceEvent(TraceEventType.Information, 0, "Restarting the upload evidence workflow.");
            }

            // Set before the timer starts, so the first tick sees the workflow as enabled.
            m_workflowEnabled = true;
            m_pollingTimer.Start();
        }

        /// <summary>
        /// Stops the workflow.
        /// </summary>
        public void Stop()
        {
            if (m_workflowEnabled)
            {
                m_logger.TraceEvent(TraceEventType.Information, 0, "Stopping the read evidence workflow.");
            }

            // Cleared first, so a poll that is running will not restart the timer in its finally
            // block.
            m_workflowEnabled = false;
            m_pollingTimer?.Stop();

            // Cancellation wakes the manager out of WaitAsync and makes workers throw at their
            // next token check or token-aware delay.
            m_cancellationTokenSource?.Cancel();

            var taskWaitHelper = new TaskWaitHelper(m_logger, "Evidence workflow - ", TraceEventType.Stop);

            // Wait the manager task to stop.
            taskWaitHelper.WaitAndLog(ref m_uploadEvidencesManagerTask, "Evidence workflow manager", StopTimeout);

            // Wait the worker tasks to stop.
            while (true)
            {
                KeyValuePair<Guid, Task> workerTask;
                lock (m_uploadEvidencesWorkerTasks)
                {
                    if (m_uploadEvidencesWorkerTasks.Count == 0)
                        break;

                    workerTask = m_uploadEvidencesWorkerTasks.FirstOrDefault();
                    m_uploadEvidencesWorkerTasks.Remove(workerTask.Key);
                }

                // An entry whose value is still null, because the manager was waiting for a worker
                // slot, has no task to wait for, and reaching one ends the loop.
                if (workerTask.Value == null)
                    break;

                taskWaitHelper.WaitAndLog(workerTask.Value, $"Send evidence '{workerTask.Key}'", StopTimeout);
            }

            m_cancellationTokenSource?.Dispose();
            m_cancellationTokenSource = null;

            // Requests that were queued but not started are dropped; after the next Start they
            // only come back if a poll returns them again.
            ClearEvidencesQueue();
        }

        private void ClearEvidencesQueue()
        {
            lock (m_evidenceRequestsQueue)
            {
                m_evidenceRequestsQueue.Clear();
            }
        }

        /// <summary>
        /// Adds the read ids from one poll response, skipping ids that are missing or already in
        /// progress, then signals the manager. The queue lock is always taken before the dictionary
        /// lock here. No other method nests these two locks, and nesting them in the opposite order
        /// elsewhere could deadlock against this method.
        /// </summary>
        private void EnqueueAllEvidenceRequests(IList<HitModel> evidenceRequestList)
        {
            lock (m_evidenceRequestsQueue)
            {
                if (evidenceRequestList.Any())
                {
                    m_logger.TraceEvent(TraceEventType.Information, 0, $"Queuing {evidenceRequestList.Count} new evidence request(s).");
                }
                else
                {
                    m_logger.TraceEvent(TraceEventType.Verbose, 0, "There is no new evidence request to process.");
                }

                foreach (var evidenceRequest in evidenceRequestList)
                {
                    if (!evidenceRequest.ReadId.HasValue)
                    {
                        m_logger.TraceEvent(TraceEventType.Warning, 0, "Curb Sense request for evidence have no ReadId specified. Request rejected.");
                    }
                    else
                    {
                        lock (m_uploadEvidencesWorkerTasks)
                        {
                            // A read counts as in progress while it is queued, while its
                            // placeholder waits for a slot, or while its worker runs. For example,
                            // a read returned again by a poll while its images are uploading is
                            // logged and skipped.
                            if (m_evidenceRequestsQueue.Contains(evidenceRequest.ReadId.Value) ||
                                m_uploadEvidencesWorkerTasks.ContainsKey(evidenceRequest.ReadId.Value))
                            {
                                m_logger.TraceEvent(TraceEventType.Information, 0, $"Read '{evidenceRequest.ReadId.Value}' already queued for evidences, not added again.");
                            }
                            else
                            {
                                m_evidenceRequestsQueue.Enqueue(evidenceRequest.ReadId.Value);
                            }
                        }
                    }
                }

                // Any successful poll clears the polling error flag and wakes the manager, even
                // when nothing new was queued; in that case the manager finds the queue empty and
                // waits again.
                m_pollingIsInError = false;
                m_dataSemaphore.TryRelease();
            }
        }

        /// <summary>
        /// Try-dequeue: returns false with Guid.Empty when the queue is empty, and the check and
        /// dequeue happen under one lock.
        /// </summary>
        private bool GetNextReadEvidenceRequest(out Guid readId)
        {
            lock (m_evidenceRequestsQueue)
            {
                if (m_evidenceRequestsQueue.Any())
                {
                    readId = m_evidenceRequestsQueue.Dequeue();
                    return true;
                }
            }

            readId = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Returns false only when the server answers 404, which tells the timer handler to fall
        /// back to per-city polling. Any other failure is logged, returns true and leaves
        /// m_pollingIsInError unchanged. Cancellation while the token is cancelled passes through
        /// the filter.
        /// </summary>
        private async Task<bool> PollEvidencesForAllCitiesAsync(CancellationToken token)
        {
            m_logger.TraceEvent(TraceEventType.Verbose, 0, "Checking evidence requests for all cities.");

            try
            {
                var hits = await m_curbSenseService.PatrollerGateway.GetHitsAsync(m_curbSenseService.AuthenticationService.State.TenantId, m_unitId.ToString(), token).ConfigureAwait(false);
                // If Stop cancels the token while the request is running, the response is thrown
                // away instead of queued.
                token.ThrowIfCancellationRequested();

                EnqueueAllEvidenceRequests(hits);
            }
            catch (HttpOperationException he) when (he.Response.StatusCode == HttpStatusCode.NotFound)
            {
                // Server has not yet been updated to support evidence request for all cities.
                m_logger.TraceEvent(TraceEventType.Verbose, 0, "Checking evidence requests for all cities is not implemented on the server yet. Proceed with individual calls to cities.");
                return false;
            }
            catch (Exception ex) when (!token.IsCancellationRequested || !(ex is OperationCanceledException))
            {
                m_logger.TraceEvent(TraceEventType.Warning, 0, $"Failed checking evidence requests for all cities:{Environment.NewLine}{ex}.");
            }

            return true;
        }

        /// <summary>
        /// Polls one city and queues its requests. Failures other than cancellation are logged and
        /// set m_pollingIsInError, so one city's failure does not stop the loop over the other
        /// cities.
        /// </summary>
        private async Task PollEvidencesForCityAsync(long cityId, CancellationToken token)
        {
            try
            {
                m_logger.TraceEvent(TraceEventType.Verbose, 0, $"Checking evidence requests for city '{cityId}'.");

                var hits = await m_curbSenseService.PatrollerGateway.GetHitsAsync(m_curbSenseService.AuthenticationService.State.TenantId, cityId, m_unitId.ToString(), token).ConfigureAwait(false);
                token.ThrowIfCancellationRequested();

                EnqueueAllEvidenceRequests(hits);
            }
            catch (Exception ex) when (!token.IsCancellationRequested || !(ex is OperationCanceledException))
            {
                m_logger.TraceEvent(TraceEventType.Warning, 0, $"An error occurred when polling Curb Sense for evidence requests: '{ex.Message}'.{Environment.NewLine}{ex}");
                m_pollingIsInError = true;
            }
        }

        /// <summary>
        /// Builds a new UploadProgress snapshot and raises the event. Each collection is counted
        /// under its own lock, so the two counts are not taken at the same instant. Any exception,
        /// including one thrown by a subscriber, is logged and not rethrown, because this runs
        /// inside worker and polling finally blocks.
        /// </summary>
        private void RaiseUploadProgressChanged()
        {
            try
            {
                int pending;
                lock (m_evidenceRequestsQueue)
                {
                    pending = m_evidenceRequestsQueue.Count;
                }

                int completed;
                lock (m_uploadEvidencesWorkerTasks)
                {
                    completed = m_uploadEvidencesWorkerTasks.Count;
                    // The first argument is the queued ids plus the dictionary entries, and the
                    // second is the dictionary entries alone. For example, 3 queued and 2 in the
                    // dictionary give UploadProgress(5, 2, 0, errors).
                    pending += completed;
                }

                // Ranges from 0 to 2, one for each error flag that is set.
                var errorCount = (m_uploadIsInError ? 1 : 0) + (m_pollingIsInError ? 1 : 0);

                Progress = new UploadProgress(pending, completed, 0, errorCount);

                ProgressChanged?.Invoke(this, new UploadStatusEventArgs(Progress));
            }
            catch (Exception ex)
            {
                m_logger.TraceEvent(TraceEventType.Error, 0, "An error occurred when raising the ProgressChanged event in EvidenceWorkflow: {0}", ex);
            }
        }

        /// <summary>
        /// Tells the server all images for the read were sent. A 409 waits 60 s with the token and
        /// returns false; any other status, success or not, returns true. The response is disposed
        /// once its status has been read.
        /// </summary>
        private async Task<bool> TryImagesCompleteAsync(Guid readId, long cityId,CancellationToken cancellationToken)
        {
            try {
                var serverResponse = await m_curbSenseService.PatrollerGateway.CompleteImagesUploadAsync(
                    m_curbSenseService.AuthenticationService.State.TenantId,
                    cityId,
                    m_unitId.ToString(),
                    readId,
                    cancellationToken);
                var statusCode = serverResponse.Response.StatusCode;
                serverResponse.Dispose();

                if (statusCode == HttpStatusCode.Conflict) {
                    var retryAfter = TimeSpan.FromSeconds(60);
                    m_logger.TraceEvent(
                        TraceEventType.Error,
                        0,
                        $"Server could not mark evidence upload as complete. Retrying after {retryAfter}.");
                    await Task.Delay(retryAfter, cancellationToken).ConfigureAwait(false);
                    return false;
                }
                return true;
            }
            catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
            {
                m_logger.TraceEvent(TraceEventType.Warning, 0, "Failed to complete images for readId '{0}'. Exception: {1}", readId, ex);
                await Task.Delay(60000).ConfigureAwait(false);
                return false;
            }
          
        }

        /// <summary>
        /// Sends one encoded image and returns true only for 200 or 204. A 409 waits 60 s, and any
        /// other status or a thrown exception waits RetryUploadDelay, before returning false. The
        /// caller retries until true, and cancellation ends the retries by throwing from the
        /// token-aware delays.
        /// </summary>
        private async Task<bool> TryUploadImageAsync(Guid readId, long cityId, Stream file, int imageWidth, int imageHeight, string imageType, CancellationToken cancellationToken)
        {
            HttpOperationResponse<ErrorModel> serverResponse = null;
            try
            {
                serverResponse = await m_curbSenseService.PatrollerGateway.UploadImageAsync(
                    m_curbSenseService.AuthenticationService.State.TenantId,
                    cityId,
                    m_unitId.ToString(),
                    readId,
                    file,
                    imageWidth,
                    imageHeight,
                    imageType,
                    cancellationToken);
            }
            catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
            {
                m_logger.TraceEvent(TraceEventType.Warning, 0, "Failed to send Image uploading request to server for readId '{0}'. Exception: {1}", readId, ex);
            }

            if (serverResponse != null && (serverResponse.Response.StatusCode == HttpStatusCode.OK || serverResponse.Response.StatusCode == HttpStatusCode.NoContent)) // 200 OK or 204 NoContent
            {
                m_logger.TraceEvent(TraceEventType.Information, 0, "Image has been uploaded for readId '{0}'", readId);
                return true;
            }

            if (serverResponse != null && serverResponse.Response.StatusCode == HttpStatusCode.Conflict) // 409 Conflict
            {
                var retryAfter = TimeSpan.FromSeconds(60);
                m_logger.TraceEvent(TraceEventType.Error, 0, $"Server could not upload image for readId '{readId}'. Retrying after {retryAfter}.");
                await Task.Delay(retryAfter, cancellationToken);
                return false;
            }

            m_logger.TraceEvent(TraceEventType.Error, 0, $"Image upload failed for readId '{readId}'. HTTP StatusCode: {serverResponse?.Response.StatusCode.ToString() ?? "Unknown!"}.");
            // Any other failure waits RetryUploadDelay before the caller retries, so a failing
            // server is not called again at once.
            await Task.Delay(RetryUploadDelay, cancellationToken).ConfigureAwait(false);
            return false;
        }

        /// <summary>
        /// Dispatcher loop: waits for the data signal, then moves every queued id into the worker
        /// dictionary and starts a worker for it once a slot is free. It ends through cancellation
        /// or an unexpected exception. In the second case the workflow stays enabled, and the next
        /// Start notices the finished task and creates a new manager.
        /// </summary>
        private async Task UploadEvidencesManagerAsync(CancellationToken cancellationToken)
        {
            m_logger.TraceInformation("Upload evidences manager - started");

            try
            {
                while (!cancellationToken.IsCancellationRequested && !m_disposed)
                {
                    await m_dataSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);

                    while (!cancellationToken.IsCancellationRequested &&
                           GetNextReadEvidenceRequest(out var readId) &&
                           !cancellationToken.IsCancellationRequested &&
                           !m_disposed)
                    {
                        lock (m_uploadEvidencesWorkerTasks)
                        {
                            // The null placeholder is stored before waiting for a slot, so the
                            // same read is not queued again while it waits and it is counted in
                            // Progress.
                            m_uploadEvidencesWorkerTasks[readId] = null;
                        }

                        // Blocks once ten workers are running, and resumes when one of them
                        // releases its slot in its finally block.
                        await m_workersSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
                        lock (m_uploadEvidencesWorkerTasks)
                        {
                            // The task is stored while the lock is held. A worker that finishes at
                            // once still has to take the same lock to remove its entry, so it
                            // cannot remove the entry before the entry is written.
                            m_uploadEvidencesWorkerTasks[readId] = Task.Run(async () => await UploadEvidencesWorkerAsync(readId, cancellationToken), cancellationToken);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Cancellation from Stop is the normal way out. It only clears an upload error
                // flag that was left set, so the error is not shown after stopping.
                if (cancellationToken.IsCancellationRequested)
                {
                    if (m_uploadIsInError)
                    {
                        m_uploadIsInError = false;
                        RaiseUploadProgressChanged();
                    }
                }
                else
                {
                    m_logger.TraceEvent(TraceEventType.Error, 0, "Unexpected error in logic that transmitting read evidences. No more evidence will be sent during this session: {0}.", ex);
                    m_uploadIsInError = true;
                    RaiseUploadProgressChanged();
                }
            }
            finally
            {
                m_logger.TraceInformation("Upload evidences manager - stopped");
            }
        }

        /// <summary>
        /// Uploads every evidence image of one read, tells the server the upload is complete, and
        /// marks the read as uploaded in the database. Reads that are unknown, already uploaded or
        /// have no city end early. On every path the finally block frees the worker slot, removes
        /// the dictionary entry and publishes progress.
        /// </summary>
        private async Task UploadEvidencesWorkerAsync(Guid readId, CancellationToken cancellationToken)
        {
            try
            {
                var read = await m_entitiesDataProvider.GetReadAsync(readId, cancellationToken: cancellationToken).ConfigureAwait(false);
                if (read == null)
                {
                    m_logger.TraceEvent(TraceEventType.Information, 0, $"Discarding an evidence request for an unknown read '{readId}'.");
                    return;
                }

                if (read.AreTireImagesUploadedToCloud)
                {
                    m_logger.TraceEvent(TraceEventType.Information, 0, $"Evidences for read '{read.PlateNumber}' ({readId}) were already uploaded to Curb Sense, and will not be uploaded again.");
                    return;
                }

                if (read.CurbSenseCityId == null)
                {
                    // Do not attempt to send evidences for reads that are not already associated to a specific city.
                    // To do so, we would have to use the deprecated 'city-picked' API, and Curb Sense would ultimately treat the evidences as an orphan read.
                    m_logger.TraceEvent(TraceEventType.Warning, 0, $"Evidences for read '{read.PlateNumber}' ({readId}) cannot be uploaded to Curb Sense because it has no associated city.");
                    return;
                }

                var overallStopWatch = Stopwatch.StartNew();
                m_logger.TraceEvent(TraceEventType.Verbose, 0, $"Evidences will be uploaded for read '{read.PlateNumber}' ({readId}).");

                int nbEvidencesUploadedForCurrentRead = 0;
                // Each tuple holds the camera image and a camera-type string; the string is sent
                // as the image type and is also used to pick out the Overview image.
                IList<Tuple<CameraImage, string>> images = await m_entitiesDataProvider.GetReadEvidencesAsync(readId, cancellationToken: cancellationToken).ConfigureAwait(false);

                // With no images, the server is still told the upload is complete.
                if (images.Count == 0)
                {
                    m_logger.TraceEvent(TraceEventType.Warning, 0, $"Could not find any evidences for read '{read.PlateNumber}' ({readId}) in database and therefore could not send evidences to Curb Sense.");
                    (await m_curbSenseService.PatrollerGateway.CompleteImagesUploadAsync(
                        m_curbSenseService.AuthenticationService.State.TenantId,
                        read.CurbSenseCityId.Value,
                        m_unitId.ToString(),
                        readId,
                        cancellationToken).ConfigureAwait(false)).Dispose();

                    // The finally clause below will cleanup the state of this upload..
                    return;
                }
                else
                {
                    foreach (var image in images)
                    {
                        // Checked before each image, so Stop ends a read with many images between
                        // uploads.
                        cancellationToken.ThrowIfCancellationRequested();

                        if (image?.Item1 == null)
                        {
                            m_logger.TraceEvent(TraceEventType.Verbose, 0, $"Unable to upload a null image evidence to Curb Sense for readId: '{read.PlateNumber}' ({readId}), from camera type '{image?.Item2 ?? "Unknown" }'.");
                            continue;
                        }

                        var isBlackImage = false;
                        // Detect if is black only for the Overview
                        if (string.Equals(image.Item2, "Overview", StringComparison.InvariantCultureIgnoreCase))
                        {
                            isBlackImage = m_imageStitcher.ValidateIsImageBlack(image.Item1, true);
                        }

                        if (!isBlackImage)
                        {
                            var imageUploaded = false;
                            // The stored compressed bytes are decoded into a Bitmap once. Each
                            // attempt re-encodes it into a new JPEG stream, because the upload
                            // reads the stream to the end and a retry needs one positioned at
                            // zero.
                            using (var compressedImageStream = new MemoryStream(image.Item1.CompressedData))
                            using (var img = new Bitmap(compressedImageStream))
                            {
                                while (!imageUploaded)
                                {
                                    using (var jpegStream = new MemoryStream())
                                    {
                                        img.Save(jpegStream, ImageFormat.Jpeg);
                                        jpegStream.Position = 0;

                                        imageUploaded = await TryUploadImageAsync(readId, read.CurbSenseCityId.Value, jpegStream, img.Width, img.Height, image.Item2, cancellationToken).ConfigureAwait(false);
                                    }
                                }
                            }

                            // Reached only after a successful upload, because the loop above exits
                            // only when TryUploadImageAsync returns true.
                            nbEvidencesUploadedForCurrentRead++;
                        }
                    }

                    // This loop repeats until TryImagesCompleteAsync returns true. Each false comes
                    // after a 60-second wait.
                    var complete = false;
                    while (!complete)
                    {
                        complete = await TryImagesCompleteAsync(readId, read.CurbSenseCityId.Value, cancellationToken).ConfigureAwait(false);
                    }
                }

                // Mark the read as completely sent to Curb Sense.
                try
                {
                    // A database failure here is logged as a warning and does not mark the whole
                    // upload as failed; the images are already on the server at this point.
                    await m_entitiesDataProvider.MarkReadEvidencesAsUploadedAsync(readId, true, cancellationToken).ConfigureAwait(false);

                }
                catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
                {
                    m_logger.TraceEvent(TraceEventType.Warning, 0, $"Database error while updating the upload state of the evidences for read '{read.PlateNumber}' ({readId}): {ex.NonAggregateMessage()}.", ex);
                }

                if (nbEvidencesUploadedForCurrentRead > 0)
                {
                    var message = $"Overall total of {nbEvidencesUploadedForCurrentRead:N0} evidences have been uploaded for read '{read.PlateNumber}' ({readId}) in {overallStopWatch.ElapsedMilliseconds:N0} ms.";
                    m_logger.TraceEvent(TraceEventType.Information, 0, message);
                }
                else
                {
                    var message = $"Overall, no evidence has been uploaded for read '{read.PlateNumber}' ({readId}) during {overallStopWatch.ElapsedMilliseconds:N0} ms.";
                    m_logger.TraceEvent(TraceEventType.Information, 0, message);
                }

                // A finished read clears the shared upload error flag.
                m_uploadIsInError = false;
            }
            catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
            {
                m_uploadIsInError = true;

                var message = $"An error occurred while transmitting evidences for read '{readId}': {ex}";
                m_logger.TraceEvent(TraceEventType.Error, 0, message);
            }
            finally
            {
                // The slot is released before the entry is removed, so the manager may start the
                // next worker while this entry is still counted in Progress.
                m_workersSemaphore.TryRelease();

                lock (m_uploadEvidencesWorkerTasks)
                {
                    m_uploadEvidencesWorkerTasks.Remove(readId);
                }

                RaiseUploadProgressChanged();
            }
        }

        /// <summary>
        /// Logs the message as a warning, and for a 400 status also posts it through
        /// MessageManager.This under this class's name.
        /// </summary>
        private void TraceVisibleWarning(HttpStatusCode status, string message) {
            m_logger.TraceEvent(TraceEventType.Warning, 0, message);
            if (status == HttpStatusCode.BadRequest) {
                MessageManager.This.PostError(nameof(EvidenceWorkflow), message);
            }
            m_logger.TraceEvent(TraceEventType.Warning, 0, message);
        }
    }
}

using Lantedor.QualaZo.Cloud.Infrastructure.Exceptions;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.CurbSense.Client.Generated;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.CurbSense.Repositories;
using Lantedor.QualaZo.CurbSense.ValueObjects;
using Microsoft.Rest;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.CurbSense.Workflows
{
    /// <summary>
    /// Class Read upload worker
    /// </summary>
    public partial class ReadUploadWorker : IDisposable
    {
        /// <summary>
        /// Number of consecutive errors tolerated on a read before it is put back in the queue.
        /// </summary>
        private const int ErrorCountBeforeRequeue = 3;
        /// <summary>
        /// Signalled when the cloud user becomes authenticated again; it starts unsignalled and is
        /// reset on each Start and after a successful token refresh.
        /// </summary>
        private readonly ManualResetEventSlim m_cloudIdentityRenewedEvent = new ManualResetEventSlim(false);
        private readonly CurbSenseContext m_context;

        private CancellationTokenSource m_cancellationTokenSource;
        /// <summary>
        /// Read being worked on; it is set back to null by DiscardCurrentRead once the repository
        /// is told the item is processed.
        /// </summary>
        private ReadUploadItem m_currentRead;
        private Task m_task;

        /// <summary>
        /// Gets the entities data provider.
        /// </summary>
        public ICurbSenseEntitiesDataProvider EntitiesDataProvider
        {
            get { return m_context.EntitiesDataProvider; }
        }

        /// <summary>
        /// Gets the gateway to communicate with the patroller resource.
        /// </summary>
        public IPatrollerGateway Gateway { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ReadUploadWorker" /> is started.
        /// </summary>
        /// <value><c>true</c> if started; otherwise, <c>false</c>.</value>
        public bool IsStarted
        {
            // Started is derived from the task reference, which Stop clears, so a faulted or
            // completed task still counts as started until Stop runs.
            get { return m_task != null; }
        }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        public TraceSource Logger
        {
            get { return m_context.Logger; }
        }

        /// <summary>
        /// Gets or sets the time to live period of reads.
        /// </summary>
        public TimeSpan ReadsTimeToLive { get; internal set; }

        /// <summary>
        /// Gets the source repository of the worker.
        /// </summary>
        public ReadUploadRepository Repository { get; }

        /// <summary>
        /// Gets or sets the retry interval.
        /// </summary>
        public TimeSpan RetryInterval { get; set; }

        /// <summary>
        /// Gets the trace prefix.
        /// </summary>
        private string TracePrefix { get; }

        /// <summary>
        /// Gets the identifier of the worker.
        /// </summary>
        public int WorkerId { get; }

        /// <summary>
        /// Occurs when there is progress about the upload process.
        /// </summary>
        public event EventHandler ProgressChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadUploadWorker" /> class.
        /// </summary>
        /// <param name="context">The application context.</param>
        /// <param name="workerId">The identifier of the worker.</param>
        /// <param name="repository">The upload repository from where the worker retrieves reads to upload to CurbSense service.</param>
        /// <param name="retryInterval">The retry interval.</param>
        /// <exception cref="ArgumentNullException">
        /// context
        /// or
        /// repository
        /// or
        /// context.CurbSenseService.PatrollerGateway
        /// </exception>
        public ReadUploadWorker(CurbSenseContext context, int workerId, ReadUploadRepository repository,
            TimeSpan retryInterval)
        {
            m_context = context ?? throw new ArgumentNullException(nameof(context));
            WorkerId = workerId;
            Repository = repository ?? throw new ArgumentNullException(nameof(repository));
            Gateway = context.CurbSenseService.PatrollerGateway ??
                      throw new ArgumentNullException("context.CurbSenseService.PatrollerGateway");
            TracePrefix = $"Read-upload-worker-{WorkerId}";
            RetryInterval = retryInterval;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only the
        /// unmanaged ones.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (IsStarted)
                {
                    // Disposal does not wait for the loop to finish, unlike the public Stop, so
                    // Dispose does not block on an in-flight upload.
                    Stop(false);
                }
                m_cancellationTokenSource?.Dispose();
            }
            IsDisposed = true;
        }

        private void OnStateUserAuthenticationStatusChanged(object sender, Cloud.Infrastructure.Events.UserAuthenticationStatusChangedEventArgs e)
        {
            // Only a transition to Authenticated on a live, running worker wakes the loop; other
            // statuses leave the event unsignalled.
            if (e.UserAuthenticationStatus != Cloud.Infrastructure.Enumerations.UserAuthenticationStatus.Authenticated || IsDisposed || !IsStarted)
            {
                return;
            }
            m_cloudIdentityRenewedEvent.Set();
        }

        /// <summary>
        /// Starts the upload of reads to the CurbSense service.
        /// </summary>
        /// <param name="parentCancellationToken">A token that will be used to cancel all upload related operations.</param>
        public void Start(CancellationToken parentCancellationToken)
        {
            if (IsDisposed)
            {
                Logger.TraceEvent(TraceEventType.Error, 0, TracePrefix + " cannot start: worker is disposed.");
                throw new ObjectDisposedException("ReadUploadWorker");
            }

            Logger.TraceEvent(TraceEventType.Verbose, 0, "{0} is starting", TracePrefix);

            // Restarting tears down the previous loop and waits for it, so two loops never share
            // this worker's state.
            if (IsStarted)
            {
                Stop();
            }
            // Checked after any previous loop is stopped so a cancelled parent never leaves a new
            // task running.
            parentCancellationToken.ThrowIfCancellationRequested();

            try
            {
                // Create a cancellation token source from the cancellation token of the parent. This
                // ensures that all upload operations are cancelled when the parent Task is cancelled.
                m_cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(parentCancellationToken);
                CancellationToken cancellationToken = m_cancellationTokenSource.Token;

                // Cleared before subscribing so a renewal signalled during a previous run does not
                // wake the new loop.
                m_cloudIdentityRenewedEvent.Reset();
              
                // Stop always unsubscribes, so repeated Start and Stop cycles do not pile up
                // handlers.
                m_context.CurbSenseService.State.UserAuthenticationStatusChanged += OnStateUserAuthenticationStatusChanged;

                // Long running as it might be up for a while
                m_task = Task.Factory.StartNew(async () => await UploadLoopAsync(cancellationToken), cancellationToken,
                                               TaskCreationOptions.LongRunning, TaskScheduler.Current).Unwrap();
            }
            catch (Exception exception)
            {
                Logger.TraceEvent(TraceEventType.Warning, 0, "{0} failed to start: {1}", TracePrefix, exception.Message);
                // On a failed start the partial setup is undone before the exception is rethrown
                // to the caller.
                Stop();
                throw;
            }
            Logger.TraceInformation(TracePrefix + " started.");
        }

        /// <summary>
        /// Stops the upload loop gracefully and wait its completion.
        /// </summary>
        public void Stop()
        {
            Stop(true);
        }

        /// <summary>
        /// Creates the analytic elements.
        /// </summary>
        /// <param name="readInfo">The read information.</param>
        /// <returns>The list of analytic elements.</returns>
        private static List<AnalyticModel> CreateAnalyticList(Vehicle readInfo)
        {
            var analytics = new List<AnalyticModel>(readInfo.AnalyticsInfoAttributes.Count);
            foreach (RecordAttribute attribute in readInfo.AnalyticsInfoAttributes)
            {
                analytics.Add(new AnalyticModel(attribute.Key, attribute.Value));
            }
            return analytics;
        }

        /// <summary>
        /// Creates the location model.
        /// </summary>
        /// <param name="readInfo">The read information.</param>
        /// <returns>The Location model.</returns>
        private static LocationModel CreateLocationModel(Vehicle readInfo)
        {
            string intersection;
            // Joins both cross streets as "backward, forward" when both exist, otherwise uses
            // whichever one is present; with no address the intersection is null.
            if (!string.IsNullOrEmpty(readInfo.Address?.BackwardIntersectionStreetName))
            {
                intersection = !string.IsNullOrEmpty(readInfo.Address?.ForwardIntersectionStreetName)
                    ? $"{readInfo.Address?.BackwardIntersectionStreetName}, {readInfo.Address?.ForwardIntersectionStreetName}"
                    : readInfo.Address?.BackwardIntersectionStreetName;
            }
            else
            {
                intersection = readInfo.Address?.ForwardIntersectionStreetName;
            }

            return new LocationModel(readInfo.Address?.ToString(), intersection,
                                     new GpsCoordinatesModel(readInfo.Location?.Y, readInfo.Location?.X), readInfo.Address?.Street);
        }

        /// <summary>
        /// Ignores the error.
        /// </summary>
        /// <param name="action">The action.</param>
        private static void IgnoreError(Action action)
        {
            try
            {
                // Any exception from the action, including a null-reference one, is swallowed.
                action?.Invoke();
            }
#pragma warning disable CC0004 // Catch block cannot be empty
            catch
            {
                // Ignored
            }
#pragma warning restore CC0004 // Catch block cannot be empty
        }

        /// <summary>
        /// Determines whether [is error requiring token refresh] [the specified exception].
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns><c>true</c> if the token is expired or the exception is an HTTP Unauthorized; otherwise, <c>false</c>.</returns>
        private static bool IsErrorRequireTokenRefresh(Exception exception)
        {
            // Both an expired token and an HTTP 401 response lead to a token refresh rather than a
            // plain retry.
            return exception is TokenExpiredException ||
                   (exception as HttpOperationException)?.Response.StatusCode == HttpStatusCode.Unauthorized;
        }

        /// <summary>
        /// Analyzes uploaded read and proceed accordingly.
        /// </summary>
        /// <param name="response">The server response.</param>
        /// <param name="cancellationToken">A token that will be used to cancel all upload related task.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        private Task AnalyzeResponseAsync(HttpOperationResponse<ErrorModel> response, CancellationToken cancellationToken)
        {
            // The item is copied because DiscardCurrentRead below clears m_currentRead before the
            // database update runs.
            ReadUploadItem readUploadItem = m_currentRead; // Cache current read item in case others items are read during the wait
            bool isSuccessfulResponse = response.Response.IsSuccessStatusCode;
            // A refused read is marked in error; a 400 clears that flag after posting the error,
            // since the server rejected the content itself.
            readUploadItem.IsInErrorMode = !isSuccessfulResponse;
            if (isSuccessfulResponse)
            {
                TraceDetail($"{TracePrefix} finished the upload #{readUploadItem.CreationId} for read id '{readUploadItem.ReadId}' to server.");
            }
            else
            {
                string errorMessage =
                    $"{TracePrefix}: Server refused the read '{readUploadItem.ReadId}' with message: {response.Body?.Description}({response.Body?.StatusCode}). No more upload attempt will be performed.";
                Logger.TraceEvent(TraceEventType.Warning, 0, errorMessage);

                if (response.Response.StatusCode == HttpStatusCode.BadRequest)
                {
                    MessageManager.This.PostError("ReadUploadWorkflow", errorMessage);
                    readUploadItem.IsInErrorMode = false;
                }
            }
            // The read is discarded on both success and refusal; a rejection from the server is
            // not retried.
            DiscardCurrentRead(true);

            // The upload flag stored in the database reflects only whether the server accepted the
            // read, not whether a 400 was reported.
            return MarkReadAsUploadedAsync(readUploadItem.ReadId, isSuccessfulResponse, cancellationToken);
        }

        /// <summary>
        /// Analyzes exceptions that occurs while uploading reads.
        /// </summary>
        /// <param name="exception">The exception raised during the upload.</param>
        private void AnalyzeUploadException(Exception exception)
        {
            if (exception is HttpOperationException httpOperationException)
            {
                Logger.TraceEvent(TraceEventType.Warning, 0,
                                  $"{TracePrefix}: error while uploading read '{m_currentRead.ReadId}': the remote server returned status code: {(int)httpOperationException.Response.StatusCode} ({httpOperationException.Response.ReasonPhrase})");
            }
            else
            {
                Logger.TraceEvent(TraceEventType.Warning, 0,
                                  $"{TracePrefix}: error while uploading read '{m_currentRead.ReadId}': {exception.NonAggregateMessage()})");
                Logger.TraceEvent(TraceEventType.Verbose, 0, "{0} exception details: {1}", TracePrefix, exception);
            }
        }

        /// <summary>
        /// Creates read data to be send to the remote server CurbSense service.
        /// </summary>
        /// <param name="readInfo">The read information.</param>
        /// <returns>A read data ready to send to CurbSense service.</returns>
        private ReadModel CreateReadModel(Vehicle readInfo)
        {
            try
            {
                // Any failure while building the model, other than cancellation or disposal, ends
                // upload attempts for this read and yields null.
                List<AnalyticModel> analytics = CreateAnalyticList(readInfo);
                LocationModel location = CreateLocationModel(readInfo);

                // Missing camera or unit data becomes an empty string instead of a null field.
                return new ReadModel(
                    analytics,
                    readInfo.LprImage?.CameraId.ToString() ?? string.Empty,
                    readInfo.LprImage?.CameraName ?? string.Empty,
                    readInfo.CameraOrientation.ToString(), readInfo.PlateNumber,
                    readInfo.State,
                    location,
                    readInfo.VehicleId,
                    readInfo.TimeStamp,
                    readInfo.Unit?.UnitId.ToString() ?? string.Empty,
                    readInfo.Unit?.Name ?? string.Empty);
            }
            catch (Exception exception) when (!exception.IsCancellationOrDisposed())
            {
                m_currentRead.IsInErrorMode = true;
                Logger.TraceEvent(TraceEventType.Error, 0,
                                  $"{TracePrefix} failed to create data to send to Curb Sense service: {exception.Message}. " +
                                  $"No more upload attempt will be executed for read '{m_currentRead.ReadId}'.\r\n" +
                                  $"Exception details: {exception}");
                DiscardCurrentRead(true);
            }
            return null;
        }

        /// <summary>
        /// Discards the current read item and notifies the read was taken into account by uploader.
        /// </summary>
        /// <param name="notify">if set to <c>true</c> the monitor consumers are notified that state of monitored repository changed.</param>
        private void DiscardCurrentRead(bool notify)
        {
            if (m_currentRead != null)
            {
                // Marking the item processed before clearing it means a later call with no current
                // read does nothing.
                Repository.SetItemAsProcessed(m_currentRead);
                m_currentRead = null;
                if (notify)
                {
                    NotifyProgress();
                }
            }
        }

        /// <summary>
        /// Forces a check of the authentication token.
        /// </summary>
        /// <param name="previousIdentity">The previous identity.</param>
        /// <param name="cancellationToken">A token that will be used to cancel all upload related task.</param>
        /// <returns>Returns true if the token used by the worker to communicate with the server was updated.</returns>
        private async Task<bool> ForceTokenRefreshAsync(Cloud.Infrastructure.ValueObjects.Communication.IdentityInfo previousIdentity, CancellationToken cancellationToken)
        {
            var isTokenUpdated = false;
            try
            {   
                // The read shows as in error while the refresh runs and is cleared only if a new
                // identity arrives, so consumers see the wait.
                m_currentRead.IsInErrorMode = true;
                NotifyProgress();

                // A margin longer than any access token's life makes the service renew it now.
                var identity = await m_context.CurbSenseService.AuthenticationService.GetOrRefreshIdentityAsync(TimeSpan.FromDays(1), cancellationToken).ConfigureAwait(false);
                if (identity.IsError)
                {
                    Logger.TraceEvent(TraceEventType.Warning, 0, TracePrefix + " failed to renew the access token: " + identity.Error);
                    return false;
                }

                // A refresh that returns the same identity instance means the token did not
                // change, so the read stays in error.
                isTokenUpdated = !ReferenceEquals(previousIdentity, identity.IdentityInfo);
                if (isTokenUpdated)
                {
                    m_currentRead.IsInErrorMode = false;
                    NotifyProgress();
                    // A fresh token has been obtained, so an earlier authentication signal should
                    // not cause another wake-up.
                    m_cloudIdentityRenewedEvent.Reset();
                }
            }
            catch (Exception exception) when (!cancellationToken.IsCancellationRequested)
            {
                Logger.TraceEvent(TraceEventType.Error, 0,
                                  $"{TracePrefix} failed to refresh the STS token: {exception.NonAggregateMessage()}.\r\nException details: {exception}");
            }
            return isTokenUpdated;
        }

        /// <summary>
        /// Retrieves a read information from the database and notify the read is not valid
        /// </summary>
        /// <param name="cancellationToken">A token that will be used to cancel all upload related task.</param>
        /// <returns>The read information , null if it is not valid</returns>
        private async Task<Vehicle> GetReadFromDataStoreAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Every outcome other than a valid, unsent, city-bound, fresh read discards the
                // item and returns null.
                Vehicle vehicle = await EntitiesDataProvider.GetReadAsync(m_currentRead.ReadId, true, cancellationToken).ConfigureAwait(false);
                if (vehicle == null)
                {
                    m_currentRead.IsInErrorMode = true;
                    Logger.TraceEvent(TraceEventType.Warning, 0,
                                      $"{TracePrefix} failed to loads read '{m_currentRead.ReadId}' from the database: record might have been deleted.");
                    DiscardCurrentRead(true);
                }
                else if (vehicle.IsUploadedToCloud)
                {
                    Logger.TraceInformation(
                        $"{TracePrefix} skips uploading read with id '{m_currentRead.ReadId}' because it is already uploaded.");
                    DiscardCurrentRead(true);
                    vehicle = null;
                }
                else
                {
                    if (vehicle.CurbSenseCityId is null)
                    {
                        m_currentRead.IsInErrorMode = true;
                        Logger.TraceInformation(
                            $"{TracePrefix} skips uploading read with id '{m_currentRead.ReadId}' because it's not associated to a city.");
                        DiscardCurrentRead(true);
                        vehicle = null;
                    }
                    else
                    {
                        // Cutoff is now minus the time to live; for example, with a one-hour time
                        // to live, a read stamped 90 minutes ago is discarded.
                        DateTime oldestAllowedTimestamp = DateTime.UtcNow - ReadsTimeToLive;

                        if (vehicle.TimeStamp.ToUniversalTime() < oldestAllowedTimestamp)
                        {
                            m_currentRead.IsInErrorMode = true;
                            Logger.TraceInformation(
                                $"{TracePrefix} skips uploading read with id '{m_currentRead.ReadId}' because it's older than time to live period ({ReadsTimeToLive}). Read timestamp '{vehicle.TimeStamp.ToUniversalTime().ToString("u", System.Globalization.CultureInfo.InvariantCulture)}' is older than '{oldestAllowedTimestamp.ToString("u", System.Globalization.CultureInfo.InvariantCulture)}'.");
                            DiscardCurrentRead(true);
                            vehicle = null;
                        }
                    }
                }

                return vehicle;
            }
            catch (Exception exception) when (!cancellationToken.IsCancellationRequested)
            {
                m_currentRead.IsInErrorMode = true;
                Logger.TraceEvent(TraceEventType.Error, 0,
                                  $"{TracePrefix} failed to load read id '{m_currentRead.ReadId}' from the database: {exception.NonAggregateMessage()}. " +
                                  $"No more upload attempt will be executed for that read.\r\nException details: {exception}");
                DiscardCurrentRead(true);
            }

            return null;
        }

        /// <summary>
        /// Gets the read information from the plate database.
        /// </summary>
        /// <param name="cancellationToken">The cancellation signal.</param>
        /// <returns>The information of the uploaded read. Null if there is no information available.</returns>
        private async Task<ReadUploadInfo> GetReadInfoAsync(CancellationToken cancellationToken)
        {
            // An empty id cannot match a stored read, so it is discarded without a database
            // lookup.
            if (m_currentRead.ReadId == Guid.Empty)
            {
                Logger.TraceEvent(TraceEventType.Warning, 0,
                                  TracePrefix + ": detected logic error. Read with ID zero is unexpected.");
                DiscardCurrentRead(true);
                return null;
            }

            Vehicle read = await GetReadFromDataStoreAsync(cancellationToken).ConfigureAwait(false);
            if (read == null)
            {
                return null;
            }

            ReadModel readModel = CreateReadModel(read);
            if (readModel == null)
            {
                return null;
            }

            return new ReadUploadInfo { Read = read, ReadModel = readModel };
        }

        /// <summary>
        /// Marks the read as uploaded.
        /// </summary>
        /// <param name="readId">The read id.</param>
        /// <param name="isUploaded">if set to <c>true</c> the read was successfully uploaded.</param>
        /// <param name="cancellationToken">The cancellation signal.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        private async Task MarkReadAsUploadedAsync(Guid readId, bool isUploaded, CancellationToken cancellationToken)
        {
            try
            {
                // A failed database update is only logged; the item has already been discarded by
                // then, so it is not retried.
                await
                    EntitiesDataProvider.MarkReadAsUploadedAsync(readId, isUploaded, cancellationToken)
                                        .ConfigureAwait(false);
            }
            catch (Exception exception) when (!cancellationToken.IsCancellationRequested)
            {
                Logger.TraceEvent(TraceEventType.Warning, 0,
                                  $"{TracePrefix}: database error while updating the upload state of the read '{readId}': {exception.NonAggregateMessage()}");
                Logger.TraceEvent(TraceEventType.Verbose, 0, "{0} exception details: {1}", TracePrefix, exception);
            }
        }

        /// <summary>
        /// Notify the consumers of the class that a read was uploaded/discarded.
        /// </summary>
        private void NotifyProgress()
        {
            ProgressChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stops the specified wait.
        /// </summary>
        private void Stop(bool waitTerminationCompletion)
        {
            Logger.TraceEvent(TraceEventType.Verbose, 0, "{0} is stopping. Wait termination completion: {1}",
                              TracePrefix, waitTerminationCompletion);

            // Cancellation is requested before unsubscribing and waiting so the loop can stop
            // while still seeing a valid token.
            m_cancellationTokenSource?.Cancel();
            m_context.CurbSenseService.State.UserAuthenticationStatusChanged -= OnStateUserAuthenticationStatusChanged;

            if (waitTerminationCompletion && m_task != null)
            {
                // Wait termination of the upload.
                Logger.TraceEvent(TraceEventType.Verbose, 0, "{0} is waiting completion of background worker.",
                                  TracePrefix);
                // Cancellation or loop errors surface from Wait; they are swallowed here and only
                // a fault that is not a cancellation is logged below.
                try
                {
                    m_task.Wait();
                }
#pragma warning disable CC0004 // Catch block cannot be empty
                catch
                {
                    // Ignored
                }
#pragma warning restore CC0004 // Catch block cannot be empty
                if (!m_task.IsCanceled && m_task.IsFaulted)
                {
                    Logger.TraceEvent(TraceEventType.Warning, 0, "{0} background worker completed in error: {1}",
                                      TracePrefix, m_task.Exception?.InnerExceptions);
                    Logger.TraceEvent(TraceEventType.Verbose, 0, "{0} exception details: {1}", TracePrefix,
                                      m_task.Exception?.InnerExceptions);
                }
                Logger.TraceEvent(TraceEventType.Verbose, 0, "{0} completed waiting", TracePrefix);
            }
            // Release managed resources
            m_task = null;
            m_cancellationTokenSource?.Dispose();
            m_cancellationTokenSource = null;
        }

        /// <summary>
        /// Trace an execution detail.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="args">The arguments.</param>
        private void TraceDetail(string message, params object[] args)
        {
            // Detailed logging raises these messages to Information so they show without Verbose
            // tracing.
            var traceType = m_context.IsDetailedLoggingActivated ? TraceEventType.Information : TraceEventType.Verbose;
            Logger.TraceEvent(traceType, 0, message, args);
        }

        /// <summary>
        /// Waits for a read ready to be processed
        /// </summary>
        /// <param name="cancellationToken">A token that will be used to cancel all upload related task.</param>
        /// <returns>A task that return the read or null if the cancellation token was signaled</returns>
        private Task<ReadUploadItem> WaitReadAsync(CancellationToken cancellationToken)
        {
            return Repository.Take(cancellationToken);        
        }
    }
}

using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.CurbSense.Client.Generated;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;
using Lantedor.QualaZo.CurbSense.ValueObjects;
using Microsoft.Rest;

namespace Lantedor.QualaZo.CurbSense.Workflows
{
    /// <summary>
    /// The upload loop of the worker: it takes reads from the repository one at a time and posts
    /// them to the Curb Sense service until it is cancelled.
    /// </summary>
    public partial class ReadUploadWorker
    {
        /// <summary>
        /// Takes reads from the repository and uploads them until the token is cancelled.
        /// </summary>
        /// <param name="cancellationToken">A token that will be used to cancel all upload related task.</param>
        /// <returns>A task that represents the loop.</returns>
        private async Task UploadLoopAsync(CancellationToken cancellationToken)
        {
            TraceDetail("{0} upload loop is running.", TracePrefix);
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    m_currentRead = await WaitReadAsync(cancellationToken).ConfigureAwait(false);
                    NotifyProgress();

                    // A read that cannot be loaded or is not to be sent has already been discarded.
                    ReadUploadInfo readInfo = await GetReadInfoAsync(cancellationToken).ConfigureAwait(false);
                    if (readInfo != null)
                    {
                        await UploadCurrentReadAsync(readInfo, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Stopping: the workflow seeds the not uploaded reads again on its next start.
            }
            finally
            {
                DiscardCurrentRead(false);
                TraceDetail("{0} upload loop ended.", TracePrefix);
            }
        }

        /// <summary>
        /// Posts the current read, retrying after <see cref="RetryInterval"/>; after
        /// <see cref="ErrorCountBeforeRequeue"/> failures the read goes back at the end of the queue.
        /// </summary>
        private async Task UploadCurrentReadAsync(ReadUploadInfo readInfo, CancellationToken cancellationToken)
        {
            var errorCount = 0;
            while (m_currentRead != null)
            {
                IdentityInfo identity = m_context.CurbSenseService.State.Identity;
                try
                {
                    TraceDetail($"{TracePrefix} starts the upload #{m_currentRead.CreationId} for read id '{m_currentRead.ReadId}'.");
                    using (HttpOperationResponse<ErrorModel> response = await Gateway.PostReadAsync(
                               m_context.CurbSenseService.State.TenantId,
                               readInfo.Read.CurbSenseCityId.Value,
                               m_context.PatrollerId.ToString(),
                               readInfo.ReadModel,
                               cancellationToken).ConfigureAwait(false))
                    {
                        await AnalyzeResponseAsync(response, cancellationToken).ConfigureAwait(false);
                    }
                    return;
                }
                catch (Exception exception) when (!cancellationToken.IsCancellationRequested)
                {
                    AnalyzeUploadException(exception);
                    m_currentRead.IsInErrorMode = true;
                    NotifyProgress();

                    if (++errorCount >= ErrorCountBeforeRequeue)
                    {
                        Logger.TraceEvent(TraceEventType.Warning, 0,
                                          $"{TracePrefix}: read '{m_currentRead.ReadId}' failed {errorCount} times, it goes back to the queue.");
                        Repository.RequeueItem(m_currentRead);
                        m_currentRead = null;
                        NotifyProgress();
                        await Task.Delay(RetryInterval, cancellationToken).ConfigureAwait(false);
                        return;
                    }

                    if (IsErrorRequireTokenRefresh(exception) &&
                        !await ForceTokenRefreshAsync(identity, cancellationToken).ConfigureAwait(false))
                    {
                        // Wait for the user to be authenticated again, or for the retry interval.
                        await Task.Run(() => m_cloudIdentityRenewedEvent.Wait(RetryInterval, cancellationToken), cancellationToken).ConfigureAwait(false);
                    }
                    else
                    {
                        await Task.Delay(RetryInterval, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }
    }
}

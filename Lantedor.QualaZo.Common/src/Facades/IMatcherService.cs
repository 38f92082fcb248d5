#region using directives

using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Matching;
using Lantedor.Workspace.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface to implement a matching service
    /// DownloadInfoChanged: DownloadInfo changed, comparison must be restarted.
    /// </summary>
    public interface IMatcherService : IService
    {
        /// <summary>
        /// Event triggered and when one or more download info status changed.
        /// </summary>
        event EventHandler<DownloadInfoStatusChangedEventArgs> DownloadInfoChanged;

        /// <summary>
        /// Gets the overall status of registered download info.  Will be Critical if one or more status is <see cref="DownloadInfoStatus.Critical"/>, 
        /// otherwise Warning if one or more status is <see cref="DownloadInfoStatus.Warning"/>, otherwise set to <see cref="DownloadInfoStatus.Ok"/>.
        /// Critical will trigger a red plate validation event whereas warning raise a grey validation event.
        /// </summary>
        DownloadInfoStatus OverallDownloadStatus { get; }
        
        /// <summary>
        /// Indicate that the matching list have changed and any session containing matcher must be restarted.
        /// </summary>
        event EventHandler PastReadMatchingInvalidated;

        /// <summary>
        /// Gets a list of registered DownloadInfo
        /// </summary>
        /// <param name="includeCovert"></param>
        /// <returns></returns>
        List<DownloadInfo> GetDownloadInfo(bool includeCovert);

        /// <summary>
        /// Performs a new revalidation of past reads.+
        /// </summary>
        /// <param name="mode">Indicates whether to perform a full revalidation or an incremental validation.</param>
        /// <param name="matchingProgress">Reports the matching progress.</param>
        /// <param name="ct">Token used to request the cancellation of the revalidation</param>
        Task RematchAsync(PastReadMatchingMode mode, IProgress<MatchingProgressEventArgs> matchingProgress, CancellationToken ct);
    }
}

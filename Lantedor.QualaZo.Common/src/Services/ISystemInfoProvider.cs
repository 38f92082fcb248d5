using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Services
{
    /// <summary>
    /// Service providing system information.
    /// </summary>
    public interface ISystemInfoProvider
    {
        /// <summary>
        /// Gets the current download info.
        /// </summary>
        /// <returns>Recent downloads and their download type.</returns>
        List<Entities.DownloadInfo> DownloadInfo(bool includeCovert);
    }
}

using Lantedor.QualaZo.CurbSense.Events;
using Lantedor.QualaZo.CurbSense.ValueObjects;
using System;

namespace Lantedor.QualaZo.CurbSense.Interfaces
{
    /// <summary>
    /// Provides operation to monitor data upload progression.
    /// </summary>
    public interface IUploadProgressIndicator
    {
        /// <summary>
        /// Occurs when progress changed.
        /// </summary>
        event EventHandler<UploadStatusEventArgs> ProgressChanged;

        /// <summary>
        /// Gets progress tracking object.
        /// </summary>
        UploadProgress Progress { get; }
    }
}

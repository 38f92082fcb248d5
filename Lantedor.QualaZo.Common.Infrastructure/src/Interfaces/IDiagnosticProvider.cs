using System;
using System.Collections.Generic;

using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;

namespace Lantedor.QualaZo.Common.Infrastructure.Interfaces
{
    /// <summary>
    /// Interface for a diagnostic provider.
    /// </summary>
    public interface IDiagnosticProvider
    {
        /// <summary>
        /// All diagnostics states possible.
        /// </summary>
        List<Diagnostic> Diagnostics { get; }

        /// <summary>
        /// Occurs when a diagnostic state changes.
        /// </summary>
        event EventHandler<EventArgs<Diagnostic>> DiagnosticStateChanged;
    }
}

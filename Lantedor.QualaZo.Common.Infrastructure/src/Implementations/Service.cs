/*
 * Provides a base for disposable services whose cleanup runs once through Dispose(bool), reached
 * either from Dispose() or from the finalizer. The Disposed flag is shared with subclasses but can
 * only be set here. Subclasses extend cleanup by overriding Dispose(bool) and can override the
 * empty Initializing and Initialized hooks.
 */
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lantedor.QualaZo.Common.Infrastructure.Implementations
{
    /// <summary>
    /// Service implementation
    /// </summary>
    public class Service : IService
    {
        /// <summary>
        /// Gets a value indicating whether [object disposed].
        /// </summary>
        protected bool Disposed { get; private set; }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Service"/> class.
        /// </summary>
        protected Service()
        {
        }

        #endregion

        #region IDisposable

        // Dispose() calls Dispose(true)
        /// <summary>
        /// Disposes this instance. Calls <see cref="Dispose(bool)"/> with true.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "Class uses Dipose pattern.")]
        public void Dispose()
        {
            // Once Dispose() has run, the finalizer is no longer called for this instance, so
            // Dispose(false) does not follow a Dispose(true).
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call returns here with no effect, so Disposed changes at most once, from
            // false to true.
            if (Disposed)
            {
                return;
            }

            Disposed = true;
        }

        /// <summary>
        /// Runs at collection only if Dispose() was never called; it passes false so that overrides
        /// release only unmanaged resources.
        /// </summary>
        ~Service()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        #endregion

        #region Events
        /// <summary>
        /// Called when this service is initializing.
        /// </summary>
        public virtual void Initializing()
        { }

        /// <summary>
        /// Perform some initialization when this service has been initialized.
        /// </summary>
        public virtual void Initialized()
        {}

        #endregion
    }
}

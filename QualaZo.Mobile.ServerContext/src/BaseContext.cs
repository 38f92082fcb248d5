namespace QualaZo.Mobile.ServerContext
{
    using Lantedor.QualaZo.Common;
    using Lantedor.QualaZo.Common.Communication;
    using DownloadInfoStatusChangedEventArgs = Lantedor.QualaZo.Common.Facades.DownloadInfoStatusChangedEventArgs;
    using Lantedor.QualaZo.Common.Entities;
    using Lantedor.QualaZo.Common.Services;
    using Lantedor.QualaZo.Common.Windows;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Base class for all contexts
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "ModuleServer construction is destruction of all communications, there is no reason to")]
    public abstract class BaseContext : IDisposable, IContext
    {
        #region IContext Members

        /// <summary>
        /// Indicate whether or not the application is minimized
        /// </summary>
        public bool ApplicationMinimized
        {
            // No backing field here; the value lives entirely in ApplicationState.
            get
            {
                // The flag is read from the shared ApplicationState rather than a field, so every
                // context reports the same value and a newly activated context sees the state left
                // by the previous one.
                return ApplicationState.IsMinimized;
            }
            set
            {
                // Writing through any context changes the shared state for all contexts, not just
                // this one.
                ApplicationState.IsMinimized = value;
            }
        }

        /// <summary>
        /// Indicate whether the hit accepted reason should be displayed or not
        /// </summary>
        public virtual bool DisplayHitAcceptReasons
        {
            // Defaults to false, so accept reasons stay hidden unless a context opts in.
            get { return false; }
        }

        /// <summary>
        /// Indicate if the recognized plate is valid based on certain condition within the context
        /// </summary>
        public virtual bool IsHitValid
        {
            // Defaults to true so a context with no validation rules never rejects a hit; override
            // to filter hits on context-specific conditions.
            get { return true; }
        }

        /// <summary>
        /// Indicate whether or not the application should be minimized upon initializing
        /// </summary>
        public virtual bool MinimizeApplication
        {
            // Defaults to false so the application starts normally; this differs from
            // ApplicationMinimized, which reflects the current state.
            get { return false; }
        }

        /// <summary>
        /// Is the context availble or not
        /// </summary>
        public virtual bool IsActive
        {
            // Defaults to true, so every derived context counts as available unless it overrides
            // this.
            get { return true; }
        }

        /// <summary>
        /// Process Engine stopping
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "ModuleServer is destroyed on cleanup, no need to dispose of anything")]
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Function is executed when hit is accepted or rejected
        /// </summary>
        /// <param name="hit"></param>
        /// <param name="isAccepted"></param>
        public virtual void OnHitAccept(Hit hit, bool isAccepted)
        {

        }

        /// <summary>
        /// Function is executed when hit is enforced
        /// </summary>
        /// <param name="pHit"></param>
        /// <param name="pIsEnforced"></param>
        public virtual void OnHitEnforced(Hit pHit, bool pIsEnforced)
        {
        }

        /// <summary>
        /// Function is executed when hit is displayed (and we know if it is enforceable)
        /// </summary>
        /// <param name="pHit"></param>
        public virtual void OnHitStatusDisplayed(Hit pHit)
        {

        }

        /// <summary>
        /// Handle when download info status has changed
        /// </summary>
        /// <param name="e"></param>
        public virtual void HandleDownloadInfoStatusChanged(DownloadInfoStatusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handle when lpr image is clicked
        /// </summary>
        /// <param name="e"></param>
        public virtual void HandleLprImageClicked(LprImageClickedEventArgs e)
        {
        }

        /// <summary>
        /// Handle when permits database has changed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public virtual void HandlePermitChanged(object source, PermitChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handle when permits file is parsed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="isChanged"></param>
        public virtual void HandlePermitFileParsed(IZoneProvider source, bool isChanged)
        {
        }

        /// <summary>
        /// Handle when polygon database has changed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public virtual void HandlePolygonChanged(object source, PolygonChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handle when unit state has changed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public virtual void HandleUnitStateChanged(IUnitStateProvider source, UnitStateChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handle when zone database has changed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public virtual void HandleZoneChanged(object source, ZoneChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handle when zone file is parsed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public virtual void HandleZoneFileParsed(object source, EventArgs e)
        {
        }

        /// <summary>
        /// Function is executed when the context is activated
        /// </summary>
        public virtual void InitContext()
        {
        }

        /// <summary>
        /// Executed when a vehicle is recognized
        /// </summary>
        /// <param name="pVehicle">The vehicle</param>
        /// <returns>The vehicle</returns>
        public virtual Vehicle OnVehicle(Vehicle pVehicle)
        {
            // Returns the same instance unchanged, so an override can replace or alter the vehicle
            // and the caller uses whatever comes back.
            return pVehicle;
        }

        #endregion
    }
}

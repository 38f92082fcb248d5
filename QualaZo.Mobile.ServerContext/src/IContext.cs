namespace QualaZo.Mobile.ServerContext
{
    using Lantedor.QualaZo.Common;
    using Lantedor.QualaZo.Common.Communication;
    using DownloadInfoStatusChangedEventArgs = Lantedor.QualaZo.Common.Facades.DownloadInfoStatusChangedEventArgs;
    using Lantedor.QualaZo.Common.Entities;
    using Lantedor.QualaZo.Common.Services;
    using System;

    /// <summary>
    /// Interface for all contexts
    /// </summary>
    public interface IContext
    {
        #region Properties
        /// <summary>
        /// Indicate whether or not the application is minimized
        /// </summary>
        bool ApplicationMinimized { get; set; }

        /// <summary>
        /// Indicate whether the hit accepted reason should be displayed or not
        /// </summary>
        bool DisplayHitAcceptReasons { get; }

        /// <summary>
        /// Indicate if the recognized plate is valid based on certain condition within the context
        /// </summary>
        /// <returns></returns>
        bool IsHitValid { get; }

        /// <summary>
        /// Indicate whether or not the application should be minimized upon initializing
        /// </summary>
        bool MinimizeApplication { get; }

        /// <summary>
        /// Is the context availble or not
        /// </summary>
        /// <returns></returns>
        bool IsActive { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Process Engine stopping
        /// </summary>
        void Dispose();

        /// <summary>
        /// Function is executed when hit is accepted or rejected
        /// </summary>
        /// <param name="hit"></param>
        /// <param name="isAccepted"></param>
        void OnHitAccept(Hit hit, bool isAccepted);

        /// <summary>
        /// Function is executed when hit is enforced
        /// </summary>
        /// <param name="pHit"></param>
        /// <param name="pIsEnforced"></param>
        void OnHitEnforced(Hit pHit, bool pIsEnforced);

        /// <summary>
        /// Function is executed when hit is displayed (and we know if it is enforceable)
        /// </summary>
        /// <param name="pHit"></param>
        void OnHitStatusDisplayed(Hit pHit);

        /// <summary>
        /// Handle when download info status has changed
        /// </summary>
        /// <param name="e"></param>
        void HandleDownloadInfoStatusChanged(DownloadInfoStatusChangedEventArgs e);

        /// <summary>
        /// Handle when lpr image is clicked
        /// </summary>
        /// <param name="e"></param>
        void HandleLprImageClicked(LprImageClickedEventArgs e);

        /// <summary>
        /// Handle when permits database has changed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        void HandlePermitChanged(object source, PermitChangedEventArgs e);

        /// <summary>
        /// Handle when permits file is parsed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="isChanged"></param>
        void HandlePermitFileParsed(IZoneProvider source, bool isChanged);

        /// <summary>
        /// Handle when polygon database has changed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        void HandlePolygonChanged(object source, PolygonChangedEventArgs e);

        /// <summary>
        /// Handle when unit state has changed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        void HandleUnitStateChanged(IUnitStateProvider source, UnitStateChangedEventArgs e);

        /// <summary>
        /// Handle when zone database has changed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        void HandleZoneChanged(object source, ZoneChangedEventArgs e);

        /// <summary>
        /// Handle when zone file is parsed
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        void HandleZoneFileParsed(object source, EventArgs e);

        /// <summary>
        /// Function is executed when the context is activated
        /// </summary>
        void InitContext();

        /// <summary>
        /// Executed when a vehicle is recognized
        /// </summary>
        /// <param name="pVehicle">The vehicle</param>
        /// <returns>The vehicle</returns>
        Vehicle OnVehicle(Vehicle pVehicle);

        #endregion
    }
}

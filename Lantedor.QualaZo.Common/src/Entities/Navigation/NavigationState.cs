#region Using Directives

using System;

#endregion Using Directives

namespace Lantedor.QualaZo.Common.Entities.Navigation
{
    /// <summary>
    /// Enumerates all possible navigation states.
    /// </summary>
    [Flags]
    public enum NavigationState
    {
        /// <summary>
        /// Nothing
        /// </summary>
        Nothing = 0,

        /// <summary>
        /// Calibration in progress
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Info, ResourceId = "STE_NAVIGATIONSTATE_CALIBRATIONINPROGRESS")]
        CalibrationInProgress = 1,

        /// <summary>
        /// Initializing
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Info, ResourceId = "STE_NAVIGATIONSTATE_INITIALIZING")]
        Initializing = 1 << 1,

        /// <summary>
        /// Invalid Gps coordinates
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Warning, ResourceId = "STE_NAVIGATIONSTATE_INVALIDGPSCOORDS")]
        InvalidGpsCoords = 1 << 2,

        /// <summary>
        /// Signal too low for triangulation
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Warning, ResourceId = "STE_NAVIGATIONSTATE_GPSSIGNALLOWORMISSING")]
        GpsSignalLowOrMissing = 1 << 3,

        /// <summary>
        /// Dead Reckoning speed exceeded
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Warning, ResourceId = "STE_NAVIGATIONSTATE_DRSPEEDEXCEEDED")]
        DrSpeedExceeded = 1 << 4,

        /// <summary>
        /// Obsolete. Rfid tags were never commercialized
        /// </summary>
        [Obsolete("Rfid tags is obsolete and was never commercialized")]
        ErrorReadingTags = 1 << 5,

        /// <summary>
        /// Device too hot
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Warning, ResourceId = "STE_NAVIGATIONSTATE_TEMPERATURETHRESHOLDEXCEEDED")]
        TemperatureThresholdExceeded = 1 << 6,

        /// <summary>
        /// Dead Reckoning Not Setup
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Error, ResourceId = "STE_NAVIGATIONSTATE_DRNOTSETUP")]
        DrNotSetup = 1 << 7,

        /// <summary>
        /// Obsolete. Rfid tags were never commercialized
        /// </summary>
        [Obsolete("Rfid tags is obsolete and was never commercialized")]
        DefectiveRfidTag = 1 << 8,

        /// <summary>
        /// Dead Reckoning module is not available
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Error, ResourceId = "STE_NAVIGATIONSTATE_DRUNAVAILABLE")]
        DrUnavailable = 1 << 9,

        /// <summary>
        /// Recovering from a critical temperature
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Error, ResourceId = "STE_NAVIGATIONSTATE_RECOVEREDFROMCRITICALTEMPERATURE")]
        RecoveredFromCriticalTemperature = 1 << 10,

        /// <summary>
        /// Can't communicate with GPS device
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Error, ResourceId = "STE_NAVIGATIONSTATE_CANNOTCOMMUNICATEWITHGPS")]
        CannotCommunicateWithGps = 1 << 11,

        /// <summary>
        /// Device Temperature exceeded critical threshold
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Error, ResourceId = "STE_NAVIGATIONSTATE_TEMPERATURECRITICALEXCEEDED")]
        TemperatureCriticalExceeded = 1 << 12,
        /// <summary>
        /// Power rail failure due to low battery voltage
        /// </summary>
        [Enumeration(TraceLevel = System.Diagnostics.TraceLevel.Error, ResourceId = "STE_NAVIGATIONSTATE_POWERRAILFAILURE")]
        PowerRailFailure = 1 << 13
    }
}

using System;
using System.Collections.Generic;

using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Interface for all classes implementing the Zone Changed Listeners.
    /// </summary>
    public interface IZoneProvider : IProvider<IZoneListener>
    {
        /// <summary>
        /// Raised when the zone file is parsed.
        /// </summary>
        event EventHandler ZoneFileParsed;

        /// <summary>
        /// Raised when the current zone changed.
        /// </summary>
        event EventHandler<ZoneChangedEventArgs> ZoneChanged;

        /// <summary>
        /// Raised when the permit file is finished parsing and is different from what was previously downloaded.
        /// </summary>
        event PermitFileParsedDelegate PermitFileParsed;

        /// <summary>
        /// Occurs when polygon changed.
        /// </summary>
        event EventHandler<PolygonChangedEventArgs> PolygonChanged;

        /// <summary>
        /// Occurs when permit changed.
        /// </summary>
        event EventHandler<PermitChangedEventArgs> PermitChanged;

        /// <summary>
        /// Indicates whether zone mode is enabled.
        /// </summary>
        bool ZoneEnabled { get; }

        /// <summary>
        /// Gets the zone mode.
        /// </summary>
        /// <value>The zone mode.</value>
        ZoneModeType ZoneMode { get; }

        /// <summary>
        /// Indicates if samePosition paralellZone is used.
        /// </summary>
        bool IsSamePositionParallelZone { get; set; }

        /// <summary>
        /// Checks if when a auto update has been detected to change the name of the sameposition.
        /// </summary>
        /// <param name="pName">The p name.</param>
        void UpdateSamePositionVariable(string pName);

        /// <summary>
        /// All known Mlpis
        /// </summary>
        List<Mlpi> MLPIs { get; }

        /// <summary>
        /// The currently selected MLPILocation between Sender and Receiver
        /// </summary>
        MlpiLocation SelectedMLPILocation { get; set; }

        /// <summary>
        /// Gets the permit state.
        /// </summary>
        IPermitState PermitState { get; }

        /// <summary>
        /// Gets the overtime state.
        /// </summary>
        IOvertimeState OvertimeState { get; }

        /// <summary>
        /// Gets the zone state.
        /// </summary>
        IZoneState ZoneState { get; }

        /// <summary>
        /// Chooses the long term overtime to used if several are too close to each other to be distinguished.
        /// </summary>
        /// <returns>The prefered long term overtime, null if there are none</returns>
        /// <remarks>This distinction makes sense because an overtime that crosses the real long term overtime cannot disableFlag it. This is done because we cannot relax constraints.</remarks>
        Zone GetPreferredLongTermOvertimeZone();

        /// <summary>
        /// Gets all the zone definitions available (Overtimes in Data Sharing mode and overtimes + permits in local mode).
        /// </summary>
        ICollection<Zone> Zones { get; }
    }
}

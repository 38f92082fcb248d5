using System;
using System.Collections;
using System.Collections.Generic;
using Lantedor.Workspace;
using Lantedor.Workspace.Monitors;
using Lantedor.Workspace.Monitors.Notifications;
using Lantedor.Workspace.Options;
using Lantedor.Workspace.Pages;
using System.Windows;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface that exposes the properties of a patroller context
    /// </summary>
    public interface IPatrollerContext : ISupportAddress
    {
        /// <summary>
        /// Gets or sets the enumerator containing the displayed hits.
        /// </summary>
        IEnumerable DisplayedHits { get; set; }

        /// <summary>
        /// Gets or sets the enumerator containing the displayed reads.
        /// </summary>
        IList<Guid> DisplayedReads { get; set; }

        /// <summary>
        /// Gets a reference to the actual read displayed
        /// </summary>
        Read DisplayedRead { get; }

        /// <summary>
        /// Gets the monitor instance.
        /// </summary>
        IMonitor Monitor { get; }

        /// <summary>
        /// Gets the notification tray.
        /// </summary>
        INotificationTrayCollection NotificationsTray { get; }

        /// <summary>
        /// Gets the options collection.
        /// </summary>
        IOptionsCollection Options { get; }

        /// <summary>
        /// Gets the pages collection.
        /// </summary>
        IPageCollection Pages { get; }

        /// <summary>
        /// Gets the selected hit.
        /// </summary>
        LightHit SelectedHit { get; }

        /// <summary>
        /// Gets or sets the selected hit id.
        /// </summary>
        Guid SelectedHitId { get; set; }

        /// <summary>
        /// Gets are reference to the current selected read.
        /// </summary>
        Read SelectedRead { get; }

        /// <summary>
        /// Gets or sets the selected read id.
        /// </summary>
        Guid SelectedReadId { get; set; }

        /// <summary>
        /// Gets or sets if live data are displayed.
        /// </summary>
        bool IsLive { get; set; }

        /// <summary>
        /// Gets or sets if filtered data are displayed.
        /// </summary>
        bool IsFiltered { get; set; }

        /// <summary>
        /// Gets the patroller (common) instance.
        /// </summary>
        IPatroller Patroller { get; }

        /// <summary>
        /// Gets the patroller win32 window.
        /// </summary>
        Window Window { get; }

        /// <summary>
        /// Gets the patroller workspace.
        /// </summary>
        IPatrollerWorkspace Workspace { get; }

        /// <summary>
        /// Gets whether the client is connected to the Server.
        /// </summary>
        bool IsConnectedToServer { get; }

        /// <summary>
        /// Gets or set the condition to display if patroller is selecting tires in overtime mode.
        /// </summary>
        bool IsSelectingTires { get; set; }

        /// <summary>
        /// Gets the number of active hits.
        /// </summary>
        int ActiveHitsCount { get; }

        /// <summary>
        /// Gets or set the condition to display pending hits.
        /// </summary>
        bool ShowPendingHits { get; set; }

        /// <summary>
        /// Gets the show due reads status.
        /// </summary>
        bool ShowDueReads { get; }

        #region Methods
        /// <summary>
        /// Gets the hit color
        /// </summary>
        /// <param name="hit"></param>
        /// <returns></returns>
        System.Windows.Media.SolidColorBrush GetHitColor(Hit hit);

        /// <summary>
        /// Gets the hit priority
        /// </summary>
        /// <param name="hit"></param>
        /// <returns></returns>
        int GetHitPriority(Hit hit);

        /// <summary>
        /// Loads a collection of hits in the monitoring grid.
        /// </summary>
        void SetDisplayedHits(IList<Guid> hits);

        /// <summary>
        /// Loads a collection of hits generated from a collection of reads in the monitoring grid.
        /// </summary>
        void SetDisplayedHitsFromReads(IList<Guid> reads);
        #endregion
    }
}

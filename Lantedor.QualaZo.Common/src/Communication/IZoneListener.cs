using System;

using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Listener interface for classes handling the zone provider raised events.
    /// </summary>
    public interface IZoneListener : IListener
    {
        /// <summary>
        /// Occurs when the permit file has been parsed.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="isChanged">Whether the permit file has changed.</param>
        void HandlePermitFileParsed(IZoneProvider source, bool isChanged);

        /// <summary>
        /// Occurs when the zone file has been parsed, meaning again that all zones are present.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">EventArugs empty.</param>
        void HandleZoneFileParsed(object source, EventArgs e);

        /// <summary>
        /// Occurs when the current has changes.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The <see cref="ZoneChangedEventArgs"/> instance containing the event data.</param>
        void HandleZoneChanged(object source, ZoneChangedEventArgs e);

        /// <summary>
        /// Occurs when polygon changed.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The <see cref="PolygonChangedEventArgs"/> instance containing the event data.</param>
        void HandlePolygonChanged(object source, PolygonChangedEventArgs e);

        /// <summary>
        /// Occurs when permit changed.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The <see cref="PermitChangedEventArgs"/> instance containing the event data.</param>
        void HandlePermitChanged(object source, PermitChangedEventArgs e);
    }
}

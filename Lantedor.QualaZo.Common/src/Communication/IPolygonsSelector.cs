using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Handles the notion of current polygon selection.
    /// </summary>
    public interface IPolygonsSelector
    {
        /// <summary>
        /// Gets the current polygon.
        /// </summary>
        NamedPolygon2D CurrentPolygon { get; }

        /// <summary>
        /// Gets the polygon(s) in which the vehicle is currently in.
        /// </summary>
        List<NamedPolygon2D> InPolygons { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [use polygon with smallest area when crossing from outside to inside].
        /// </summary>
        bool IsAutoselectActive { get; set; }

        /// <summary>
        /// Gets all polygons sorted from smallest to largest area.
        /// </summary>
        /// <returns>A sorted list of polygons.</returns>
        List<NamedPolygon2D> GetSortedPolygons();

        /// <summary>
        /// Attempts to resolve a conflict.
        /// </summary>
        /// <param name="chosenPolygon">The polygon to choose.</param>
        void ResolveConflict(NamedPolygon2D chosenPolygon);

        /// <summary>
        /// Forces the current polygon.
        /// </summary>
        /// <param name="chosenPolygon">The chosen polygon.</param>
        void ForceCurrentPolygon(NamedPolygon2D chosenPolygon);

        /// <summary>
        /// Occurs when the polygons in which the vehicle is have changed.
        /// </summary>
        event InPolygonsChangedEventHandler InPolygonsChanged;

        /// <summary>
        /// Occurs when the auto select status has changed.
        /// </summary>
        event Action<bool> IsAutoselectActiveChanged;
    }
}

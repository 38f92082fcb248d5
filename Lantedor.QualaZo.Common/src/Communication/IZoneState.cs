using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
  /// <summary>
  /// Represents state of a patroller's zone
  /// </summary>
  public interface IZoneState : IReadTypeUpdate
  {
    /// <summary>
    /// Gets last polygon selected. Note this might be <c>null</c>. If the patroller is in manual
    /// mode or is finding multiple polygons at once, the current polygon can be null.
    /// </summary>
    /// <seealso cref="InPolygons"/>
    NamedPolygon2D CurrentPolygon { get; }

    /// <summary>
    /// Gets a list of the polygons in which the patroller is located in.
    /// The list is ordered from the highest point of interest to the lowest.
    /// Like <see cref="CurrentPolygon"/>, this list can contain a <c>null</c> element.
    /// </summary>
    List<NamedPolygon2D> InPolygons { get; }

    /// <summary>
    /// Gets or sets a value indicating whether the autoselector is active.
    /// </summary>
    bool IsAutoselectActive { get; set; }

    /// <summary>
    /// Gets a value indicating whether this module is active.
    /// </summary>
    bool IsModuleActive { get; }

    /// <summary>
    /// Event raised when the <see cref="InPolygons"/> list changes
    /// </summary>
    event System.Action<IZoneState, IEnumerable<NamedPolygon2D>> InPolygonsChanged;

    /// <summary>
    /// Event raised when the current polygon changes
    /// </summary>
    event System.EventHandler<PolygonChangedEventArgs> PolygonChanged;

    /// <summary>
    /// Gets a list of all polygons recieved for the current patroller.
    /// </summary>
    /// <returns>A list of polygons</returns>
    IEnumerable<NamedPolygon2D> GetPolygons();

    /// <summary>
    /// Returns the polygons received for this patroller in a defined order, unlike GetPolygons,
    /// which promises no order.
    /// </summary>
    IEnumerable<NamedPolygon2D> GetSortedPolygons();

    /// <summary>
    /// Forces the current polygon to a specific polygon.
    /// </summary>
    /// <param name="value">The polygon to be set the the current polygon</param>
    void ForceCurrentPolygon(NamedPolygon2D value);

    /// <summary>
    /// Resolves the conflict of choice between two or more polygons.
    /// </summary>
    /// <param name="polygon">The selected polygon.</param>
    void ResolveConflict(NamedPolygon2D polygon);

    /// <summary>
    /// Event for External status of IsAutoselectActive 
    /// </summary>
    event System.Action<bool> AutoSelectChanged;
  }
}

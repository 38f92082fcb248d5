/*
 * Describes a contextual click on the map. Alongside the target element kept by the base class, it
 * records the clicked coordinate, the visible map area and the active map type. All of these are
 * set in the constructor and read-only afterwards, and the class is sealed, so an instance never
 * changes after creation.
 */
using System;
using System.Device.Location;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;

namespace Lantedor.QualaZo.Patroller.Common.ContextualActions
{
    /// <summary>
    /// Context in which a contextual action on map region is made.
    /// </summary>
    public sealed class MapContextualActionContext : ContextualActionContext, IMapContextualActionContext
    {
        #region Properties Public

        public override Guid Id
        {
            // The same identifier is returned for every instance, whatever its target, location or
            // map type, so all map contexts count as one kind.
            get { return ContextualActionContextGuids.Map; }
        }

        /// <summary>
        /// A <see cref="Coordinate"/> of the contextual click to be used in selection of entities common upon the <see cref="Coordinate"/> of context.
        /// </summary>
        public Coordinate Location { get; private set; }

        /// <summary>
        /// Identifier of the active view mode of the map.
        /// </summary>
        public Guid MapType { get; private set; }

        /// <summary>
        /// The visible area of the map.
        /// </summary>
        public LatLngRectangle ViewArea { get; private set; }

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="target">User interface element target under mouse at the time of interaction.</param>
        /// <param name="location">Map location on which the contextual action will have effect.</param>
        /// <param name="viewArea">The area of the map which is presented in the view.</param>
        /// <param name="mapType">Map type of the map being viewed.</param>
        public MapContextualActionContext(System.Windows.UIElement target, Coordinate location, LatLngRectangle viewArea, Guid mapType)
            : base(target)
        {
            // Values are stored as passed with no checks, so a null area or location reaches
            // actions unchanged.
            Location = location;
            ViewArea = viewArea;
            MapType = mapType;
        }
    }
}

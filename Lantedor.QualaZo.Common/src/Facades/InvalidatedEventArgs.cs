using System;
using System.Collections.Generic;
using Lantedor.Mapping.Interface;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Possible changes within map objects.
    /// </summary>
    public sealed class InvalidatedEventArgs
    {
        /// <summary>
        /// This can be null, and IsImpacted treats null as "every map is impacted".
        /// </summary>
        private readonly Func<Guid, bool> m_impacted;

        /// <summary>
        /// List of newly added items to the map.
        /// </summary>
        public IList<IMapObject> AddedItems { get; private set; }

        /// <summary>
        /// List of removed objects from the map.
        /// </summary>
        public IList<IMapObject> RemovedItems { get; private set; }

        /// <summary>
        /// List of objects that need to be invalidated completely.
        /// </summary>
        public IList<IMapObject> InvalidatedItems { get; private set; }

        /// <summary>
        /// List of updates to a given map.
        /// </summary>
        public IList<Guid> Updates { get; private set; }

        /// <summary>
        /// The associated view area.  View area may be null, in which case any item will be treated as visible.
        /// </summary>
        public LatLngRectangle ViewArea { get; private set; }

        /// <summary>
        /// Initializes a new instance of the InvalidatedEventArgs class with the given parameters.
        /// </summary>
        /// <param name="updates">The update list.</param>
        public InvalidatedEventArgs(IList<Guid> updates)
        {
            // This constructor sets only Updates. AddedItems, RemovedItems, InvalidatedItems and
            // ViewArea stay null, so consumers must check for null.
            Updates = updates;
        }

        /// <summary>
        /// Initializes a new instance of the InvalidatedEventArgs class with the given parameters.
        /// </summary>
        /// <param name="addedItems">List of items that should be added to the map.</param>
        /// <param name="removedItems">List of items that should be removed from the map.</param>
        /// <param name="invalidatedItems">List of items that were invalidated and may have requested the refresh.</param>
        /// <param name="viewArea">The associated view area.  View area may be null, in which case any item will be treated as visible.</param>
        public InvalidatedEventArgs(IList<IMapObject> addedItems, IList<IMapObject> removedItems, IList<IMapObject> invalidatedItems, LatLngRectangle viewArea)
            : this(addedItems, removedItems, invalidatedItems, viewArea, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the InvalidatedEventArgs class with the given parameters.
        /// </summary>
        /// <param name="impacted">Determines if an item is filtered or not.</param>
        /// <param name="addedItems">List of items that should be added to the map.</param>
        /// <param name="removedItems">List of items that should be removed from the map.</param>
        /// <param name="invalidatedItems">List of items that were invalidated and may have requested the refresh.</param>
        /// <param name="viewArea">The associated view area.  View area may be null, in which case any item will be treated as visible.</param>
        public InvalidatedEventArgs(Func<Guid, bool> impacted, IList<IMapObject> addedItems, IList<IMapObject> removedItems, IList<IMapObject> invalidatedItems, LatLngRectangle viewArea)
            : this(addedItems, removedItems, invalidatedItems, viewArea, impacted)
        {
        }

        /// <summary>
        /// Initializes a new instance of the InvalidatedEventArgs class with the given parameters.
        /// </summary>
        /// <param name="addedItems">List of items that should be added to the map.</param>
        /// <param name="removedItems">List of items that should be removed from the map.</param>
        /// <param name="invalidatedItems">List of items that were invalidated and may have requested the refresh.</param>
        /// <param name="viewArea">The associated view area.  View area may be null, in which case any item will be treated as visible.</param>
        /// <param name="impacted">Determines if an item is filtered or not.</param>
        private InvalidatedEventArgs(IList<IMapObject> addedItems, IList<IMapObject> removedItems, IList<IMapObject> invalidatedItems, LatLngRectangle viewArea, Func<Guid, bool> impacted)
        {
            // The lists are stored by reference and not copied, so changes the sender makes later
            // will be visible to handlers.
            AddedItems = addedItems;
            RemovedItems = removedItems;
            InvalidatedItems = invalidatedItems;
            ViewArea = viewArea;
            m_impacted = impacted;
        }

        /// <summary>
        /// Determines if an item is filtered or not.
        /// </summary>
        /// <param name="mapId">The map ID.</param>
        public bool IsImpacted(Guid mapId)
        {
            // With no filter every map ID counts as impacted. Otherwise the delegate decides.
            return m_impacted == null || m_impacted(mapId);
        }
    }
}

#region using directives

using Lantedor.Geometry;
using Lantedor.Mapping.Interface;
using Lantedor.Workspace;
using System;
using System.Collections.Generic;
using System.Windows;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface that represents the different methods that gets exposed to layers options page or other menu putting
    /// the map in a central or preview location.
    /// </summary>
    public interface IMapHost : IWorkspaceExtension, IDisposable
    {
        /// <summary>
        /// Gets or sets the center of the map in term of coordinate.
        /// </summary>
        Coordinate Center { get; set; }

        /// <summary>
        /// Gets a boolean flag indicating if the map is ready or not.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Boolean flag indicating if the map needs to update its center with the vehicle location
        /// </summary>
        bool IsVehicleTracked { get; set; }
        
        /// <summary>
        /// Gets the map engine.
        /// </summary>
        IMapEngine MapEngine { get; }

        /// <summary>
        /// Flag indicating if the implementation of the map host supports dynamic
        /// rotation of the map.
        /// </summary>
        bool SupportsDynamicRotation { get; }

        /// <summary>
        /// Gets or sets the view area of the map engine. This is used to calculate the current view area of the map. 
        /// </summary>
        LatLngRectangle ViewArea { get; set; }

        /// <summary>
        /// Event raised when the map engine is ready.
        /// </summary>
        event EventHandler MapEngineReady;

        /// <summary>
        /// Event raised whenever the view changed
        /// </summary>
        event EventHandler ViewChanged;

        /// <summary>
        /// Shows a content in the map at a specific location. The location of
        /// the notification is set to <paramref name="view"/> location if
        /// <paramref name="location"/> is null.
        /// </summary>
        /// <param name="view">View that needs to show content inside the map</param>
        /// <param name="content">Content to show in the notification</param>
        /// <param name="location">Location of the content to show</param>
        /// <param name="force">If true, the location and size will be updated even if they appear invalid</param>
        /// <remarks>
        /// Note that you can acquire the <paramref name="content"/> object using the <see cref="IMapObjectBuilder.CreateNotification"/>.
        /// </remarks>
        void DisplayContent(IMapObjectView view, FrameworkElement content, Coordinate? location = null, bool force = false);

        /// <summary>
        /// Checks if a view has a notification or not.
        /// </summary>
        /// <param name="view">View to be checked</param>
        /// <returns>True if the view has a notification that is currently displayed inside the map</returns>
        bool HasNotification(IMapObjectView view);

        /// <summary>
        /// Hides a view's notification.
        /// </summary>
        /// <param name="view">Notification to hide</param>
        void HideNotification(IMapObjectView view);

        /// <summary>
        /// Returns the scale factor at a specific latitude
        /// </summary>
        /// <param name="latitude"></param>
        /// <returns></returns>
        double GetScaleFactor(double latitude);

        /// <summary>
        /// Gets the coordinate at a specific pixel
        /// </summary>
        /// <param name="pt">The point</param>
        /// <returns></returns>
        Coordinate PixelToCoordinate(Point pt);

        /// <summary>
        /// Gets the pixel at a specific coordinate
        /// </summary>
        /// <param name="coor">The coordinate</param>
        /// <returns></returns>
        Point? CoordinateToPixel(Coordinate coor);

        /// <summary>
        /// Gets all the views on the map
        /// </summary>
        /// <returns></returns>
        IList<IMapObjectView> GetViews();

        /// <summary>
        /// Gets the map object view for the given guid
        /// </summary>
        /// <param name="id">The id of the view</param>
        /// <returns></returns>
        IMapObjectView GetView(Guid id);

        /// <summary>
        /// Force the map to zoom in by one step
        /// </summary>
        void ZoomIn();

        /// <summary>
        /// Force the map to zoom out by one step
        /// </summary>
        void ZoomOut();
    }
}

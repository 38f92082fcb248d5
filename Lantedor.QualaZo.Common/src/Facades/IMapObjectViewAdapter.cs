#region using directives

using Lantedor.Mapping.Interface;
using Lantedor.Mapping.Interface.Layers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface that hold information about a plate read object.
    /// </summary>
    public interface IMapObjectViewAdapter : IMapObjectView
    {
        /// <summary>
        /// Initializes this map object view.
        /// </summary>
        void Initialize(IPatrollerWorkspace workspace, IMapHost mapHost);

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        Rect GetBounds();

        /// <summary>
        /// From <see cref="MapObjectView.OnOverrideBubbleContentOffset(Point, AlignmentX, AlignmentY)"/>
        /// </summary>
        Point OnOverrideBubbleContentOffset(Point offset, AlignmentX alignmentX, AlignmentY alignmentY);

        /// <summary>
        /// Raises the <see cref="IMapLayer.PreviewMouseDownEvent"/> event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        void RaisePreviewMouseDown(MouseButtonEventArgs e);

        /// <summary>
        /// Raises the <see cref="IMapLayer.MouseDownEvent"/> event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        void RaiseMouseDown(MouseButtonEventArgs e);

        /// <summary>
        /// Raises the <see cref="IMapLayer.MouseMoveEvent"/> event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        void RaiseMouseMove(MouseEventArgs e);

        /// <summary>
        /// Raises the <see cref="IMapLayer.MouseEntEnterEvent"/> event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        void RaiseMouseEnter(MouseEventArgs e);

        /// <summary>
        /// Raises the <see cref="IMapLayer.MouseLeaveEvent"/> event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        void RaiseMouseLeave(MouseEventArgs e);

        /// <summary>
        /// Raises the <see cref="IMapLayer.TouchDownEvent"/> event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        void RaiseTouchDown(TouchEventArgs e);
    }
}

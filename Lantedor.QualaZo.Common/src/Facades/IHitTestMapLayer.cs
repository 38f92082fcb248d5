#region using directives

using Lantedor.Mapping.Interface;
using Lantedor.Mapping.Interface.Layers;
using System.Windows;
using System.Windows.Input;

#endregion using directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface for objects that can perform hit test on a map layer.
    /// </summary>
    public interface IHitTestMapLayer
    {
        /// <summary>
        /// Indicates if hit test is enabled or not.
        /// </summary>
        bool EnableHitTest { get; }

        /// <summary>
        /// Hit test this map layer
        /// </summary>
        /// <param name="pos">The position</param>
        /// <returns><see cref="MapObjectView"/> if found; null otherwise</returns>
        IMapObjectView HitTest(Point pos);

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
        /// Raises the <see cref="IMapLayer.TouchDownEvent"/> event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        void RaiseTouchDown(TouchEventArgs e);
    }
}

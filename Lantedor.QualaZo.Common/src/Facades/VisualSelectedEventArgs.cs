using System;
using Lantedor.Mapping.Interface;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Describes the result of a visual selected event.
    /// </summary>
    public sealed class VisualSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// The visual that was selected.
        /// </summary>
        public IMapVisualObject Visual { get; }

        /// <summary>
        /// Describes the result of a visual selected event.
        /// </summary>
        /// <param name="visual">The visual that was selected.</param>
        public VisualSelectedEventArgs(IMapVisualObject visual)
        {
            Visual = visual;
        }
    }
}

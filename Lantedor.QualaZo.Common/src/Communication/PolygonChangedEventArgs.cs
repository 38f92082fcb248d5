using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// The current polygon changed from OriginalPolygon to NewPolygon (either may be null).
    /// </summary>
    public sealed class PolygonChangedEventArgs : EventArgs
    {
        public PolygonChangedEventArgs(NamedPolygon2D originalPolygon, NamedPolygon2D newPolygon)
        {
            OriginalPolygon = originalPolygon;
            NewPolygon = newPolygon;
        }

        public NamedPolygon2D OriginalPolygon { get; private set; }

        public NamedPolygon2D NewPolygon { get; private set; }
    }
}

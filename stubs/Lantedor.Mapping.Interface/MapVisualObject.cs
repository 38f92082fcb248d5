// Stand-in for the maker's Lantedor.Mapping.Interface map visual: a drawing placed on the map (its
// id, the layer it belongs to, where it stands, its display priority and selection).
using System;
using System.Windows.Media;
using Lantedor.Geometry;

namespace Lantedor.Mapping.Interface
{
    public class MapVisualObject : DrawingVisual, IMapVisualObject
    {
        public MapVisualObject()
            : this(Guid.NewGuid())
        {
        }

        public MapVisualObject(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public virtual Guid LayerId
        {
            get { return Guid.Empty; }
        }

        /// <summary>Where the visual stands on the map; empty when it is drawn in pixels.</summary>
        public Coordinate Location { get; set; } = Coordinate.Empty;

        /// <summary>Visuals of higher priority are drawn over the others.</summary>
        public int DisplayPriority { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>Draws the visual where the engine places it; run again when the view moves.</summary>
        public virtual void Render(IMapEngine mapEngine)
        {
        }
    }

}

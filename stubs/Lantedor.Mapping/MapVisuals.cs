// Stand-in for the maker's Lantedor.Mapping map visuals: a text label placed on the map.
using System;
using Lantedor.Geometry;
using Lantedor.Mapping.Interface;

namespace Lantedor.Mapping.MapVisuals
{
    public class TextVisual : MapVisualObject
    {
        public TextVisual(string text, Coordinate location, Guid id)
            : base(id)
        {
            Text = text;
            Location = location;
        }

        public string Text { get; }
    }
}

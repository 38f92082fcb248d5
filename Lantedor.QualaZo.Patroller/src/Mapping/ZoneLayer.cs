using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Module.Maps;
using Lantedor.Mapping.Controls;
using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Patroller.Mapping
{
    /// <summary>
    /// Layer implementation used to display license plate zones on maps.
    /// </summary>
    public class ZoneLayer : MapVisualsLayer
    {
        /// <summary>
        /// Id of the license plate zone layer.
        /// </summary>
        public static readonly Guid LayerId = new Guid("{27CA2A7E-AE88-42A6-84E3-668DB37A5B51}");

        /// <summary>
        /// Keeps every added visual in insertion order so Render can redraw them all whenever the
        /// map changes.
        /// </summary>
        private readonly IList<ZoneVisual> m_zoneVisuals = new List<ZoneVisual>();

        /// <summary>
        /// Initializes a new instance of the ZoneLayer class.
        /// </summary>
        public ZoneLayer()
        {
            // Hit testing is off so clicks and drags reach the map beneath the zones.
            IsHitTestVisible = false;
            Id = new Guid("{6F4B0122-2F6F-4F40-90E3-ACBE3A179D69}");
            VisibilityMode = Lantedor.Mapping.Interface.Layers.LayerVisibilityMode.LayerSwitch;
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            base.Clear();
            // Both collections must be emptied together; otherwise Render would keep redrawing
            // visuals already removed from the layer.
            m_zoneVisuals.Clear();
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                m_zoneVisuals.Clear();
            }
        }

        /// <summary>
        /// Adds zone to the layer.
        /// </summary>
        /// <param name="zone">The zone to add.</param>
        public void AddZone(PatrollerNamedPolygon2D zone)
        {
            // Each visual captures the engine now, so zones added before MapEngine is set would
            // hold that earlier value.
            var visual = new ZoneVisual(MapEngine, zone);
            m_zoneVisuals.Add(visual);
            AddChild(visual);
        }

        /// <summary>
        /// Adds zones to the layer.
        /// </summary>
        /// <param name="zones">The zones to add.</param>
        public void AddZones(IEnumerable<PatrollerNamedPolygon2D> zones)
        {
            foreach (var zone in zones)
            {
                AddZone(zone);
            }
        }

        /// <summary>
        /// Renders the zone visuals.
        /// </summary>
        public override void Render()
        {
            // Each visual reprojects its own coordinates, so this must run after every pan or
            // zoom.
            foreach (var visual in m_zoneVisuals)
            {
                visual.RenderZone();
            }
        }
    }
}

/*
 * The map control of the engine: a fleet view that MapsManager.InitMapEngine attaches to the
 * shared maps, chart and fleet manager, and that keeps the scale of the map coordinates.
 */
using RenteRen.Fleet;

namespace Lantedor.Mapping.Engine.CalveRix
{
  public class CalveRix : FleetView
  {
    /// <summary>
    /// Scale of the map coordinates, in units per degree; InitMapEngine copies it from the maps.
    /// </summary>
    public uint MapGeoScale { get; set; }
  }
}

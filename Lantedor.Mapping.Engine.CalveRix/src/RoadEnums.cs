/*
 * RoadType values are matched against ClassID.GetRoadType results; ActiveState has two states.
 */
namespace Lantedor.Mapping.Engine.CalveRix
{
  /// <summary>
  /// Class ID's road type
  /// </summary>
  enum RoadType : int
  {
    Pedestrian = 0x00,
    Roundabout = 0x10,
    SlipRoad = 0x20,
    Other = 0x30,
    Motorway = 0x40,
    Ferry = 0x50
  }

  enum ActiveState : int
  {
    Default,
    Panning
  }
}

/*
 * Maps a UnitState to a PositionData and returns null for a null state. When the state has no
 * Position, X, Y and Heading become 0, while the UTC timestamp and speed are still copied.
 */
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;

namespace Lantedor.QualaZo.Common.Helpers
{
  public static class PositionDataAdapter
  {
    public static PositionData Build(UnitState unitState)
    {
      if (unitState == null)
        return null;

      return new PositionData
      {
        PositionId = unitState.UnitStateId,
        TimestampUtc = unitState.TimeStamp.ToUniversalTime(),
        X = unitState.Position != null ? unitState.Position.Location.X : 0,
        Y = unitState.Position != null ? unitState.Position.Location.Y : 0,
        Heading = unitState.Position != null ? unitState.Position.Heading.MapDegree : 0,
        Speed = unitState.Speed
      };
    }
  }
}

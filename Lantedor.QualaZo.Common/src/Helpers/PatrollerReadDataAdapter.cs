/*
 * Converts a Vehicle read into the PatrollerReadData proxy object in a single static call. Build
 * copies identity, location, timestamp and image fields, filling in zero, empty or default values
 * for missing parts. It then passes each analytics attribute to ReadDataHelper and attaches
 * position data that PositionDataAdapter builds from the vehicle's UnitState.
 */
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using System;

namespace Lantedor.QualaZo.Common.Helpers
{
  /// <summary>
  /// Maps a Vehicle to PatrollerReadData; a null vehicle gives null.
  /// </summary>
  public static class PatrollerReadDataAdapter
  {
    public static PatrollerReadData Build(Vehicle vehicle)
    {
      if (vehicle == null)
        return null;

      // Missing parts fall back instead of throwing: no User gives Guid.Empty, no Address gives
      // civic number 0, and no Location gives 0.0 coordinates. A None camera orientation becomes
      // Right before the cast to the proxy enum. Snapped coordinates stay 0.0 unless both Location
      // and SnappedLocation are present.
      var patrollerReadData = new PatrollerReadData
      {
        UserId = ((vehicle.User != null) ? vehicle.User.UserId : Guid.Empty),
        RuleId = vehicle.ZoneGuid,
        LotId = vehicle.PolygonGuid,
        PermitId = vehicle.PermitGuid,
        IsManualEntry = vehicle.IsManualEntry,
        IsProtected = vehicle.IsProtected,
        CameraOrientation = (CameraOrientationType)((vehicle.CameraOrientation == Enumerations.CameraOrientationType.None) ? Enumerations.CameraOrientationType.Right : vehicle.CameraOrientation),
        CivicNumber = ((vehicle.Address == null) ? 0 : vehicle.Address.CivicNumber),
        ReadId = vehicle.VehicleId,
        TimestampUtc = vehicle.TimeStamp.ToUniversalTime(),
        X = vehicle.Location?.X ?? 0.0,
        Y = vehicle.Location?.Y ?? 0.0,
        PlateNumber = vehicle.PlateNumber,
        State = vehicle.State,
        SnappedX = vehicle.Location != null && vehicle.SnappedLocation != null ? vehicle.SnappedLocation.Value.X : 0.0,
        SnappedY = vehicle.Location != null && vehicle.SnappedLocation != null ? vehicle.SnappedLocation.Value.Y : 0.0,
        LprImage = vehicle.LprImage != null ? vehicle.LprImage.CompressedData : null,
        ContextImage = vehicle.ContextImage != null ? vehicle.ContextImage.CompressedData : null,
        HasValidWatermark = Vehicle.HasValidWatermarkHash(vehicle)
      };

      // A null attribute collection is skipped; otherwise each key and value pair is applied in
      // turn.
      if (vehicle.AnalyticsInfoAttributes != null)
      {
        foreach (var analytics in vehicle.AnalyticsInfoAttributes)
        {
          ReadDataHelper.SetAnalyticsInfo(patrollerReadData, analytics.Key, analytics.Value);
        }
      }

      // StreetName is an empty string, not null, when the vehicle has no address.
      patrollerReadData.StreetName = vehicle.Address != null ? vehicle.Address.ToString(false, true, false) : string.Empty;

      //Position data
      patrollerReadData.PositionData = PositionDataAdapter.Build(vehicle.UnitState);

      patrollerReadData.OverviewOrTireImage = vehicle.OverviewOrTireImage != null ? vehicle.OverviewOrTireImage.CompressedData : null;

      return patrollerReadData;
    }
  }
}

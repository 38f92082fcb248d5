using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Entities
{
  /// <summary>
  /// Specify the type of hit available <see cref="IHit"/>.
  /// </summary>
  public enum HitType
  {

    /// <summary>
    /// The vehicle has a match on the hotlist from a downloaded (<see cref="DownloadType.Complete"/>, <see cref="DownloadType.Light"/>)
    /// or a manual hotlist entry <see cref="ManualHotlistEntryType"/>
    /// </summary>
    Hotlist,

    /// <summary>
    /// The vehicle has been in the same spot for too much time
    /// </summary>
    Overtime,


    /// <summary>
    /// The vehicle has an invalid permit.
    /// </summary>
    Permit,


    /// <summary>
    /// The vehicle has been detected to have the same permit but at a different place
    /// </summary>
    SharedPermit,

    /// <summary>
    /// The vehicle has an invalid permit, within the grace period.
    /// </summary>
    PermitGrace,

    /// <summary>
    /// The vehicle has an invalid permit, past the grace period.
    /// </summary>
    PermitNonGrace,

    /// <summary>
    /// The plate read in a zone does not match the state of the previous read of the vehicle.
    /// </summary>
    BadState,

    /// <summary>
    /// Hit raised by a rule rather than by a plate list.
    /// </summary>
    RuleHit,

    /// <summary>
    /// Hit raised from outside through the SDK host.
    /// </summary>
    FixedHit,

    /// <summary>
    /// More reads of a plate than the time-limited parking allows.
    /// </summary>
    OverLimitNumberPlate,

    Plate,

    WantedPlate,

    VehicleDescription

  }
}

namespace Lantedor.QualaZo.Common.Entities.Navigation
{
  /// <summary>
  /// Enum inspired from iCAM enum GPSInfo. 3d fix is the highest quality.
  /// </summary>
  public enum FixQuality
  {
    /// <summary>
    /// Do not trust actual position.
    /// </summary>
    DoNotTrust,

    /// <summary>
    /// Dead Reckoning
    /// </summary>
    DeadReckoning,

    /// <summary>
    /// 2D GPS Fix
    /// </summary>
    Gps2D,

    /// <summary>
    /// 3D GPS Fix
    /// </summary>
    Gps3D,

    /// <summary>
    /// Dead Reckoning mixed with a GPS fix.
    /// </summary>
    GpsDr,

    /// <summary>
    /// Time fix only
    /// </summary>
    TimeFixOnly,

    /// <summary>
    /// The receiver is initializing.
    /// </summary>
    Init,

    /// <summary>
    /// Standard GPS fix.
    /// </summary>
    GpsFix,

    /// <summary>
    /// Differential GPS fix.
    /// </summary>
    DgpsFix,

    /// <summary>
    /// Real time kinematic fix.
    /// </summary>
    RtkFix,

    /// <summary>
    /// Fix quality code not known.
    /// </summary>
    Unknown,

    /// <summary>
    /// Position set from an edited reference location.
    /// </summary>
    ReferenceLocationEdit
  }
}

using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Data
{
  /// <summary>
  /// Service which provides a UnitActivePeriod where needed
  /// </summary>
  public interface IUnitActivePeriodProvider
  {
    /// <summary>
    /// Gets the unit active period.
    /// </summary>
    UnitActivePeriod UnitActivePeriod { get; }
  }
}

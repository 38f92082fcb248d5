namespace Lantedor.QualaZo.Common.Entities
{
  /// <summary>
  /// Defines something that has both a plate number and a distance from its patroller.
  /// </summary>
  public interface IHaveDistanceFromPatroller
  {
    /// <summary>
    /// The plate number.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// The distance from the patroller at the time of its generation.
    /// </summary>
    double DistanceFromPatroller { get; }
  }
}

using System;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Entities
{
  /// <summary>
  /// Interface for hits and virtual hits.
  /// </summary>
  public interface IHit
  {
    /// <summary>
    /// Gets or sets the hit unique identifier.
    /// </summary>
    /// <value>
    /// The hit unique identifier.
    /// </value>
    Guid HitId { get; set; }

    /// <summary>
    /// Gets the type of the hit.
    /// </summary>
    /// <value>
    /// The type of the hit.
    /// </value>
    HitType HitType { get; set; }

    /// <summary>
    /// Gets or sets the user action.
    /// </summary>
    /// <value>
    /// The user action.
    /// </value>
    UserActionType UserAction { get; set; }
  }
}

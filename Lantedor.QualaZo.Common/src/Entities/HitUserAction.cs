using System.Runtime.Serialization;

namespace Lantedor.QualaZo.Common.Entities
{
  /// <summary>
  /// Represents the action that a user took on a hit.
  /// </summary>
  public enum HitUserAction
  {
    /// <summary>
    /// The Hit has not been acted upon.
    /// </summary>
    [EnumMember]
    [Enumeration(ResourceId = "STE_LABEL_HITUSERACTION_NOTENFORCED")]
    NotEnforced,

    /// <summary>
    /// The Hit has been accepted.
    /// </summary>
    [EnumMember]
    [Enumeration(ResourceId = "STE_LABEL_HITUSERACTION_ACCEPTED")]
    Accepted,

    /// <summary>
    /// The Hit has been Rejected.
    /// </summary>
    [EnumMember]
    [Enumeration(ResourceId = "STE_LABEL_HITUSERACTION_REJECTED")]
    Rejected,

    /// <summary>
    /// The Hit has been Suppressed.
    /// </summary>
    [EnumMember]
    None,

    /// <summary>
    /// The Hit has been enforced
    /// </summary>
    [EnumMember]
    [Enumeration(ResourceId = "STE_LABEL_HITUSERACTION_ENFORCED")]
    Enforced,

    [EnumMember]
    Assigned,

    [EnumMember]
    Confirmed,

    [EnumMember]
    Disabled,

    /// <summary>
    /// The Hit has expired.
    /// </summary>
    [EnumMember]
    Expired,

    /// <summary>
    /// The Hit has been ignored.
    /// </summary>
    [EnumMember]
    Ignored,
  }
}

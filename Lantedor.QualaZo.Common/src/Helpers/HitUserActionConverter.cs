/*
 * Maps each UserActionType to the HitUserAction of the same meaning, with Reject becoming
 * Rejected. Any other value throws NotSupportedException, so a new enum member needs a case here
 * before HitDataAdapter.Build can handle hits that carry it.
 */
using System;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Helpers
{
  public static class HitUserActionConverter
  {
    public static HitUserAction To(UserActionType userActionType)
    {
      switch (userActionType)
      {
        case UserActionType.Accepted:
          return HitUserAction.Accepted;
        case UserActionType.Enforced:
          return HitUserAction.Enforced;
        case UserActionType.None:
          return HitUserAction.None;
        case UserActionType.NotEnforced:
          return HitUserAction.NotEnforced;
        case UserActionType.Reject:
          return HitUserAction.Rejected;
        default:
          throw new NotSupportedException();
      }
    }
  }
}

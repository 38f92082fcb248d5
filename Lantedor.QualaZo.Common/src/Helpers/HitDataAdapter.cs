/*
 * Converts a Hit into a HitData event. It first copies the id, type, user action, UTC timestamp,
 * plate, watermark check and reject reason, and then copies the HitRecord's fields and non-ignored
 * attributes as HitData attributes. Next it builds one or two patroller reads and adds
 * type-specific attributes: street names for Overtime and the permit id for SharedPermit. It picks
 * the RuleId last, because the Permit and Overtime cases fall back on values taken from Read1,
 * which must already be built. HitUserActionConverter translates the user action before it is cast
 * to the proxy enum.
 */
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using System;
using HitType = Lantedor.QualaZo.Common.Services.GeneratedProxy.HitType;
using HitUserAction = Lantedor.QualaZo.Common.Services.GeneratedProxy.HitUserAction;

namespace Lantedor.QualaZo.Common.Helpers
{
  public static class HitDataAdapter
  {
    /// <summary>
    /// Fallback rule ids that Build uses when a hit carries no rule of its own. SharedPermit hits
    /// get LprSharedPermitRule with no condition.
    /// </summary>
    public static readonly Guid DefaultLprHotlistRuleId = new Guid("{8B8B2932-3FB5-4600-8E5D-D1170ABDE794}");
    public static readonly Guid DefaultLprOvertimeRuleId = new Guid("{7218FC3A-77AB-4568-A0CD-6813F8310C1F}");
    public static readonly Guid DefaultLprPermitRuleId = new Guid("{C817318B-10EF-402f-8D35-06E2C2839E4D}");
    public static readonly Guid LprSharedPermitRule = new Guid("{8C13CE28-0C2C-4517-B8D6-7A22869B87BA}");

    #region Static methods -------------------------------
    /// <summary>
    /// Builds a HitData from the specified Hit object.
    /// </summary>
    /// <param name="hit">The origin Hit object.</param>
    /// <returns>A new HitData</returns>
    public static HitData Build(Hit hit)
    {
      // RejectReason is read only when the key exists and is otherwise null.
      // UpdateHitDataFromHitRecord skips that same key, so it is not stored a second time as a
      // generic attribute.
      var hitEvent = new HitData
      {
        HitId = hit.HitId,
        HitType = (HitType)hit.HitType,
        HitUserAction = (HitUserAction)HitUserActionConverter.To(hit.UserAction),
        TimestampUtc = hit.TimeStamp.ToUniversalTime(),
        DisplayPlateNumber = hit.HitRecord.DisplayPlateNumber,
        HasValidWatermark = Hit.HasValidWatermarkHash(hit),
        RejectReason = hit.HitRecord.IsAttributeKeyPresent("RejectReason") ? hit.HitRecord["RejectReason"] : null,
      };

      // Record fields and attributes are copied here, before the type-specific attributes below
      // are set.
      UpdateHitDataFromHitRecord(hitEvent, hit.HitRecord);


      // Hotlist and Permit hits have a single read, built from hit.Vehicle. Every other type gets
      // Read1 from hit.VehicleOvertime and Read2 from hit.Vehicle.
      if (hitEvent.HitType == HitType.Hotlist || hitEvent.HitType == HitType.Permit)
      {
        // 1 read
        hitEvent.Read1 = PatrollerReadDataAdapter.Build(hit.Vehicle);
      }
      else
      {
        // 2 reads
        hitEvent.Read1 = PatrollerReadDataAdapter.Build(hit.VehicleOvertime);
        hitEvent.Read2 = PatrollerReadDataAdapter.Build(hit.Vehicle);

        if (hitEvent.HitType == HitType.Overtime)
        {
          #region Set Read1's info
          // Make sure the overtime is non-null before making sure each property isn't null.
          if (hit.VehicleOvertime != null && hit.VehicleOvertime.UnitState != null && hit.VehicleOvertime.UnitState.Address != null)
          {
            // Read1's street names come from the overtime read's address, and empty names are not
            // stored. The chain of null checks above lets a missing read, unit state or address
            // simply skip these attributes.
            if (!string.IsNullOrEmpty(hit.VehicleOvertime.UnitState.Address.BackwardIntersectionStreetName))
              HitDataHelper.SetAttribute(hitEvent, "Read1FromStreetName", hit.VehicleOvertime.UnitState.Address.BackwardIntersectionStreetName);

            if (!string.IsNullOrEmpty(hit.VehicleOvertime.UnitState.Address.ForwardIntersectionStreetName))
              HitDataHelper.SetAttribute(hitEvent, "Read1ToStreetName", hit.VehicleOvertime.UnitState.Address.ForwardIntersectionStreetName);
          }
          #endregion

          #region Set Read2's info

          if (hit.Vehicle != null && hit.Vehicle.UnitState != null && hit.Vehicle.UnitState.Address != null)
          {
            if (!string.IsNullOrEmpty(hit.Vehicle.UnitState.Address.BackwardIntersectionStreetName))
              HitDataHelper.SetAttribute(hitEvent, "Read2FromStreetName", hit.Vehicle.UnitState.Address.BackwardIntersectionStreetName);

            if (!string.IsNullOrEmpty(hit.Vehicle.UnitState.Address.ForwardIntersectionStreetName))
              HitDataHelper.SetAttribute(hitEvent, "Read2ToStreetName", hit.Vehicle.UnitState.Address.ForwardIntersectionStreetName);
          }
          #endregion
        }
        else if (hitEvent.HitType == HitType.SharedPermit)
        {
          // Only attributes whose key is exactly "PermitID" (case-sensitive) are copied, and they
          // are stored under the key "PermitId".
          foreach (RecordAttribute attribute in hit.Vehicle.Attributes)
          {
            if (attribute.Key == "PermitID")
              HitDataHelper.SetAttribute(hitEvent, "PermitId", attribute.Value);
          }
        }
      }

      // Hit types without a case here leave RuleId unassigned.
      switch (hitEvent.HitType)
      {
        case HitType.Hotlist:
          //By default, LPR hotlists are owned with a specific LPR hotlist rule. However, we cannot know for sure that there is such rule
          //due to some hotlists being created w/o any rule in the path. Use the default LPR rule if this is the case.
          var ruleId = DefaultLprHotlistRuleId;
          // The "hide_hotlistGuid" value is read here and left out of the generic attribute copy.
          // A non-empty value must be in GUID format, because the Guid constructor throws
          // FormatException otherwise.
          string lReadRuleId = hit.HitRecord["hide_hotlistGuid"];
          if (lReadRuleId != null && !string.IsNullOrEmpty(lReadRuleId))
          {
            ruleId = new Guid(lReadRuleId);
          }
          hitEvent.RuleId = ruleId;
          break;
        case HitType.Permit:
          // Permit hits use Read1's RuleId and fall back on Read1's PermitId. For example, a
          // RuleId of Guid.Empty with a PermitId of P gives RuleId = P.
          hitEvent.RuleId = hitEvent.Read1.RuleId != Guid.Empty
              ? hitEvent.Read1.RuleId
              : hitEvent.Read1.PermitId;
          break;
        case HitType.SharedPermit:
          hitEvent.RuleId = LprSharedPermitRule;
          break;
        case HitType.Overtime:
          // Overtime hits use Read1's RuleId unless it is Guid.Empty, in which case they get
          // DefaultLprOvertimeRuleId.
          hitEvent.RuleId = hitEvent.Read1.RuleId != Guid.Empty ? hitEvent.Read1.RuleId : DefaultLprOvertimeRuleId;
          break;
      }

      return hitEvent;
    }

    /// <summary>
    /// Copies Category, PlateState and MatchPlateNumber (stored as "MatchPlate") when they are
    /// non-empty. It then copies each non-transient record attribute under its own key, except for
    /// the ignored keys below. A null hitEvent or hitRecord is rejected by the guards.
    /// </summary>
    private static void UpdateHitDataFromHitRecord(HitData hitEvent, HitRecord hitRecord)
    {
      Guard.ArgumentNotNull(hitEvent, nameof(hitEvent));
      Guard.ArgumentNotNull(hitRecord, nameof(hitRecord));

      #region Hit's top-level fields.
      if (!string.IsNullOrEmpty(hitRecord.Category))
        HitDataHelper.SetAttribute(hitEvent, "Category", hitRecord.Category);

      if (!string.IsNullOrEmpty(hitRecord.PlateState))
        HitDataHelper.SetAttribute(hitEvent, "PlateState", hitRecord.PlateState);

      if (!string.IsNullOrEmpty(hitRecord.MatchPlateNumber))
        HitDataHelper.SetAttribute(hitEvent, "MatchPlate", hitRecord.MatchPlateNumber);
      #endregion


      // Add transient attributes
      if (hitRecord.Attributes == null || hitRecord.Attributes.Count == 0)
        return;

      foreach (RecordAttribute attribute in hitRecord.Attributes)
      {
        // Ignore transient attributes.
        if (attribute.IsTransient)
          continue;

        // Ignore a few attribute keys or make a special case.
        string lowerCaseKey = attribute.Key.ToLowerInvariant();
        // The comparisons ignore case, so mixed-case literals such as "HotListIndex" still match
        // the lowered key. Keys such as "hide_hotlistGuid", "HitType" and "RejectReason" are
        // handled elsewhere in Build.
        if (string.Equals(lowerCaseKey, "hitaudiopath", StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(lowerCaseKey, "hitcolor", StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(lowerCaseKey, "hide_coverttype", StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(lowerCaseKey, "HotListIndex", StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(lowerCaseKey, "hotlistname", StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(lowerCaseKey, "hitpriority", StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(lowerCaseKey, "wildcard", StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(lowerCaseKey, "hide_emailnotification", StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(lowerCaseKey, "hide_hotlistGuid", StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(lowerCaseKey, "HitType", StringComparison.InvariantCultureIgnoreCase) ||
            string.Equals(lowerCaseKey, "RejectReason", StringComparison.InvariantCultureIgnoreCase))
        {
          continue;
        }
        else if (attribute.Key == "MultipleHit")
        {
          // A key spelled exactly "MultipleHit" is stored under that same key, and the loop moves
          // on.
          HitDataHelper.SetAttribute(hitEvent, "MultipleHit", attribute.Value);
          continue;
        }

        HitDataHelper.SetAttribute(hitEvent, attribute.Key, attribute.Value);
      }
    }
    #endregion
  }
}

/*
 * Selects the plate lists a read is matched against, split into an active and an inactive set.
 * Find combines hotlists that have a matcher, split by PlateListManager.IsPlateListActive, with
 * the permit lists chosen by FindPermits. Permit lists are considered only for reads flagged as
 * Permit. A read with a permit name uses that name directly; otherwise a read with a zone uses the
 * permit restrictions of its own zone, then those of every other non-overtime zone. Restriction
 * activity is judged against the local clock, and inactive permit lists are not gathered when
 * SkipInactivePermitsHitDetection is set.
 */
using System;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Matching.Matchers
{
    internal static class PlateListSelector
    {
        public static HitMatchingPlateLists Find(PlateListManager plateListManager, Vehicle read)
        {
            // Both permit sets are empty when the read is not a permit read, so only hotlists take
            // part then.
            var allPermits = FindPermits(plateListManager, read);

            var activePlateLists = new List<PlateList>();
            // Hotlists come ahead of permit lists in each set and are included whatever the read's
            // type.
            activePlateLists.AddRange(FindActiveHotlists(plateListManager));
            activePlateLists.AddRange(allPermits.ActivePlateLists);

            var inactivePlateLists = new List<PlateList>();
            inactivePlateLists.AddRange(FindInactiveHotlists(plateListManager));
            inactivePlateLists.AddRange(allPermits.InactivePlateLists);

            return new HitMatchingPlateLists(activePlateLists, inactivePlateLists);
        }

        public static HitMatchingPlateLists FindHotlists(PlateListManager plateListManager, IList<Guid> hotlistIds)
        {
            // Keeps only hotlists with a matcher whose identity id appears in hotlistIds; ids with
            // no such list are ignored, and activity is not checked here.
            return new HitMatchingPlateLists(FindHotlists(plateListManager).Where(pl => hotlistIds.Contains(pl.Identity.Id)));
        }

        public static IEnumerable<PlateList> FindHotlists(PlateListManager plateListManager)
        {
            return plateListManager.GetPlateLists(pl => pl.Identity.Type == PlateListType.HotList && pl.HasMatcher);
        }

        /// <summary>
        /// IsPlateListActive splits the hotlists from FindHotlists into this set and the disjoint
        /// set from FindInactiveHotlists.
        /// </summary>
        public static IEnumerable<PlateList> FindActiveHotlists(PlateListManager plateListManager)
        {
            return plateListManager.GetPlateLists(pl => pl.Identity.Type == PlateListType.HotList && pl.HasMatcher && plateListManager.IsPlateListActive(pl));
        }

        public static IEnumerable<PlateList> FindInactiveHotlists(PlateListManager plateListManager)
        {
            return plateListManager.GetPlateLists(pl => pl.Identity.Type == PlateListType.HotList && pl.HasMatcher && !plateListManager.IsPlateListActive(pl));
        }

        private static HitMatchingPlateLists FindPermits(PlateListManager plateListManager, Vehicle read)
        {
            var activePermitLists = new List<PlateList>();
            // A null list means inactive permits are not wanted; the helpers below check for it
            // before writing, and it becomes an empty list on return.
            var inactivePermitLists = SettingsManager.SkipInactivePermitsHitDetection ? null : new List<PlateList>();
            if (!read.ReadType.HasFlag(ReadType.Permit))
            {
                return new HitMatchingPlateLists();
            }
            // A permit name takes precedence over the zone: lists with that name become active and
            // every other permit list inactive. With neither a name nor a zone, both sets come
            // back empty.
            if (!string.IsNullOrEmpty(read.PermitName))
            {
                IncludePermitsByName(activePermitLists, plateListManager, read.PermitName);
                IncludePermitsNotByName(inactivePermitLists, plateListManager, read.PermitName);
            }
            else if (!string.IsNullOrEmpty(read.ZoneFullName))
            {
                IncludePermitsFromSelectedRestriction(activePermitLists, inactivePermitLists, plateListManager, read);
                // The selected zone fills activePermitLists first, so the pass over other zones
                // can leave out lists that are already active.
                IncludePermitsFromUnselectedRestriction(activePermitLists, inactivePermitLists, plateListManager, read);
            }
            return new HitMatchingPlateLists(activePermitLists, inactivePermitLists ?? new List<PlateList>());
        }

        private static System.Collections.Generic.IEnumerable<PlateList> FindPermitsByName(PlateListManager plateListManager, string permitName)
        {
            if (IsReservedPermitListName(permitName))
            {
                // Any of the three reserved names selects every permit list, without the
                // HasMatcher filter applied to ordinary names.
                return plateListManager.GetPlateLists(pl => pl.Identity.Type == PlateListType.PermitList);
            }
            // Ordinary names match the schema name case-insensitively under the current culture,
            // so "resident" selects a list named "Resident".
            return plateListManager.GetPlateLists(pl => pl.Identity.Type == PlateListType.PermitList && pl.HasMatcher && string.Equals(pl.Schema.Name, permitName, StringComparison.CurrentCultureIgnoreCase));
        }

        private static System.Collections.Generic.IEnumerable<PlateList> FindPermitsNotByName(PlateListManager plateListManager, string permitName)
        {
            if (IsReservedPermitListName(permitName))
            {
                // A reserved name already took every permit list in FindPermitsByName, so none
                // remain to count as other permits.
                return new System.Collections.ObjectModel.Collection<PlateList>();
            }
            return plateListManager.GetPlateLists(pl => pl.Identity.Type == PlateListType.PermitList && pl.HasMatcher && !string.Equals(pl.Schema.Name, permitName, StringComparison.CurrentCultureIgnoreCase));
        }

        private static void IncludePermitsByName(System.Collections.Generic.ICollection<PlateList> permitLists, PlateListManager plateListManager, string permitName)
        {
            foreach (var pl in FindPermitsByName(plateListManager, permitName))
            {
                // Nulls and lists already present are skipped, so a permit reached through several
                // restrictions or groups gives one entry.
                if (pl != null && !permitLists.Contains(pl))
                {
                    permitLists.Add(pl);
                }
            }
        }

        private static void IncludePermitsFromSelectedRestriction(List<PlateList> activePermitLists, List<PlateList> inactivePermitLists, PlateListManager plateListManager, Vehicle read)
        {
            var selectedZone = ZoneManager.This.Zones.GetZoneById(read.ZoneGuid);
            // The zone is looked up by ZoneGuid; an unknown zone or an overtime zone adds no
            // permits.
            if (selectedZone != null && !selectedZone.IsZoneOvertime)
            {
                foreach (var permitRestriction in selectedZone.PermitRestrictions)
                {
                    // Evaluated once per restriction, so every name under it lands in the same
                    // set.
                    var isActive = IsActive(permitRestriction);
                    foreach (var permitName in permitRestriction.Names)
                    {
                        // Inactive names are dropped when inactive permits are not gathered, which
                        // also keeps a null list from reaching IncludePermitsByName.
                        if (!isActive && inactivePermitLists == null)
                            continue;

                        // A name that is a known permit group expands into its member permits;
                        // otherwise it is used as a single permit name.
                        var permitGroup = ZoneManager.This.GroupsOfPermits.TryGet(permitName);
                        if (permitGroup == null)
                        {
                            IncludePermitsByName(isActive ? activePermitLists : inactivePermitLists, plateListManager, permitName);
                        }
                        else
                        {
                            foreach (var permit in permitGroup.Permits)
                            {
                                IncludePermitsByName(isActive ? activePermitLists : inactivePermitLists, plateListManager, permit);
                            }
                        }
                    }
                }
                // Active wins over inactive: if restriction A is in force and B is not, and both
                // name "Resident", the Resident list stays only in activePermitLists.
                inactivePermitLists?.RemoveAll(activePermitLists.Contains);
            }
        }

        private static void IncludePermitsFromUnselectedRestriction(List<PlateList> activePermitLists, List<PlateList> inactivePermitLists, PlateListManager plateListManager, Vehicle read)
        {
            // Other zones only feed the inactive set, so nothing is done when that set is not
            // gathered.
            if (inactivePermitLists == null)
                return;

            foreach (var zone in ZoneManager.This.Zones)
            {
                // The read's own zone is skipped here by comparing the zone Name with
                // ZoneFullName, whereas the selected zone was found by ZoneGuid.
                if (zone == null || zone.IsZoneOvertime || zone.Name == read.ZoneFullName)
                    continue;

                foreach (var permitRestriction in zone.PermitRestrictions)
                {
                    foreach (var permitName in permitRestriction.Names)
                    {
                        var permitGroup = ZoneManager.This.GroupsOfPermits.TryGet(permitName);
                        if (permitGroup == null)
                        {
                            // Wrapping a plain name as a one-member group lets both cases share
                            // the checks below.
                            permitGroup = new GroupOfPermits(permitName, new[] { permitName });
                        }
                        // If any member is a reserved name, every permit list is taken, as
                        // FindPermitsByName does for reserved names.
                        if (permitGroup.Permits.Any(IsReservedPermitListName))
                        {
                            foreach (var pl in plateListManager.GetPlateLists(pl => pl.Identity.Type == PlateListType.PermitList))
                            {
                                // Lists that are already active, or already added from another
                                // zone, are skipped, so no list is placed in both sets.
                                if (pl != null && !inactivePermitLists.Contains(pl) && !activePermitLists.Contains(pl))
                                {
                                    inactivePermitLists.Add(pl);
                                }
                            }
                        }
                        else
                        {
                            foreach (var pl in permitGroup.Permits.SelectMany(permitPart => FindPermitsByName(plateListManager, permitPart)))
                            {
                                if (pl != null && !inactivePermitLists.Contains(pl) && !activePermitLists.Contains(pl))
                                {
                                    inactivePermitLists.Add(pl);
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void IncludePermitsNotByName(System.Collections.Generic.ICollection<PlateList> permitLists, PlateListManager plateListManager, string permitName)
        {
            if (permitLists == null)
                return;

            foreach (var pl in FindPermitsNotByName(plateListManager, permitName))
            {
                if (pl != null && !permitLists.Contains(pl))
                {
                    permitLists.Add(pl);
                }
            }
        }

        private static bool IsActive(PermitRestriction permitRestriction)
        {
            // All three checks use this one captured local time. A restriction is active only if
            // the date is within its year range, the day fits its day type and the time of day is
            // within its hours.
            var now = DateTime.Now;
            if (!permitRestriction.YearValidityRange.IsInside(now))
                return false;

            if (!DaysTypeValidation.IsValid(permitRestriction.Days, now))
                return false;

            return permitRestriction.Hours.IsInside(now.TimeOfDay);
        }

        private static bool IsReservedPermitListName(string permitName)
        {
            return PermitRestriction.IsReservedAllPermits(permitName) ||
                   PermitRestriction.IsReservedNoPermit(permitName) ||
                   PermitRestriction.IsReservedEveryone(permitName);
        }
    }
}

/*
 * Names the read and hit values that a search should fetch. IPatrollerQuery.ValuesToFetch holds
 * one of these, so each query passed to BeginReadQuery or BeginHitQuery states which fields its
 * results must carry.
 */
using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Values to fetch on a query to search.
    /// </summary>
    [Flags]
    public enum PatrollerQuerySelect
    {
        // Read
        ReadId                  = 0,
        ReadMetadatas           = 1,
        CameraOrientation       = 2,
        ContextImage            = 3,
        OverviewTireImage       = 4,
        IsManualEntry           = 5,
        Address                 = 6,
        PatrollerHeading        = 7,
        PatrollerSpeed          = 8,
        Location                = 9,
        PlateNumber             = 10,
        PlateImage              = 11,
        PlateState              = 12,
        ReadTimestamp           = 13,
        NumberOfViolation       = 14,
        PermitName              = 15,
        PolygonFullName         = 16,
        ReadType                = 17,
        ZoneColorWPF            = 18,
        ZoneFullname            = 19,
        UserName                = 20,
       
        // Hit
        HitId                   = 21,
        /// <summary>
        /// Hit members continue the numbering after the read members, running from HitId at 21 up
        /// to 35. A new member in either group needs a value that no other member already uses.
        /// </summary>
        Type                    = 22,
        UserAction              = 23,
        HitTimestamp            = 24, 
        HitMetadatas            = 25,
        CovertType              = 26,
        MatchPlate              = 27,
        HitColor                = 28,
        RejectReason            = 29,
        Category                = 30, 
        AudioPath               = 31, 
        Priority                = 32,
        HotlistName             = 33,
        MultipleHit             = 34, 
        HasValidWatermark       = 35,
    }
}

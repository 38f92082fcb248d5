using System;
using System.Reflection;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Configuration
{
    /// <summary>
    /// Specifies the if we should inform the client why we failed to connect to IMM
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum ImmConnectionType
    {
        None,
        Remote,
    }

    /// <summary>
    /// Specify how we log in to the Mobile Server
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum LoginType
    {
        /// <summary>
        /// The explicit values are part of the setting, so changing a number changes how stored
        /// logins are read.
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_LOGON_TYPE_NO_LOGON")]
        NoLogin = 0,
        [EnumerationAttribute(ResourceId = "STE_LABEL_LOGON_TYPE_WINDOWS")]
        WindowsLogin = 1,
        [EnumerationAttribute(ResourceId = "STE_LABEL_LOGON_TYPE_SECURE_NAME")]
        SecureLoginName = 2,
        [EnumerationAttribute(ResourceId = "STE_LABEL_LOGON_TYPE_SECURE_NAME_AND_PASSWORD")]
        SecureLoginNameAndPassword = 3,
        /// <summary>
        /// Visible = false leaves CloudLogin valid while keeping it out of the list users can pick
        /// from.
        /// </summary>
        [EnumerationAttribute(Visible = false)]
        CloudLogin = 4,
        [EnumerationAttribute(Visible = false)]
        UserNameAndInfo = 5,
        /// <summary>
        /// Default login, non-expiring.
        /// </summary>
        [EnumerationAttribute(Visible = false)]
        DefaultNonExpiring = 7,
        /// <summary>
        /// Custom login.
        /// </summary>
        [EnumerationAttribute(Visible = false)]
        Custom = 8,
        /// <summary>
        /// Custom login, non-expiring.
        /// </summary>
        [EnumerationAttribute(Visible = false)]
        CustomNonExpiring = 9,
    }

    /// <summary>
    /// Content of the navagation logs generated for analysis
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum NavLogMode
    {
        Off,
        Normal,
        Verbose,
        DetailedLogs,
    }

    /// <summary>
    /// Types of simulator data generated.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum SimulatorType
    {
        None,
        OdometryOnly,
        GpsAndOdometry,
        NavLog,
        Simulator,
        Location
    }

    /// <summary>
    /// Enumeration of overtime options
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum OvertimeType
    {
        None,
        OvertimeWithTireImages,
        OvertimeWithoutTireImages
    }

    /// <summary>
    /// Enumeration of the type of wheel imaging enforced
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum WheelImagingEnforcedType
    {
        Mandatory,
        Optional,

        None
    }

    /// <summary>
    /// Defines modes to automatically offload files
    /// </summary>
    [Obfuscation(Exclude = true)]
    [Flags]
    public enum OffloadEventType
    {
        /// <summary>
        /// Each flag has its own bit so several events can be offloaded together, e.g. HitEnforced
        /// | Read gives 0x09; zero means no automatic offload.
        /// </summary>
        HitEnforced     = 0x01,
        HitNotEnforced  = 0x02,
        HitRejected     = 0x04,
        Read            = 0x08,
        UnitState       = 0x10,
        HotlistHits     = 0x20,
        Overtime        = 0x40,
        Overpayment     = 0x80,
        ReadBeforeHit   = 0x100,
        ReadOfHit       = 0x200,
        ReadAfterHit    = 0x400
    }

    /// <summary>
    /// Live display event
    /// </summary>
    [Obfuscation(Exclude = true)]
    [Flags]
    public enum LiveType
    {
        /// <summary>
        /// The bit values differ from OffloadEventType (HitEnforced is 0x2 here, 0x01 there), so
        /// never cast one of these enums to the other.
        /// </summary>
        Nothing             = 0x0,
        UnitState           = 0x1,
        HitEnforced         = 0x2,
        Vehicle             = 0x4,
        HitNotEnforced      = 0x8,
        HitRejected         = 0x10,
        /// <summary>
        /// Hit is a composite mask covering all three hit flags, so test it with (value &amp; Hit)
        /// != 0; Equals(Hit) only matches when all three bits are set.
        /// </summary>
        Hit                 = HitEnforced | HitNotEnforced | HitRejected,
    }

    /// <summary>
    /// Tracking hit options for vehicle Readtype
    /// </summary>
    [Flags]
    public enum TrackingHitVehicleReadType
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is always true; check for it with == instead.
        /// </summary>
        None = 0x0,
        Standard = 0x1,
        SharedPermit = 0x2,
        VehicleWithReadDirection = 0x4,
        VehicleLocationCalculatedFromLeftInternalCamera = 0x8,
    }
}

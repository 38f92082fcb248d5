using System;

namespace QualaZo.Settings.UpdateTool
{
    /// <summary>
    /// IntallationType determines which packet to install when doing an update.
    /// </summary>
    internal enum InstallationType
    {
        None = 0,
        Sharp = 1
    }

    /// <summary>
    /// Application type defines applications flags.
    /// </summary>
    [Flags]
    internal enum ApplicationType
    {
        /// <summary>
        /// Flag values are single bits, so several application types can be combined in one value.
        /// </summary>
        BackOffice = 0x0001,
        MobileServer = 0x0002,
        MobileClient = 0x0004
    }

    /// <summary>
    /// Update type has a collection of packets available for doing updates.
    /// </summary>
    internal enum UpdateType
    {
        /// <summary>
        /// Numeric values are fixed; keep them unchanged if they are stored or passed to other
        /// code.
        /// </summary>
        None = 0,
        OvertimeWithTireImages = 1,
        OvertimeWithoutTireImages = 2,
        University = 3,
        Patroller = 4,
        Maps = 5,
        Standalone = 6,
        MobileLicensePlateInventory = 7
    }
}

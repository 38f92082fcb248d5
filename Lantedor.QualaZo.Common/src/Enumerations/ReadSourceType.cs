#region Using Directives


#endregion

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Enumerations of possible method to input plates information and get a read
    /// </summary>
    public enum ReadSourceType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Mobile Camera
        /// </summary>
        MobileCamera,

        /// <summary>
        /// Mobile keyboard
        /// </summary>
        MobileKeyboard,

        /// <summary>
        /// Handheld Camera
        /// </summary>
        HandheldCamera,

        /// <summary>
        /// Handheld keyboard
        /// </summary>
        HandheldKeyboard,

        /// <summary>
        /// Camera installed at a fixed site
        /// </summary>
        FixedHardware,

        /// <summary>
        /// Reads from a dongle
        /// </summary>
        Dongle,

        /// <summary>
        /// Reads received from the cloud
        /// </summary>
        Cloud,

        /// <summary>
        /// Read entered by hand
        /// </summary>
        Manual,

        /// <summary>
        /// LPR camera read
        /// </summary>
        LPR
    }
}

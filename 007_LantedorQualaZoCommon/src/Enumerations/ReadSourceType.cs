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
        HandheldKeyboard
    }
}

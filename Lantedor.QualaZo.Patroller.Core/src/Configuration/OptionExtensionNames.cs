/*
 * Names of the patroller's option extension groups. Each name is built at compile time by putting
 * Patroller in front of a group word, for example Advanced becomes PatrollerAdvanced.
 */
namespace Lantedor.QualaZo.Patroller.Core.Configuration
{
    public static class OptionExtensionNames
    {
        /// <summary>
        /// Changing this prefix renames every constant below at once.
        /// </summary>
        private const string Prefix = "Patroller";

        public const string Advanced = Prefix + "Advanced";
        public const string Cameras = Prefix + "Cameras";
        public const string Context = Prefix + "Context";
        public const string CurbSense = Prefix + "CurbSense";
        public const string General = Prefix + "General";
        public const string Hits = Prefix + "Hits";
        public const string Offload = Prefix + "Offload";
        public const string Positioning = Prefix + "Positioning";
        public const string SecurityCenter = Prefix + "SecurityCenter";
        public const string UserInterface = Prefix + "UserInterface";
        public const string UserSettings = Prefix + "UserSettings";
    }
}

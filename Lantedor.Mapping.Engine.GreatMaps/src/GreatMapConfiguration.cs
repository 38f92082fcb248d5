using System.Configuration;

namespace Lantedor.Mapping.Engine.GreatMaps
{
    /// <summary>
    /// Zoom settings of the GreatMap engines, read from the "greatMap" section of the application
    /// configuration file; the defaults apply when the section is absent.
    /// </summary>
    public sealed class GreatMapConfiguration : ConfigurationSection
    {
        public const string SectionName = "greatMap";

        private static GreatMapConfiguration s_config;

        public static GreatMapConfiguration Config
        {
            get
            {
                if (s_config == null)
                {
                    s_config = ConfigurationManager.GetSection(SectionName) as GreatMapConfiguration ?? new GreatMapConfiguration();
                }
                return s_config;
            }
        }

        /// <summary>
        /// Zoom step of a slow zoom (a fraction of a zoom level).
        /// </summary>
        [ConfigurationProperty("slowZoomStep", DefaultValue = 0.25)]
        public double SlowZoomStep
        {
            get { return (double)this["slowZoomStep"]; }
        }

        /// <summary>
        /// True when the slow zoom is taken with the Ctrl key held, false when without it.
        /// </summary>
        [ConfigurationProperty("isCtrlKeyRequiredForSlowZoom", DefaultValue = true)]
        public bool IsCtrlKeyRequiredForSlowZoom
        {
            get { return (bool)this["isCtrlKeyRequiredForSlowZoom"]; }
        }

        /// <summary>
        /// True to allow slow zooming on maps that are not geo-localized.
        /// </summary>
        [ConfigurationProperty("isSlowZoomEnabled", DefaultValue = true)]
        public bool IsSlowZoomEnabled
        {
            get { return (bool)this["isSlowZoomEnabled"]; }
        }
    }
}

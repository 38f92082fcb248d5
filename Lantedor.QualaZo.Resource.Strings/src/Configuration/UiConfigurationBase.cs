/*
 * Settings shared by the programs with a user interface: presentation (virtual keyboard,
 * rendering) and map display. The defaults are those the callers use when no configuration is
 * found.
 */
namespace Lantedor.QualaZo.Resource.Strings.Configuration
{
    public class UiConfigurationBase : ConfigurationBase
    {
        public PresentationConfiguration Presentation { get; set; } = new PresentationConfiguration();

        public MappingConfiguration Mapping { get; set; } = new MappingConfiguration();
    }

    public class PresentationConfiguration
    {
        public bool EnableVirtualKeyboard { get; set; }

        /// <summary>
        /// Keyboard culture names separated by spaces, commas or semicolons.
        /// </summary>
        public string KeyboardCultures { get; set; } = string.Empty;

        public bool DisableHardwareAcceleration { get; set; }
    }

    public class MappingConfiguration
    {
        public int GpsLatitudePrecision { get; set; } = 5;

        public int GpsLongitudePrecision { get; set; } = 5;

        public int RepositionOffset { get; set; } = 25;

        public int ShowRouteSegmentsCount { get; set; }

        public double RoutePositionsThreshold { get; set; }

        public double MinimumRouteSnappingAngle { get; set; }
    }
}

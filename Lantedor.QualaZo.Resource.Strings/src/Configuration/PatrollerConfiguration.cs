/*
 * The Patroller's configuration: the UI settings plus those of its Sharp cameras.
 */
namespace Lantedor.QualaZo.Resource.Strings.Configuration
{
    public class PatrollerConfiguration : UiConfigurationBase
    {
        public SharpsConfiguration Sharps { get; set; } = new SharpsConfiguration();
    }

    public class SharpsConfiguration
    {
        /// <summary>
        /// Smallest system clock change, in milliseconds, that makes the Patroller synchronise
        /// the Sharp clocks; 0 synchronises on every change.
        /// </summary>
        public int MinimumTimeChange { get; set; }
    }
}

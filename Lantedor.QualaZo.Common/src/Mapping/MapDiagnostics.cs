using Lantedor.QualaZo.Common.Geolocation;

namespace Lantedor.QualaZo.Common.Mapping
{
    /// <summary>
    /// The outcome of the last GPS match and map correction, shown in the diagnostics.
    /// </summary>
    public class MapDiagnostics
    {
        /// <summary>
        /// Starts from the states of the previous diagnostics, or from Undefined when there is none.
        /// </summary>
        public MapDiagnostics(MapDiagnostics previous)
        {
            if (previous != null)
            {
                GpsState = previous.GpsState;
                MapCorrectionState = previous.MapCorrectionState;
            }
        }

        public GpsState GpsState { get; set; }

        public MapCorrectionState MapCorrectionState { get; set; }
    }
}

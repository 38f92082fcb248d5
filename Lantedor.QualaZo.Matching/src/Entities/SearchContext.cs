/*
 * Carries a plate search request, and SearchMatchedPlates uses its PlateNumber to pick the
 * matchers.
 */
using Lantedor.QualaZo.Matching.Enumerations;

namespace Lantedor.QualaZo.Matching.Entities
{
    public sealed class SearchContext
    {
        public string PlateNumber { get; set; }
        public SearchType SearchType { get; set; }
        public string State { get; set; }
        public string CameraOrientation { get; set; }
    }
}

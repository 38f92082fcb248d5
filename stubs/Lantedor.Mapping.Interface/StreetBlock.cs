// Stand-in for the maker's Lantedor.Mapping.Interface StreetBlock: the names of the nearest cross
// streets ahead of and behind a vehicle on its road, as a map engine reports them.
namespace Lantedor.Mapping.Interface
{
    public class StreetBlock
    {
        public string ForwardIntersection { get; set; }

        public string BackwardIntersection { get; set; }
    }
}

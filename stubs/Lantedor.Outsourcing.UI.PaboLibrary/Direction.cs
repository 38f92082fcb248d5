// Stand-in for the maker's Lantedor.Outsourcing.UI.PaboLibrary: the vehicle travel direction
// reported by the navigation box (same values as part 015's own Direction enum).
namespace Lantedor.Outsourcing.UI.PaboLibrary.General
{
    public enum Direction
    {
        Reverse = -1,
        Unknown = 0,
        Forward = 1,
    }
}

/*
 * Lists the ways a location can be displayed, with explicit numeric values.
 */
namespace Lantedor.QualaZo.Patroller.Common
{
    public enum LocationDisplayType
    {
        GeodecodedAddress = 0,
        CoordinateDecimal = 1,
        CoordinateDms     = 2
    }
}

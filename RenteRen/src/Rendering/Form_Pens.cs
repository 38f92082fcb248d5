/*
 * Enumerates pen line styles and arrow directions, where Solid and To are the zero defaults.
 */
namespace RenteRen.Rendering
{
    public enum PenStyle
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
    }

    public enum ArrowDir
    {
        To = 0,
        From = 1
    }
}

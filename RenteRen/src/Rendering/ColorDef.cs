/*
 * Enumerates pixel color formats, with Undefined as the zero default.
 */
namespace RenteRen.Rendering
{
    public enum ColorDef
    {
        Undefined = 0,
        Indexed8 = 1,
        RGB444 = 2,
        RGB555 = 3,
        RGB565 = 4,
        RGB32 = 5,
        RGB24 = 6,
        ARGB32 = 7
    }
}

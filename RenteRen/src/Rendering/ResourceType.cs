/*
 * Enumerates drawing resource kinds, with Invalid set to 255, apart from the valid values 0 to 4.
 */
namespace RenteRen.Rendering
{
    public enum ResourceType
    {
        Pen = 0,
        SolidBrush = 1,
        PatternBrush = 2,
        ImageBrush = 3,
        Font = 4,
        Invalid = 255
    }
}

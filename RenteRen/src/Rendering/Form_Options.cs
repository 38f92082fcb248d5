/*
 * Enumerates text styling choices: font weight ordered from lightest to heaviest, horizontal and
 * vertical alignment, and orientation.
 */
namespace RenteRen.Rendering
{
    public enum FontWeight
    {
        UltraLight = 0,
        Light = 1,
        Normal = 2,
        DemiBold = 3,
        Bold = 4,
        Black = 5
    }

    public enum HorizontalAlign
    {
        /// <summary>
        /// Center is zero, so an unset alignment field means Center.
        /// </summary>
        Center = 0,
        Left = 1,
        Right = 2
    }

    public enum VerticalAlign
    {
        Top = 0,
        Middle = 1,
        Bottom = 2
    }

    public enum TextOrientation
    {
        Default = 0,
        Auto = 1,
        Angle = 2
    }
}

/*
 * Maps each HitColorEnum value to the System.Drawing.Color of the same name. RaiseHit uses it so
 * that a color chosen by an outside caller can be stored on the HitRecord it builds.
 */
using System.Drawing;

namespace Lantedor.QualaZo.Patroller.Core.Sdk
{
    internal static class HitColorEnumExtension
    {
        public static Color ToColor(this HitColorEnum e)
        {
            switch (e)
            {
                case HitColorEnum.Red:
                    return Color.Red;
                case HitColorEnum.Orange:
                    return Color.Orange;
                case HitColorEnum.Yellow:
                    return Color.Yellow;
                case HitColorEnum.Green:
                    return Color.Green;
                case HitColorEnum.Blue:
                    return Color.Blue;
                case HitColorEnum.Purple:
                    return Color.Purple;
                case HitColorEnum.Fuchsia:
                    return Color.Fuchsia;
                // Any value outside the seven named cases, such as an integer cast to the enum,
                // falls back to red, the same result as HitColorEnum.Red.
                default:
                    return Color.Red;
            }
        }
    }
}

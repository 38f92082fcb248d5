/*
 * Stand-in for Lantedor.Themes (the maker's theme library): the themes a program picks and the touch
 * switch, which 030 and 031 set at start-up. Here a theme is only its name and setting the
 * appearance of a window changes nothing, so the windows keep their plain look.
 */
namespace Lantedor.Themes
{
    /// <summary>A named look of the programs.</summary>
    public sealed class Theme
    {
        public Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static partial class AppearanceManager
    {
        public static Theme PianoGlass { get; } = new Theme("PianoGlass");

        /// <summary>True when the controls are sized for touch.</summary>
        public static bool IsTouch { get; set; }

        /// <summary>Applies the current theme to a window (no theme here).</summary>
        public static void SetCurrentAppearance(object window)
        {
        }
    }
}

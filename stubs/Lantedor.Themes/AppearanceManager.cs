/*
 * Stand-in for Lantedor.Themes (the maker's theme library): AppearanceManager, which the programs
 * call at start-up to set up their look. Here it sets up nothing, so the programs keep the plain
 * look of their own resources. Partial, so other programs' members can be added in their own files.
 */
namespace Lantedor.Themes
{
    public static partial class AppearanceManager
    {
        public static void Initialize(object settings)
        {
        }
    }
}

/*
 * The Normal, Over and Pressed states a button image can be in.
 */
namespace QualaZo.Common.Utilities.Gui
{
    public enum ImageState
    {
        Normal,
        Over,
        Pressed,
    }
}

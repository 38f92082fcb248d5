/*
 * Maps a null or empty string to null and returns any other string unchanged.
 */
namespace Lantedor.QualaZo.Patroller.Core.Extension
{
    public static class StringExtensions
    {
        public static object NullIfEmpty(this string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}

/*
 * Declares a sealed provider type that has no members.
 */
namespace Lantedor.QualaZo.Patroller.Mapping.Providers
{
    public sealed class ZonesMapObjectProvider
    {
    }
}

/*
 * Callback signature carrying the zone provider as source plus a parsed flag.
 */
namespace Lantedor.QualaZo.Common.Communication
{
  public delegate void PermitFileParsedDelegate(IZoneProvider source, bool parsed);
}

/*
 * Signature for a callback that receives only the sending polygons selector, without event
 * arguments.
 */
namespace Lantedor.QualaZo.Common.Communication
{
  public delegate void InPolygonsChangedEventHandler(IPolygonsSelector sender);
}

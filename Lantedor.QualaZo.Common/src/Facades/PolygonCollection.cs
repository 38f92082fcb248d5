using System.Collections.Generic;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Areas a query is limited to.
    /// </summary>
    public class PolygonCollection : List<Polygon2D>
    {
    }
}

/*
 * Passes the map type and patroller context to the layer, view and adapter builders that take an
 * IMapContext.
 */
using System;

namespace Lantedor.QualaZo.Common.Facades
{
    public interface IMapContext
    {
        Guid MapType { get; }
        IPatrollerContext PatrollerContext { get; }
    }
}

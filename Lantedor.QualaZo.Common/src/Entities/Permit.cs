/*
 * Names a permit by id and holds its distance from the patroller.
 */
using System;

namespace Lantedor.QualaZo.Common.Entities
{
    public class Permit : IHaveDistanceFromPatroller
    {
        public string Name { get; set; }

        public Guid UniqueId { get; set; }

        public double DistanceFromPatroller { get; set; }
    }
}

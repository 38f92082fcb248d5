/*
 * Builds a tire-photo lookup from one read, copying its Id into VehicleId and its ZoneFullname
 * into ZoneName. Guard rejects a null read, and both values are fixed after construction.
 */
using System;
using Lantedor.QualaZo.Common.Facades;
namespace Lantedor.QualaZo.Patroller.Common.Query
{
	public sealed class TireImagesQuery : ITireImagesQuery, IQuery
	{
		public Guid VehicleId { get; private set; }

		public string ZoneName { get; private set; }

		public TireImagesQuery(Read read)
		{
			Guard.ArgumentNotNull(read, "read");
			VehicleId = read.Id;
			ZoneName = read.ZoneFullname;
		}
	}
}

/*
 * Describes one WMS layer parsed from a capabilities document, with its nested layers, extents and
 * flags, and gives each instance a fresh random Id. The provider configuration reads these objects
 * to pick a common CRS and toggles IsVisible to decide which names go into map requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Mapping.Engine.GreatMaps.Providers.Wms
{
	public sealed class WmsLayerInfo
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public string Title { get; set; }
		public List<string> SpatialReferences { get; set; }
		public bool Queryable { get; set; }
		public bool Cascaded { get; set; }
		public bool Opaque { get; set; }
		public WmsBoundingBox BoundingBox { get; set; }
		public WmsGeoBoundingBox GeoBoundingBox { get; set; }
		public bool IsVisible { get; set; }
		public List<WmsLayerInfo> ChildrenLayers { get; set; }

		public WmsLayerInfo() => Id = Guid.NewGuid();

		/// <summary>
		/// True only when the projected box equals the geographic box with X paired to latitude and
		/// Y to longitude; no finite difference below double.Epsilon is nonzero, so this is exact
		/// equality. Gives false if either box is missing.
		/// </summary>
		public bool Inversed()
		{
			if (BoundingBox == null || GeoBoundingBox == null)
			{
				return false;
			}

			return Math.Abs(BoundingBox.MinX - GeoBoundingBox.SouthBoundLatitude) < double.Epsilon &&
				Math.Abs(BoundingBox.MaxX - GeoBoundingBox.NorthBoundLatitude) < double.Epsilon &&
				Math.Abs(BoundingBox.MinY - GeoBoundingBox.WestBoundLongitude) < double.Epsilon &&
				Math.Abs(BoundingBox.MaxY - GeoBoundingBox.EastBoundLongitude) < double.Epsilon;
		}

		/// <summary>
		/// Uses the distinct union of the direct children's lists when this layer lists none; e.g.
		/// children [A,B] and [B,C] give [A,B,C]. A non-empty own list is returned as the same
		/// object.
		/// </summary>
		public List<string> GetSpatialReferences()
		{
			if (SpatialReferences != null && SpatialReferences.Any())
			{
				return SpatialReferences;
			}

			if (ChildrenLayers != null && ChildrenLayers.Any())
			{
				// Children with a null SpatialReferences list are skipped.
				return ChildrenLayers.Select(i => i.SpatialReferences).Where(i => i != null).SelectMany(i => i).Distinct().ToList();
			}

			return new List<string>();
		}
	}
}

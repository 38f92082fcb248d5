using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Lantedor.QualaZo.Common.Entities
{
    [Serializable]
    public sealed class NamedPolygon2DCollection : Collection<NamedPolygon2D>
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public NamedPolygon2DCollection()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public NamedPolygon2DCollection(IList<NamedPolygon2D> polygonList)
            : base(polygonList)
        {
        }

        /// <summary>
        /// Get a NamePolygon by there name
        /// </summary>
        /// <param name="pName">Name of the NamePolygon</param>
        /// <returns>A NamedPolygon2D or null</returns>
        public NamedPolygon2D Get(string pName)
        {
            NamedPolygon2D polygon = TryGet(pName);
            if (polygon != null)
                return polygon;

            // Unlike TryGet, a missing name throws instead of returning null.
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid name {0}.", pName));
        }

        /// <summary>
        /// Get a NamePolygon by there unique id
        /// </summary>
        /// <param name="id">Id of the NamePolygon</param>
        /// <returns>A NamedPolygon2D or null</returns>
        public NamedPolygon2D GetById(Guid id)
        {
            // Compares string forms, which gives the same result as comparing the Guids directly.
            var matchingPolygons = this.Where(p => p.UniqueId.ToString() == id.ToString());

            // Returns the first match; later polygons with the same id are never reached.
            foreach (var namedPolygon2D in matchingPolygons)
                return namedPolygon2D;

            return null;
        }

        /// <summary>
        /// Get all polygon with the same zone.
        /// </summary>
        public NamedPolygon2DCollection GetPolygons(Zone pZone)
        {
            NamedPolygon2DCollection polygonCollection = new NamedPolygon2DCollection();

            foreach (NamedPolygon2D polygon in this)
            {
                // Matches by zone name, not UniqueId, so different zones sharing a name are
                // grouped together; a null pZone throws.
                if (polygon.Zone != null && polygon.Zone.Name == pZone.Name)
                {
                    polygonCollection.Add(polygon);
                }
            }

            return polygonCollection;
        }

        /// <summary>
        /// Get a NamePolygon by there name
        /// </summary>
        /// <param name="pName">Name of the NamePolygon</param>
        /// <returns>A NamedPolygon2D or null</returns>
        public NamedPolygon2D TryGet(string pName)
        {
            // A null or empty name throws instead of returning null.
            if (string.IsNullOrEmpty(pName))
                throw new ArgumentException("String cannot be null or empty");

            foreach (NamedPolygon2D polygon in this)
            {
                // Case-sensitive ordinal match; the first polygon with the name wins.
                if (pName == polygon.Name)
                    return polygon;
            }

            return null;
        }
    }
}

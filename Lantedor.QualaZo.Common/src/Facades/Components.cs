using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// These are fixed identifiers for the map components. Any code that looks a component up by ID
    /// depends on these values never changing.
    /// </summary>
    public static class Components
    {
        /// <summary>
        /// The ID assigned to the MapObjectProvider class.
        /// </summary>
        public static readonly Guid MapObjectProvider = new Guid("{188553BB-C602-4CAB-8DB1-D22CDF5E0CB0}");

        /// <summary>
        /// The ID assigned to the MapObjectViewBuilder class.
        /// </summary>
        public static readonly Guid MapObjectViewBuilder = new Guid("{E464AB4D-ADEA-4782-8D1A-ACCF808296A6}");

        /// <summary>
        /// The ID assigned to the MapLayerBuilder class.
        /// </summary>
        public static readonly Guid MapLayerBuilder = new Guid("{471FE9A1-00D7-4569-A84E-AA08DDAF040C}");
    }
}

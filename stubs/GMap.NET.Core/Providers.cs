// Stand-in for GMap.NET.Core map providers and the tile manager. The tile servers and the tile
// cache are a host, so these only hold the settings the map engine gives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
        public static LanguageType Language { get; set; }

        public static IWebProxy WebProxy { get; set; }

        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class GoogleMapProvider : GMapProvider
    {
        public override Guid Id { get; } = new Guid("C7C9A979-0067-4B42-AC92-FD063ED41083");

        public override string Name
        {
            get { return "GoogleMap"; }
        }
    }

    public abstract class BingMapProviderBase : GMapProvider
    {
        public string ClientKey { get; set; }
    }

    public class BingMapProvider : BingMapProviderBase
    {
        public override Guid Id { get; } = new Guid("407B3F3C-AB17-4130-A876-5BD28C81B63B");

        public override string Name
        {
            get { return "BingMap"; }
        }
    }

    public class BingSatelliteMapProvider : BingMapProviderBase
    {
        public override Guid Id { get; } = new Guid("FAA0886F-1840-4F71-9FA3-EFF7F05D46B8");

        public override string Name
        {
            get { return "BingSatelliteMap"; }
        }
    }

    public static class GMapProviders
    {
        public static readonly GoogleMapProvider GoogleMap = new GoogleMapProvider();
        public static readonly BingMapProvider BingMap = new BingMapProvider();
        public static readonly BingSatelliteMapProvider BingSatelliteMap = new BingSatelliteMapProvider();

        public static readonly List<GMapProvider> List = new List<GMapProvider> { GoogleMap, BingMap, BingSatelliteMap };
    }
}

namespace GMap.NET
{
    /// <summary>Tile manager: access mode and cache import. No tiles are fetched or cached.</summary>
    public class GMaps
    {
        public static readonly GMaps Instance = new GMaps();

        public AccessMode Mode { get; set; } = AccessMode.ServerAndCache;

        public void CancelTileCaching()
        {
        }

        /// <summary>True when the cache file exists; nothing is read from it.</summary>
        public bool ImportFromGMDB(string file)
        {
            return !string.IsNullOrEmpty(file) && File.Exists(file);
        }
    }
}

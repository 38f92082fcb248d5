using NaturalSort.Extension;
using System;
using System.Linq;

namespace Lantedor.Mapping.Engine.GreatMaps.Providers.Wms
{
    /// <summary>
    /// Chooses 1.3.0 names for version 1.3.0 or newer and 1.1.1 names for anything older.
    /// </summary>
    internal sealed class WmsVersionAdapter
    {
		private readonly WmsVersion m_version;

        public WmsVersionAdapter(string version)
		{
			var comparer = StringComparison.Ordinal.WithNaturalSort();
			var compareResult = comparer.Compare(version, "1.3.0");
			if (compareResult == 0 || compareResult > 0)
			{
				m_version = WmsVersion.V130;
			}
			else if (compareResult < 0)
			{
				m_version = WmsVersion.V111;
			}
		}

		/// <summary>
		/// A single attribute with Version Independent applies to every version. With several attributes,
		/// the one matching this version wins; no match gives an empty name, which the builder then
		/// skips.
		/// </summary>
		public string GetKey(WmsKey key)
		{
			var attributes = EnumHelper.GetAttributesOfType<WmsValueAttribute>(key);
			if (attributes != null && attributes.Any())
			{
				if (attributes.Length == 1 && attributes[0].Version == WmsVersion.Independent)
				{
					return attributes[0].Key;
				}
				else if(attributes.Length > 1)
				{
					var versionAttribute = attributes.FirstOrDefault(i => i.Version == m_version);
					if(versionAttribute == null)
					{
						return string.Empty;
					}
					return versionAttribute.Key;
				}
			}

			return string.Empty;
		}
	}
}

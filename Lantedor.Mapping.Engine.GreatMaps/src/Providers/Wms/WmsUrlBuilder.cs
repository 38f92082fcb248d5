/*
 * Builds a WMS request URL by appending key=value pairs to a base URL, using ? for the first pair
 * when the URL has none and & otherwise. Parameter names come from WmsVersionAdapter, which reads
 * the WmsValueAttribute entries on each WmsKey for the server's version; a key with no name for
 * that version is skipped.
 */
using System;

namespace Lantedor.Mapping.Engine.GreatMaps.Providers.Wms
{
	public sealed class WmsUrlBuilder
	{
		private readonly WmsVersionAdapter m_adapter;
		private string m_url;

		public WmsUrlBuilder(string baseUrl, string version)
		{
			m_url = baseUrl;
			m_adapter = new WmsVersionAdapter(version);
		}

		public WmsUrlBuilder AddParam(WmsKey key, string value)
		{
			var paramSeparator = "?";
			if (m_url.Contains("?"))
			{
				paramSeparator = "&";
			}

			var urlKey = m_adapter.GetKey(key);
			if (!string.IsNullOrEmpty(urlKey))
			{
				m_url += paramSeparator + urlKey + "=" + value;
			}

			return this;
		}

		public WmsUrlBuilder AddNonEmptyParam(WmsKey key, string value) => string.IsNullOrEmpty(value)
			? this
			: AddParam(key, value);

		public string GetUrl() => m_url;
	}

	/// <summary>
	/// AllowMultiple lets one WmsKey member carry one name per WMS version.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class WmsValueAttribute : Attribute
	{
		public WmsVersion Version { get; set; }
		public string Key { get; set; }

		public WmsValueAttribute(WmsVersion version, string key)
		{
			Version = version;
			Key = key;
		}
	}
}

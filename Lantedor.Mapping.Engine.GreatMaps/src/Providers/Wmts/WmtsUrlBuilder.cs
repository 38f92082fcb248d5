/*
 * Builds a WMTS request URL the same way as the WMS builder, appending key=value pairs with ? or
 * &. Each WmtsKey name comes from its WmtsValueAttribute with no version lookup, and a key lacking
 * the attribute gets an empty name and is left out.
 */
using System;

namespace Lantedor.Mapping.Engine.GreatMaps.Providers.Wmts
{
	public class WmtsUrlBuilder
	{
		private string m_url;

		public WmtsUrlBuilder(string baseUrl, string version) => m_url = baseUrl;

		public WmtsUrlBuilder AddParam(WmtsKey key, string value)
		{
			var paramSeparator = "?";
			if (m_url.Contains("?"))
			{
				paramSeparator = "&";
			}

			var urlKey = GetKey(key);
			if (!string.IsNullOrEmpty(urlKey))
			{
				m_url += paramSeparator + urlKey + "=" + value;
			}

			return this;
		}

		public WmtsUrlBuilder AddNonEmptyParam(WmtsKey key, string value) =>
			string.IsNullOrEmpty(value) ? this : AddParam(key, value);

		public string GetUrl() => m_url;

		private string GetKey(WmtsKey key)
		{
			var attribute = EnumHelper.GetAttributeOfType<WmtsValueAttribute>(key);
			return attribute != null ? attribute.Key : string.Empty;
		}
	}

	/// <summary>
	/// Holds the query-string name written for one WmtsKey member.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class WmtsValueAttribute : Attribute
	{
		public string Key { get; }

		public WmtsValueAttribute(string key) => Key = key;
	}
}

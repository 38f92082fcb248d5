using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.CurbSense.Entities;
using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.QualaZo.CurbSense.Interfaces;

using Newtonsoft.Json;

namespace Lantedor.QualaZo.CurbSense.Implementations
{
	/// <summary>
	/// Proxy for the API to discover information about the CurbSense service.
	/// </summary>
	public class DiscoveryProxy : IDeploymentRegionDiscovery, IServiceUrlsDiscovery
	{
		#region Fields / Properties

		/// <summary>
		/// Diagnostic source.
		/// </summary>
		public const string SourceName = "CurbSense";

		/// <summary>
		/// Default value for 'APIM' function key.
		/// </summary>
		private const string OfficialFunctionKey = "<function-key>";

		/// <summary>
		/// Options.
		/// </summary>
		public ServiceOptions Options { get; }

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="options"></param>
		public DiscoveryProxy(ServiceOptions options)
		{
			Options = options;
		}

		#region Internal

		/// <summary>
		/// Gets the list of deployment regions for the CurbSense cloud service.
		/// The list of region is specific to the API region, but these regions can be used for all the other APIs
		/// (status, usage, history, etc.). Each API url will include a 'regionId' query parameter where this region id
		/// can be used.
		/// </summary>
		/// <returns>List of deployment regions.</returns>
		public async Task<List<DeploymentRegion>> GetRegionsAsync(FeatureId featureId, CancellationToken cancellationToken = default)
		{
			var helper = new LocalizedHttpCall(Options.Culture); // Configure the calls to use an authorized client with the option default localization.
			var requestUri = Options.DiscoveryServiceUrl;
			// The key is sent only when the environment is not the enum's default value; the
			// default environment gets a null key.
			var apiKey = Options.Environment != default(DeploymentEnvironment) ? OfficialFunctionKey : null;


			var json = await helper.GetJsonAsync(requestUri, apiKey, cancellationToken).ConfigureAwait(false);
			if (!string.IsNullOrEmpty(json))
			{
				return ParseRegions(json, featureId);
			}

			// An empty response gives an empty list, so callers cannot tell "no response" apart
			// from "no region offers this feature".
			return new List<DeploymentRegion>();
		}

		/// <summary>
		/// Gets the API endpoints for a specific regions and feature.
		/// </summary>
		/// <param name="regionId">The unique identifier of the deployment region to use.</param>
		/// <param name="featureId"></param>
		/// <param name="cancellationToken"></param>
		/// <returns>API endpoints for the requested region and feature.</returns>
		public async Task<ServiceUrls> GetUrlsAsync(string regionId, FeatureId featureId, CancellationToken cancellationToken = default)
		{
			var helper = new LocalizedHttpCall(Options.Culture); // Configure the calls to use an authorized client with the option default localization.
			var requestUri = Options.GetDiscoveryServiceQueryRegionUrl(regionId, featureId);
			var apiKey = Options.Environment != default(DeploymentEnvironment) ? OfficialFunctionKey : null;


			var json = await helper.GetJsonAsync(requestUri, apiKey, cancellationToken).ConfigureAwait(false);
			if (!string.IsNullOrEmpty(json))
			{
				return ParseEndpoints(json);
			}

			// An empty response yields both addresses as empty strings rather than null, so
			// callers test for empty, not null.
			return new ServiceUrls(string.Empty, string.Empty);
		}

		/// <summary>
		/// Parses the Json regions returned by the cloud service.
		/// </summary>
		/// <param name="jsonRegions"></param>
		/// <param name="featureId"></param>
		/// <returns></returns>
		private List<DeploymentRegion> ParseRegions(string jsonRegions, FeatureId featureId)
		{
			var regions = new List<DeploymentRegion>();
			var featureKey = featureId.ToText();
			
			// The response is read as a JSON array of region objects; a null result (for example
			// from the literal "null") returns an empty list.
			dynamic data = JsonConvert.DeserializeObject(jsonRegions);
			if (data != null)
			{
				MessageManager.This.PostInfo(SourceName, $"Parsing {data.Count} JSON regions for feature '{featureKey}'");
				for (int i = 0; i < data.Count; ++i)
				{
					// Regions with no featureIds list are skipped, never matched.
					if (data[i].featureIds != null)
					{
						bool found = false;
						for (int j = 0; j < data[i].featureIds.Count; ++j)
						{
							// Feature ids are compared against the feature's text form, so the
							// match depends on ToText producing the same spelling the service
							// uses.
							if (data[i].featureIds[j] == featureKey)
							{
								found = true;
								break;
							}
						}

						// A region is added once even if its featureIds list repeats the key,
						// because the inner loop stops at the first match.
						if (found)
						{
							string id = data[i].regionId;
							string name = data[i].regionName;
							var region = new DeploymentRegion(id, name);
							regions.Add(region);
							MessageManager.This.PostInfo(SourceName, $"Found region '{name}' (id='{id}')");
						}
					}
				}
			}

			return regions;
		}

		/// <summary>
		/// Parses the Json endpoints returned by the cloud service.
		/// </summary>
		/// <param name="jsonEndpoints"></param>
		/// <returns></returns>
		private ServiceUrls ParseEndpoints(string jsonEndpoints)
		{
			var httpUrl = string.Empty;
			var authUrl = string.Empty;

			dynamic data = JsonConvert.DeserializeObject(jsonEndpoints);
			if (data != null)
			{
				for (int i = 0; i < data.Count; ++i)
				{
					dynamic item = data[i];
					var endpointId = (string)item.endpointId;

					// Unknown endpoint ids are ignored; when an id appears more than once, the
					// last url wins.
					switch (endpointId)
					{
						case "PATG":
							httpUrl = (string)item.url;
							break;
						case "STS":
							authUrl = (string)item.url;
							break;
					}
				}
			}

			// The auth address goes first and the HTTP address second; swapping the arguments
			// silently exchanges the two addresses.
			return new ServiceUrls(authUrl, httpUrl);
		}

		#endregion
	}
}

using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common.Infrastructure.Exceptions;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;

namespace Lantedor.QualaZo.Common.ServiceProvider;

/// <summary>
/// Class to manage the Services provided by the server.
/// </summary>
public static class QualazoServices
{
	#region Fields

	/// <summary>
	/// A single static list is shared by every caller and is not locked here.
	/// </summary>
	private static readonly List<IService> AvailableServices = new List<IService>();

	#endregion //Fields

	/// <summary>
	/// Clears this instance.
	/// </summary>
	public static void Clear()
	{
		//Iterate in the oposite order to dispose the available services
		for (int i = AvailableServices.Count - 1; i >= 0; i--)
		{
			// Services are disposed in reverse order of registration, so later services go first.
			AvailableServices[i].Dispose();
		}

		// The list is emptied after disposing, so a Dispose that throws leaves every entry in
		// place.
		AvailableServices.Clear();
	}

	/// <summary>
	/// Returns a Service through QualazoServices.
	/// </summary>
	/// <typeparam name="T">The instance (or derived type) of an IService.</typeparam>
	/// <returns>The instance (or derived) type.</returns>
	/// <exception cref="Lantedor.QualaZo.Common.Infrastructure.Exceptions.ServiceProviderException">Thrown when instance (or derived) type is not found.</exception>
	public static T Get<T>() where T : class
	{
		// The first registered match wins when several services fit T, including derived types.
		var service = AvailableServices.OfType<T>().FirstOrDefault();
		if (service == null)
		{
			throw new ServiceProviderException(typeof(T).Name);
		}

		return service;
	}

	/// <summary>
	/// Initializes the Service Provider with the specified services.
	/// </summary>
	/// <param name="services">The services that need to be made available through the Service Provider.</param>
	public static void Initialize(params IService[] services)
	{
		// Existing services are disposed before the new set is added.
		Clear();

		AvailableServices.AddRange(services);

		//Initialize allows services to find other services and perform initialisation.
		foreach (var service in AvailableServices)
		{
			// Every service finishes Initializing before any gets Initialized, so services can
			// look each other up in the first pass.
			service.Initializing();
		}

		//Initialized allows services to initialize and start doing work.
		foreach (var service in AvailableServices)
		{
			service.Initialized();
		}
	}

	/// <summary>
	/// Register a new service.
	/// </summary>
	/// <param name="service"></param>
	public static void Register(IService service)
	{
		// Null is ignored, and a duplicate is not checked for and would be added again.
		if (service == null) return;

		AvailableServices.Add(service);
		// A service added later runs both steps right away, without the two-pass ordering
		// Initialize gives.
		service.Initializing();
		service.Initialized();
	}

	/// <summary>
	/// Attempts to return a Service through QualazoServices.
	/// </summary>
	/// <typeparam name="T">The instance (or derived type) of an IService.</typeparam>
	/// <returns>The instance (or derived) type or <c>null</c> if no instance was found.</returns>
	public static T TryGet<T>() where T : class
	{
		// Gives null instead of throwing when nothing matches.
		return AvailableServices.OfType<T>().FirstOrDefault();
	}
}

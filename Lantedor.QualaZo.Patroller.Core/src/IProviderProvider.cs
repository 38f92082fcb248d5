/*
 * Central hub that hands out the shared providers, adapters, validators and database access the
 * patroller uses, so components take these instances from one service. AddToEventHubs and
 * RemoveFromEventHubs attach an object to the hubs' events and detach it again. The hub also
 * relays connection changes to every provider, connects the unit to the selected gateway, reports
 * the weather control setting used by GPS, and looks up plate list schemas by id.
 */
using System;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.Mapping.Interface;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;
using Lantedor.QualaZo.Common.Addins.Contexts;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.Patroller.Core
{
    public interface IProviderProvider : IService
    {
        #region Fields

        ICameraImageProvider CameraImageProvider { get; }

        IDatabaseInterop DatabaseInterop { get; }

        IDatabaseProvider DatabaseProvider { get; }

        IHitProvider HitProvider { get; }

        IHitValidator HitValidator { get; }

        /// <summary>
        /// IImmAdapter also implements ILicensePlateProvider, IVehicleProvider and
        /// ICameraImageProvider, so one adapter object can serve the matching properties here as
        /// well.
        /// </summary>
        IImmAdapter ImmAdapter { get; }

        ILicensePlateProvider LicensePlateProvider { get; }

        ILiveAdapter LiveAdapter { get; }

        IMapGeodecoder MapGeodecoder { get; }

        IOffloadProvider OffloadProvider { get; }

        ReadsManager ReadsManager { get; }

        IBaseContextValidator ServerContextValidator { get; }

        ISystemInfoProvider SystemInfoProvider { get; }

        IUnitProvider UnitProvider { get; }

        IUnitStateProvider UnitStateProvider { get; }

        IUserProvider UserProvider { get; }

        IVehicleProvider VehicleProvider { get; }

        IVehicleValidator VehicleValidator { get; }

        IZoneProvider ZoneProvider { get; }

        #endregion

        /// <summary>
        /// Typed as object, so any instance can be passed; each add must be paired with
        /// RemoveFromEventHubs for the same object, or it stays attached to the hubs.
        /// </summary>
        void AddToEventHubs(object obj);
        void RemoveFromEventHubs(object obj);

        /// <summary>
        /// Current Weather Control Setting. Used by GPS
        /// </summary>
        Common.Enumerations.WeatherControlType CurrentWeatherControlSetting { get; }

        /// <summary>
        /// Notify all providers that the connection changed
        /// </summary>
        void AlertConnectionChanged();

        /// <summary>
        /// Connects the unit to the selected gateway.(Used when server unaware of unit type)
        /// </summary>
        void ConnectUnitToGateway();

        /// <summary>
        /// Gets the plate list properties.
        /// </summary>
        /// <param name="uniqueId">The plate list pid .</param>
        /// <returns>Plate list schema</returns>
        PlateListSchema GetPlateListProperties(Guid uniqueId);
    }
}

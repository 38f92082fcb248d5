using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using QualaZo.Common.Objects.PlateReader.Service.Interface;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;

namespace Lantedor.QualaZo.Common.Imaging
{
    /// <summary>
    /// Collects events from the connected plate readers; dispose it to release every plate reader
    /// connection.
    /// </summary>
    public interface IPlateEventAccumulator : IDisposable
    {
        List<PlateReaderServiceExtended> PlateReaders { get; }

        event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        event EventHandler<TireImageEventArgs> NewTireImageReceived;

        /// <summary>
        /// Asked whether a tire image taken at the given time for the given name should be kept.
        /// </summary>
        event Func<DateTime, string, bool> IsTireImageNeededDelegate;

        /// <summary>
        /// Call before StartPlateReaderConnections so connections are set up for the right
        /// application type.
        /// </summary>
        void Initialize(ApplicationType applicationType);

        event EventHandler<LicensePlateReaderServiceChangedEventArgs> LicensePlateChanged;
        /// <summary>
        /// Adds a connection to the Plate Reader Service of a connected Plate Reader
        /// </summary>
        /// <param name="host">The host.</param>
        /// <returns></returns>
        PlateReaderServiceExtended AddPlateReader(String host);

        /// <summary>
        /// Disconnects from the service and cleanly releases the resources it has used
        /// </summary>
        /// <param name="plateReader">The plate reader.</param>
        void RemovePlateReader(PlateReaderServiceExtended plateReader);


        /// <summary>
        /// Returns the connection string used to reach the given plate reader.
        /// </summary>
        string GetConnectionString(PlateReaderServiceExtended source);

        void StartPlateReaderConnections();
    }
}

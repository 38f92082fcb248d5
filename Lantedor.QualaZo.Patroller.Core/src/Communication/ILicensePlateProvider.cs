/*
 * Source side of plate reads: it registers ILicensePlateListener objects through IProvider, raises
 * m_licensePlateChanged when a full plate has been read, and exposes the latest plate through
 * LicensePlate, which may be unavailable.
 */
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    public interface ILicensePlateProvider : IProvider<ILicensePlateListener>
    {
        /// <summary>
        /// Fires when a full license plate has been read. This event
        /// includes the license plate number as well as the country and/or
        /// state information.
        /// </summary>
        event ProviderEventArgsDelegate<ILicensePlateProvider, LicensePlateEventArgs> m_licensePlateChanged;
        
        /// <summary>
        /// Gets the license plate information if available
        /// </summary>
        PlateReaderServiceLicensePlate LicensePlate { get; }
    }
}

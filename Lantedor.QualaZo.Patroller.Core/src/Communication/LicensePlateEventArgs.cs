using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    /// <summary>
    /// <see cref="LicensePlateEventArgs"/> associates a <see cref="PlateReaderServiceLicensePlate"/> instance
    /// with the time elapsed since the GNSS receiver has got a fix.
    /// </summary>
    [Serializable]
    public sealed class LicensePlateEventArgs : EventArgs
    {
        /// <summary>
        /// The underlying <see cref="PlateReaderServiceLicensePlate"/> instance.
        /// </summary>
        public PlateReaderServiceLicensePlate LicensePlate { get; private set; }

        /// <summary>
        /// The GNSS device has a fix since <see cref="AssociatedGnssTimeDelta"/> as of the start of the capture.
        /// If this time span is negative, then the GNSS device did not have a fix at the beginning of the capture.
        /// </summary>
        public TimeSpan AssociatedGnssTimeDelta { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicensePlateEventArgs"/> class.
        /// </summary>
        /// <param name="licensePlate">The underlying <see cref="PlateReaderServiceLicensePlate"/> instance.</param>
        /// <param name="associatedGnssTimeDelta">Time span since this instance has a GNSS fix.</param>
        public LicensePlateEventArgs(PlateReaderServiceLicensePlate licensePlate, TimeSpan associatedGnssTimeDelta)
        {
            LicensePlate = licensePlate;
            // Negative values are allowed and mean no GNSS fix when the capture started.
            AssociatedGnssTimeDelta = associatedGnssTimeDelta;
        }
    }
}

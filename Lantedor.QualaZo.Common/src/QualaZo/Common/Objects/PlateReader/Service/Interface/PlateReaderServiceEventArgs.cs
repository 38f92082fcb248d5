using System;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;

namespace QualaZo.Common.Objects.PlateReader.Service.Interface
{
    /// <summary>
    /// The plate reader reported a new best plate.
    /// </summary>
    public class LicensePlateReaderServiceChangedEventArgs : EventArgs
    {
        public LicensePlateReaderServiceChangedEventArgs(PlateReaderServiceLicensePlate bestPlate)
        {
            BestPlate = bestPlate;
        }

        public PlateReaderServiceLicensePlate BestPlate { get; private set; }

        public PlateReaderServiceLicensePlate LicensePlate
        {
            get { return BestPlate; }
        }
    }

    /// <summary>
    /// The plate reader sent a tire image; SourceUrl tells which reader it came from.
    /// </summary>
    public class TireImageEventArgs : EventArgs
    {
        public TireImageEventArgs(A tireImage)
        {
            TireImage = tireImage;
        }

        public A TireImage { get; private set; }

        public string SourceUrl { get; set; }

        public string PlateReaderName
        {
            get { return SourceUrl; }
        }
    }

    /// <summary>
    /// A read captured by hand (or an automatic read handled the same way) whose odometry is
    /// computed later: the time it was received, the time the camera took it, and the odometry
    /// once known (NaN until then).
    /// </summary>
    public class PlateReaderServiceManualLicensePlate : PlateReaderServiceLicensePlate
    {
        public PlateReaderServiceManualLicensePlate(DateTime originalTimeStamp, DateTime timestampManual, string plateNumber, string lprCameraName, string contextCameraName, double odometry)
        {
            OriginalTimeStamp = originalTimeStamp;
            TimestampManual = timestampManual;
            Timestamp = timestampManual;
            LprRead = plateNumber;
            LprCameraName = lprCameraName;
            ContextCameraName = contextCameraName;
            Odometry = odometry;
        }

        public DateTime OriginalTimeStamp { get; private set; }

        public DateTime TimestampManual { get; private set; }

        public string PlateNumber
        {
            get { return LprRead; }
        }

        public double Odometry { get; set; }
    }
}

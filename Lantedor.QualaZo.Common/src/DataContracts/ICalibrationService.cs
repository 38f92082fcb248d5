/*
 * WCF service contract that accepts raw calibration bytes, either alone or together with a camera
 * index and serial number.
 */
using System.ServiceModel;

namespace Lantedor.QualaZo.Common.DataContracts
{
    [ServiceContract(Namespace = "http://plates.example",
                     Name = "CalibrationService")]
    public interface ICalibrationService
    {
        [OperationContract]
        void SetCalibrationData(byte[] data);

        [OperationContract]
        void SetSerialNumberAndCalibrationData(int cameraIndex, string serialNumber, byte[] data);
    }
}

// ReSharper disable ClassNeverInstantiated.Global
// ReSharper disable UnusedType.Global

using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Services;

namespace QualaZo.Common.Objects.PlateReader.Service.Interface
{
    /// <summary>
    /// Interface for the calibration service.
    /// </summary>
    [ServiceContract(Name = "CalibrationService", Namespace = "http://lpr.example")]
    public interface ICalibrationService
    {
        /// <summary>
        /// Sets the calibration data of a camera (XML file content as an array of bytes).
        ///
        /// Note: The camera index 0 on the service side is mapped to the first lpr camera found in the calibration data, not the lpr index 0.
        ///
        /// Note2: All cameras must be defined in the calibration data, otherwise a fault exception will be thrown
        ///
        /// </summary>
        /// <param name="data">Calibration data as a byte array.</param>
        [OperationContract]
        void SetCalibrationData(byte[] data); // 装置の補正データ（XMLファイルの内容をバイト配列として格納）を設定します。

        /// <summary>
        /// Sets the camera serial number and the calibration data (XML file content as an array of bytes)
        /// </summary>
        /// <param name="cameraIndex">The camera index.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="data">The calibration data.</param>
        [OperationContract]
        void SetSerialNumberAndCalibrationData(int cameraIndex, string serialNumber, byte[] data);
    }

    /// <summary>
    /// Camera purpose type.
    /// </summary>
    [DataContract(Name = "CameraPurposeType")]
    public enum PlateReaderServiceCameraPurposeType
    {
        /// <summary>
        /// Lpr type: capture and interpret license plates
        /// </summary>
        [EnumMember]
        Lpr = 0,

        /// <summary>
        /// Tire type: capture and interpret tire valves
        /// </summary>
        [EnumMember]
        Tire = 1,

        /// <summary>
        /// Context camera
        /// </summary>
        [EnumMember]
        Context = 2,

        /// <summary>
        /// Context and License plates
        /// </summary>
        [EnumMember]
        ContextLpr = 3,
    }

    /// <summary>
    /// Pixel average type.
    /// </summary>
    [DataContract(Name = "PixelAverageType")]
    public enum PlateReaderServicePixelAverageType
    {
        /// <summary>
        /// Whole image.
        /// </summary>
        [EnumMember]
        Image = 0,

        /// <summary>
        /// License plate ROI.
        /// </summary>
        [EnumMember]
        Plate = 1
    }

    /// <summary>
    /// LPR Associated Type
    /// </summary>
    [DataContract(Name = "LprAssociatedType")]
    public enum PlateReaderServiceLprAssociatedType
    {
        /// <summary>
        /// LPR associated with a context camera
        /// </summary>
        [EnumMember]
        Context,

        /// <summary>
        /// LPR associated with a tire camera
        /// </summary>
        [EnumMember]
        Tire,
    }

    /// <summary>
    /// WCF serializes this enum under the contract name RateType, not the C# type name. No
    /// Namespace is set, so the contract namespace is taken from the CLR namespace. Each EnumMember
    /// has no Value, so it is sent as its member name; renaming Attempted, Frame or Read breaks the
    /// other end. Reordering the members only changes their implicit in-process numbers 0, 1 and 2.
    /// A value that the other side's contract does not list fails deserialization, so a new member
    /// needs both ends updated.
    /// </summary>
    [DataContract(Name = "RateType")]
    public enum PlateReaderServiceRateType
    {
        /// <summary>
        /// Attempted rate.
        /// </summary>
        [EnumMember]
        Attempted,

        /// <summary>
        /// Frame rate.
        /// </summary>
        [EnumMember]
        Frame,

        /// <summary>
        /// Read rate.
        /// </summary>
        [EnumMember]
        Read
    }

    /// <summary>
    /// Reader Connection State
    /// </summary>
    [DataContract(Name = "ConnectionState")]
    public enum ConnectionState
    {
        /// <summary>
        /// Unknown state
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// The System Host is connected to the Reader
        /// </summary>
        [EnumMember]
        Connected = 1,

        /// <summary>
        /// The System Host is not connected to the Reader
        /// </summary>
        [EnumMember]
        NotConnected = 2
    }
}

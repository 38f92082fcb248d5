using System;
using System.IO;
using Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.Serialization;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Offload Header
    /// </summary>
    public class OffloadHeader
    {
        /// <summary>
        /// Generic Data Type
        /// </summary>
        public OffloadDataType DataType { get; set; }

        /// <summary>
        /// Encryption Iv
        /// </summary>
        public Byte[] EncryptionIv { get; set; }

        /// <summary>
        /// Encryption Key
        /// </summary>
        public Byte[] EncryptionKey { get; set; }

        /// <summary>
        /// First Event Index Timestamp
        /// </summary>
        public DateTime FirstEvent { get; set; }

        /// <summary>
        /// Hash value
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// Header Info
        /// </summary>
        public HeaderInfo Info { get; set; }

        /// <summary>
        /// Last Event Index Timestamp
        /// </summary>
        public DateTime LastEvent { get; set; }

        /// <summary>
        /// Number of Event Index
        /// </summary>
        public int NumberOfEvents { get; set; }

        /// <summary>
        /// Patroller Info
        /// </summary>
        public PatrollerInfo PatrollerInfo { get; set; }

        /// <summary>
        /// Copy from stream to header.
        /// </summary>
        public void Deserialize(BinaryReader stream, Version version)
        {
            // Field order must match Serialize exactly; the stream has no tags, so any reordering
            // or inserted field breaks every previously written header.
            Hash = SerializationHelper.DeserializeString(stream);
            // The only field whose layout depends on the version the stream was written with.
            PatrollerInfo = PatrollerInfoHelper.Deserialize(stream, version);
            // Enums are stored as Int32, so their numeric values must stay stable; unknown values
            // cast through without checks.
            Info = (HeaderInfo)SerializationHelper.DeserializeInt32(stream);
            DataType = (OffloadDataType)SerializationHelper.DeserializeInt32(stream);
            FirstEvent = SerializationHelper.DeserializeDateTime(stream);
            LastEvent = SerializationHelper.DeserializeDateTime(stream);
            NumberOfEvents = SerializationHelper.DeserializeInt32(stream);
            EncryptionIv = SerializationHelper.DeserializeByteArray(stream);
            EncryptionKey = SerializationHelper.DeserializeByteArray(stream);
        }

        /// <summary>
        /// Copy from header to stream.
        /// </summary>
        public void Serialize(BinaryWriter stream)
        {
            // Writes no version; the reader must be given the version separately.
            SerializationHelper.SerializeString(stream, Hash);
            PatrollerInfoHelper.Serialize(PatrollerInfo, stream);
            SerializationHelper.SerializeInt32(stream, (int)Info);
            SerializationHelper.SerializeInt32(stream, (int)DataType);
            SerializationHelper.SerializeDateTime(stream, FirstEvent);
            SerializationHelper.SerializeDateTime(stream, LastEvent);
            SerializationHelper.SerializeInt32(stream, NumberOfEvents);
            // Written as plain byte arrays along with the rest of the header.
            SerializationHelper.SerializeByteArray(stream, EncryptionIv);
            SerializationHelper.SerializeByteArray(stream, EncryptionKey);
        }
    }
}

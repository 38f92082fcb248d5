using System;
using System.Runtime.Serialization;

namespace QualaZo.Common.Objects.PlateReader.Service.Interface
{
    /// <summary>
    /// A tire image as sent by the plate reader: the pixels (or compressed bytes) and their layout.
    /// </summary>
    [DataContract]
    public class TireRawImage
    {
        [DataMember]
        public byte[] Data { get; set; }

        [DataMember]
        public int Width { get; set; }

        [DataMember]
        public int Height { get; set; }

        [DataMember]
        public int Stride { get; set; }

        [DataMember]
        public bool IsColour { get; set; }

        [DataMember]
        public bool IsCompressed { get; set; }

        [DataMember]
        public DateTime Timestamp { get; set; }
    }
}

namespace Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ComponentFirmwareVersion", Namespace="http://plate-reader.example/201309")]
    public class ComponentFirmwareVersion : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ComponentIdField;
        
        private string ComponentTypeField;
        
        private string IpAddressField;
        
        private bool IsKnownComponentField;
        
        private bool IsVersionAcceptableField;
        
        private string MacAddressField;
        
        private string MinimumVersionField;
        
        private string VersionField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ComponentId {
            get {
                return this.ComponentIdField;
            }
            set {
                this.ComponentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ComponentType {
            get {
                return this.ComponentTypeField;
            }
            set {
                this.ComponentTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IpAddress {
            get {
                return this.IpAddressField;
            }
            set {
                this.IpAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsKnownComponent {
            get {
                return this.IsKnownComponentField;
            }
            set {
                this.IsKnownComponentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsVersionAcceptable {
            get {
                return this.IsVersionAcceptableField;
            }
            set {
                this.IsVersionAcceptableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MacAddress {
            get {
                return this.MacAddressField;
            }
            set {
                this.MacAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MinimumVersion {
            get {
                return this.MinimumVersionField;
            }
            set {
                this.MinimumVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version {
            get {
                return this.VersionField;
            }
            set {
                this.VersionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PlateReaderClient", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader.Service" +
        ".Interface")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ComponentFirmwareVersion[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ComponentFirmwareVersion))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LprAssociatedType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PixelAverageType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RateType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PlateReaderClient[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PlateReaderServiceRawImage))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PlateReaderServiceRawImage.ColourFormatType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ImageResizeParameters))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PlateReaderServiceCameraInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CameraPurposeType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PlateReaderServiceLicensePlate))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(A))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CameraOrientationType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ApplicationType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PlateReaderWatchItems))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, PlateReaderServiceCameraInfo>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(double[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(string[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Size))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Hello))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Extension))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Extension[]))]
    public class PlateReaderClient : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ApplicationType ApplicationField;
        
        private object CallbackField;
        
        private CameraOrientationType CameraOrientationField;
        
        private string ClientNameField;
        
        private int PatrollerSntpPortField;
        
        private string SessionIdField;
        
        private string SourceUrlField;
        
        private System.DateTime StartTimeField;
        
        private string VersionField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ApplicationType Application {
            get {
                return this.ApplicationField;
            }
            set {
                this.ApplicationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public object Callback {
            get {
                return this.CallbackField;
            }
            set {
                this.CallbackField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CameraOrientationType CameraOrientation {
            get {
                return this.CameraOrientationField;
            }
            set {
                this.CameraOrientationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClientName {
            get {
                return this.ClientNameField;
            }
            set {
                this.ClientNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PatrollerSntpPort {
            get {
                return this.PatrollerSntpPortField;
            }
            set {
                this.PatrollerSntpPortField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SessionId {
            get {
                return this.SessionIdField;
            }
            set {
                this.SessionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceUrl {
            get {
                return this.SourceUrlField;
            }
            set {
                this.SourceUrlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                this.StartTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version {
            get {
                return this.VersionField;
            }
            set {
                this.VersionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PlateReaderServiceRawImage", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader.Service" +
        ".Interface")]
    public class PlateReaderServiceRawImage : object, System.Runtime.Serialization.IExtensibleDataObject, Lantedor.QualaZo.Common.Imaging.IImage {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int BitPerPixelField;
        
        private int BytesPerPixelField;
        
        private ColourFormatType ColourFormatField;
        
        private byte[] DataField;
        
        private int ExposureIndexField;
        
        private int HeightField;
        
        private bool IsColourField;
        
        private bool IsCompressedField;
        
        private int SizeField;
        
        private int StrideField;
        
        private System.DateTime TimestampField;
        
        private int WidthField;
        
        private const int MaxGrayValues = 255;
        
        private byte[] m_doubleSize;
        
        private byte[] m_rgb;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BitPerPixel {
            get {
                return this.BitPerPixelField;
            }
            set {
                this.BitPerPixelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BytesPerPixel {
            get {
                return this.BytesPerPixelField;
            }
            set {
                this.BytesPerPixelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ColourFormatType ColourFormat {
            get {
                return this.ColourFormatField;
            }
            set {
                this.ColourFormatField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ExposureIndex {
            get {
                return this.ExposureIndexField;
            }
            set {
                this.ExposureIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Height {
            get {
                return this.HeightField;
            }
            set {
                this.HeightField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsColour {
            get {
                return this.IsColourField;
            }
            set {
                this.IsColourField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCompressed {
            get {
                return this.IsCompressedField;
            }
            set {
                this.IsCompressedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Size {
            get {
                return this.SizeField;
            }
            set {
                this.SizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Stride {
            get {
                return this.StrideField;
            }
            set {
                this.StrideField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Timestamp {
            get {
                return this.TimestampField;
            }
            set {
                this.TimestampField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Width {
            get {
                return this.WidthField;
            }
            set {
                this.WidthField = value;
            }
        }
        
        public void Copy(PlateReaderServiceRawImage source) {
            if (source == null) {
                return;
            }
            this.Initialize(source.Width, source.Height, source.ColourFormat, source.Timestamp);
            if (source.Data != null) {
                if (this.Data == null || this.Data.Length != source.Data.Length) {
                    this.Data = new byte[source.Data.Length];
                }
                System.Buffer.BlockCopy(source.Data, 0, this.Data, 0, source.Data.Length);
            }
            else {
                this.Data = null;
            }
            this.IsCompressed = source.IsCompressed;
            this.ExposureIndex = source.ExposureIndex;
        }
        
        public void SaveImage(string path) {
            if (this.ColourFormat == ColourFormatType.YUYV) {
                PlateReaderServiceRawImage rgbImage = new PlateReaderServiceRawImage();
                rgbImage.Copy(this);
                rgbImage.Data = rgbImage.YUVtoRGB();
                rgbImage.Initialize(rgbImage.Width, rgbImage.Height, ColourFormatType.RGB, rgbImage.Timestamp);
                if ((rgbImage.Height == 240 && rgbImage.Width >= 640) || (rgbImage.Height == 288 && rgbImage.Width >= 768)) {
                    rgbImage.DoubleUpLines();
                }
                this.ActualSaveImage(rgbImage, path);
                return;
            }
            this.ActualSaveImage(this, path);
        }
        
        public bool Uncompress() {
            if (!this.IsCompressed) {
                return false;
            }
            if (this.Data == null || this.Data.Length == 0) {
                return false;
            }
            try {
                Lantedor.QualaZo.Common.Imaging.ImageCompressor compressor = new Lantedor.QualaZo.Common.Imaging.ImageCompressor();
                System.Drawing.Imaging.ImageFormat format;
                Lantedor.QualaZo.Common.Imaging.IImage uncompressed = compressor.Uncompress(this.Data, out format);
                if (uncompressed == null || uncompressed.Data == null) {
                    return false;
                }
                if (this.Stride != uncompressed.Stride) {
                    if (uncompressed.IsColour) {
                        return false;
                    }
                    this.UpdateAndAllocateIfNecessary(uncompressed.Stride, uncompressed.Height, ColourFormatType.NONE, this.Timestamp);
                }
                this.IsCompressed = false;
                this.Data = uncompressed.Data;
            }
            catch (System.Exception ex) {
                Lantedor.QualaZo.Common.Diagnostics.MessageManager.This.PostError("PlateReaderServiceRawImage", "Uncompress exception " + ex.Message, ex);
                this.IsCompressed = true;
                return false;
            }
            return true;
        }
        
        public void UpdateAndAllocateIfNecessary(int width, int height, ColourFormatType colourFormat, System.DateTime timestamp) {
            try {
                this.Initialize(width, height, colourFormat, timestamp);
                if (this.Data == null || this.Data.Length < this.Size) {
                    this.Data = new byte[this.Size];
                }
            }
            catch (System.Exception ex) {
                Lantedor.QualaZo.Common.Diagnostics.MessageManager.This.PostError("RawImage", "UpdateAndAllocate got an exception " + ex.Message, ex);
            }
        }
        
        public unsafe byte[] YUVtoRGB() {
            if (this.ColourFormat != ColourFormatType.YUYV) {
                return null;
            }
            if (this.Data == null || this.Width < 0 || this.Height < 0) {
                return null;
            }
            long pixelCount = (long)this.Width * this.Height;
            if (pixelCount * 2 > this.Data.Length || pixelCount * 3 > int.MaxValue) {
                return null;
            }
            int rgbSize = this.Width * this.Height * 3;
            if (this.m_rgb == null || this.m_rgb.Length < rgbSize) {
                this.m_rgb = new byte[rgbSize];
            }
            fixed (byte* rgb = this.m_rgb) {
                fixed (byte* yuv = this.Data) {
                    ConvertYUVToRGB(new System.IntPtr(yuv), new System.IntPtr(rgb), this.Height, this.Width);
                }
            }
            return this.m_rgb;
        }
        
        private static byte Clip(int color) {
            if (color > MaxGrayValues) {
                return MaxGrayValues;
            }
            if (color < 0) {
                return 0;
            }
            return (byte)color;
        }
        
        private static unsafe void ConvertYUVToRGB(System.IntPtr pInFrame, System.IntPtr pOutFrame, int pHeight, int pWidth) {
            try {
                int oddChroma = 0;
                int evenChroma = 0;
                byte* output = (byte*)pOutFrame.ToPointer();
                byte* input = (byte*)pInFrame.ToPointer();
                for (int pixel = 0; pixel < pHeight * pWidth; pixel++) {
                    if (pixel % 2 == 0) {
                        evenChroma = *input - 128;
                    }
                    else {
                        oddChroma = *input - 128;
                    }
                    input++;
                    int luma = *input - 16;
                    input++;
                    *output = Clip((298 * luma + 409 * evenChroma + 128) >> 8);
                    output++;
                    *output = Clip((298 * luma - 100 * oddChroma - 208 * evenChroma + 128) >> 8);
                    output++;
                    *output = Clip((298 * luma + 516 * oddChroma + 128) >> 8);
                    output++;
                }
            }
            catch (System.Exception ex) {
                Lantedor.QualaZo.Common.Diagnostics.MessageManager.This.PostError("PlateReaderServiceRawImage: ConvertYUVToRGB", ex.Message, ex);
            }
        }
        
        private static void WritePGMHeader(System.IO.FileStream fileStream, int width, int height, int maxColorValues) {
            string line = "P5";
            foreach (char character in line) {
                fileStream.WriteByte((byte)character);
            }
            fileStream.WriteByte(10);
            line = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", width, height);
            foreach (char character in line) {
                fileStream.WriteByte((byte)character);
            }
            fileStream.WriteByte(10);
            line = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", maxColorValues);
            foreach (char character in line) {
                fileStream.WriteByte((byte)character);
            }
            fileStream.WriteByte(10);
        }
        
        private void ActualSaveImage(PlateReaderServiceRawImage image, string path) {
            Lantedor.QualaZo.Common.Imaging.ImageCompressor compressor = new Lantedor.QualaZo.Common.Imaging.ImageCompressor();
            if (image.IsCompressed) {
                image.Uncompress();
            }
            string extension = System.IO.Path.GetExtension(path).ToUpperInvariant();
            switch (extension) {
                case ".JPG":
                case ".JPEG":
                    compressor.Save(image, path, System.Drawing.Imaging.ImageFormat.Jpeg);
                    break;
                case ".GIF":
                    compressor.Save(image, path, System.Drawing.Imaging.ImageFormat.Gif);
                    break;
                case ".PNG":
                    compressor.Save(image, path, System.Drawing.Imaging.ImageFormat.Png);
                    break;
                case ".PGM":
                    image.SavePgm(path);
                    break;
            }
        }
        
        private void DoubleUpLines() {
            int originalHeight = this.Height;
            if (this.m_doubleSize == null) {
                this.m_doubleSize = new byte[2 * this.Size];
            }
            this.Height = 2 * originalHeight;
            for (int line = originalHeight - 1; line >= 0; line--) {
                int sourceOffset = line * this.Stride;
                int firstOffset = sourceOffset * 2;
                int secondOffset = sourceOffset * 2 + this.Stride;
                System.Buffer.BlockCopy(this.Data, sourceOffset, this.m_doubleSize, firstOffset, this.Stride);
                System.Buffer.BlockCopy(this.Data, sourceOffset, this.m_doubleSize, secondOffset, this.Stride);
            }
            this.Data = this.m_doubleSize;
        }
        
        private void Initialize(int width, int height, ColourFormatType colourFormat) {
            this.Width = System.Math.Max(0, width);
            this.Height = System.Math.Max(0, height);
            this.ColourFormat = colourFormat;
            switch (colourFormat) {
                case ColourFormatType.NONE:
                case ColourFormatType.GreyScale:
                    this.BytesPerPixel = 1;
                    break;
                case ColourFormatType.RGB:
                    this.BytesPerPixel = 3;
                    break;
                case ColourFormatType.YUYV:
                    this.BytesPerPixel = 2;
                    break;
                default:
                    this.BytesPerPixel = 0;
                    break;
            }
            this.BitPerPixel = this.BytesPerPixel * 8;
            this.IsColour = colourFormat != ColourFormatType.NONE && colourFormat != ColourFormatType.GreyScale;
            this.Stride = this.BytesPerPixel * this.Width;
            this.Size = this.BytesPerPixel * this.Width * this.Height;
        }
        
        private void Initialize(int width, int height, ColourFormatType colourFormat, System.DateTime timestamp) {
            this.Initialize(width, height, colourFormat);
            this.Timestamp = timestamp;
        }
        
        private void SavePgm(string fileName) {
            using (System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create)) {
                WritePGMHeader(fileStream, this.Width, this.Height, MaxGrayValues);
                fileStream.Write(this.Data, 0, this.Width * this.Height);
            }
        }
        
        [System.Runtime.Serialization.OnDeserializingAttribute()]
        private void SetDefaultExposureIndex(System.Runtime.Serialization.StreamingContext context) {
            this.ExposureIndex = -1;
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="PlateReaderServiceRawImage.ColourFormatType", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader.Service" +
            ".Interface")]
        public enum ColourFormatType : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            NONE = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            RGB = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            YUYV = 2,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            GreyScale = 3,
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImageResizeParameters", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader.Service" +
        ".Interface")]
    public class ImageResizeParameters : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private PlateReaderServiceRawImage.ColourFormatType ColourFormatField;
        
        private Size MaxSizeField;
        
        private System.DateTime TimestampField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PlateReaderServiceRawImage.ColourFormatType ColourFormat {
            get {
                return this.ColourFormatField;
            }
            set {
                this.ColourFormatField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Size MaxSize {
            get {
                return this.MaxSizeField;
            }
            set {
                this.MaxSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Timestamp {
            get {
                return this.TimestampField;
            }
            set {
                this.TimestampField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PlateReaderServiceCameraInfo", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader.Service" +
        ".Interface")]
    public class PlateReaderServiceCameraInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ContextCameraNameField;
        
        private double[] ExposuresField;
        
        private int HeightField;
        
        private bool IsColourField;
        
        private bool IsRecordingField;
        
        private string NameField;
        
        private CameraPurposeType PurposeField;
        
        private int SizeXField;
        
        private int SizeYField;
        
        private string TireCameraNameField;
        
        private string VideoPathField;
        
        private int WidthField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContextCameraName {
            get {
                return this.ContextCameraNameField;
            }
            set {
                this.ContextCameraNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double[] Exposures {
            get {
                return this.ExposuresField;
            }
            set {
                this.ExposuresField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Height {
            get {
                return this.HeightField;
            }
            set {
                this.HeightField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsColour {
            get {
                return this.IsColourField;
            }
            set {
                this.IsColourField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsRecording {
            get {
                return this.IsRecordingField;
            }
            set {
                this.IsRecordingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CameraPurposeType Purpose {
            get {
                return this.PurposeField;
            }
            set {
                this.PurposeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SizeX {
            get {
                return this.SizeXField;
            }
            set {
                this.SizeXField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SizeY {
            get {
                return this.SizeYField;
            }
            set {
                this.SizeYField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TireCameraName {
            get {
                return this.TireCameraNameField;
            }
            set {
                this.TireCameraNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VideoPath {
            get {
                return this.VideoPathField;
            }
            set {
                this.VideoPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Width {
            get {
                return this.WidthField;
            }
            set {
                this.WidthField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PlateReaderServiceLicensePlate", Namespace="http://schemas.datacontract.org/2004/07/QualaZo.Common.Objects.PlateReader.Service" +
        ".Interface")]
    public class PlateReaderServiceLicensePlate : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int BottomField;
        
        private int ContextBottomField;
        
        private string ContextCameraNameField;
        
        private PlateReaderServiceRawImage ContextImageField;
        
        private bool ContextImageAssociationReliableField;
        
        private int ContextLeftField;
        
        private int ContextRightField;
        
        private int ContextTopField;
        
        private System.Collections.Generic.Dictionary<string, string> CustomFieldsField;
        
        private int LeftField;
        
        private PlateReaderServiceRawImage LprBinaryImageField;
        
        private string LprCameraNameField;
        
        private PlateReaderServiceRawImage LprImageField;
        
        private string LprReadField;
        
        private PlateReaderServiceRawImage LprSubImageField;
        
        private int RightField;
        
        private string SourceUrlField;
        
        private string StateField;
        
        private System.DateTime TimestampField;
        
        private int TopField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Bottom {
            get {
                return this.BottomField;
            }
            set {
                this.BottomField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContextBottom {
            get {
                return this.ContextBottomField;
            }
            set {
                this.ContextBottomField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContextCameraName {
            get {
                return this.ContextCameraNameField;
            }
            set {
                this.ContextCameraNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PlateReaderServiceRawImage ContextImage {
            get {
                return this.ContextImageField;
            }
            set {
                this.ContextImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ContextImageAssociationReliable {
            get {
                return this.ContextImageAssociationReliableField;
            }
            set {
                this.ContextImageAssociationReliableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContextLeft {
            get {
                return this.ContextLeftField;
            }
            set {
                this.ContextLeftField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContextRight {
            get {
                return this.ContextRightField;
            }
            set {
                this.ContextRightField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContextTop {
            get {
                return this.ContextTopField;
            }
            set {
                this.ContextTopField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, string> CustomFields {
            get {
                return this.CustomFieldsField;
            }
            set {
                this.CustomFieldsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Left {
            get {
                return this.LeftField;
            }
            set {
                this.LeftField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PlateReaderServiceRawImage LprBinaryImage {
            get {
                return this.LprBinaryImageField;
            }
            set {
                this.LprBinaryImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LprCameraName {
            get {
                return this.LprCameraNameField;
            }
            set {
                this.LprCameraNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PlateReaderServiceRawImage LprImage {
            get {
                return this.LprImageField;
            }
            set {
                this.LprImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LprRead {
            get {
                return this.LprReadField;
            }
            set {
                this.LprReadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PlateReaderServiceRawImage LprSubImage {
            get {
                return this.LprSubImageField;
            }
            set {
                this.LprSubImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Right {
            get {
                return this.RightField;
            }
            set {
                this.RightField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceUrl {
            get {
                return this.SourceUrlField;
            }
            set {
                this.SourceUrlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string State {
            get {
                return this.StateField;
            }
            set {
                this.StateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Timestamp {
            get {
                return this.TimestampField;
            }
            set {
                this.TimestampField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Top {
            get {
                return this.TopField;
            }
            set {
                this.TopField = value;
            }
        }
    }
}

namespace Lantedor.QualaZo.Common.Imaging
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Lantedor.QualaZo.Common.Geometry;
    using Lantedor.QualaZo.Common.Math;
    using Lantedor.Geometry;
    using Lantedor.IO;

    /// <summary>
    /// Calibration parameters.
    /// </summary>
    public struct CalibrationParameters
    {
        /// <summary>
        /// Size in bytes of the compressed data format.
        /// </summary>
        private const int CompressedDataFormatSize = 38;

        /// <summary>
        /// Version of the compressed data format.
        /// </summary>
        private const byte CompressedDataFormatVersion = 1;

        /// <summary>
        /// Rad to uint16 factor.
        /// </summary>
        private const double RadToUInt16Factor = 65536.0 / (2 * System.Math.PI);

        /// <summary>
        /// Gets or sets the size in meters of one camera sensor element.
        /// </summary>
        public SizeF CameraSensorElementSize { get; set; }

        /// <summary>
        /// Gets or sets the distortion factor (see <see cref="ImageToFocalPlane"/> for how the factor is used).
        /// </summary>
        public double DistortionFactor { get; set; }

        /// <summary>
        /// Gets or sets the focal distance in meters (distance between the focal point and the focal plane).
        /// </summary>
        public double FocalDistance { get; set; }

        /// <summary>
        /// Gets or sets an Homogeneous3D matrix built from <see cref="RotationMatrix"/> and <see cref="TranslationVector"/>.
        /// </summary>
        public Homogeneous3DMatrix HomogeneousMatrixWorldToCamera
        {
            get
            {
                // Built fresh on every read, so changes to the returned matrix do not reach
                // RotationMatrix or TranslationVector.
                return new Homogeneous3DMatrix(this.RotationMatrix, this.TranslationVector);
            }

            set
            {
                Matrix rot;
                Vector3D trans;
                // Splits the matrix into its rotation and translation parts.
                value.GetMatrixAndVector(out rot, out trans);

                this.RotationMatrix = rot;
                this.TranslationVector = trans;
            }
        }

        /// <summary>
        /// Gets or sets the image size.
        /// </summary>
        public Size ImageSize { get; set; }

        /// <summary>
        /// Gets or sets the posision of the optical center (the position of the projection of the focal point on the image sensor) in pixels, starting at (0,0) in the top-left corner.
        /// </summary>
        public Point2D OpticalCenter { get; set; }

        /// <summary>
        /// Gets or sets the rotation matrix that goes from the world coordinate system to the focal plane coordinate system.
        /// </summary>
        public Matrix RotationMatrix { get; set; }

        /// <summary>
        /// Gets or sets the translation vector from the world coordinate system to the focal plane coordinate system.
        /// </summary>
        public Vector3D TranslationVector { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationParameters"/> struct.
        /// </summary>
        /// <param name="cameraSensorElementSize">Size in meters of one camera sensor element.</param>
        /// <param name="opticCenter"> The posision of the optical center (the position of the projection of the focal point on the image sensor) in pixels, starting at (0,0) in the top-left corner.</param>
        /// <param name="distortionFactor">The distortion factor.</param>
        /// <param name="imageSize">Image size.</param>
        public CalibrationParameters(SizeF cameraSensorElementSize, Point2D opticCenter, double distortionFactor, Size imageSize)
            : this()
        {
            // FocalDistance is left at 0 by this constructor. WorldToImage then produces zeros
            // until it is set.
            this.CameraSensorElementSize = cameraSensorElementSize;
            this.OpticalCenter = opticCenter;
            this.DistortionFactor = distortionFactor;
            this.ImageSize = imageSize;
            // Starts as a zero 3x3 matrix, not an identity, until a pose is assigned.
            this.RotationMatrix = new Matrix(3, 3);
            this.TranslationVector = new Vector3D(0, 0, 0);
        }

        /// <summary>
        /// Represents the relative position of the lpr camera and the context camera on the hardware model.
        /// </summary>
        public enum HardwareModelContextVsLprPosition
        {
            /// <summary>
            /// Context camera is on the right of the Lpr camera.
            /// </summary>
            HardwareModelContextVsLprPositionSharp2 = 0,

            /// <summary>
            /// Context camera is on the left of the Lpr camera.
            /// </summary>
            HardwareModelContextVsLprPositionSharpX = 1,

            /// <summary>
            /// Number of models.
            /// </summary>
            HardwareModelContextVsLprPositionNumberOfModels = 2
        }

        /// <summary>
        /// The different type of camera used for the LPR engine.
        /// </summary>
        public enum HardwareModelLprCamera
        {
            /// <summary>
            /// Basler Scout camera.
            /// </summary>
            HardwareModelLprCameraBaslerScout = 0,

            /// <summary>
            /// PointGrey - FireFly model.
            /// </summary>
            HardwareModelLprCameraPointGreyFireFly = 1,

            /// <summary>
            /// PointGrey - Flea model on 1024 x 768 resolution.
            /// </summary>
            HardwareModelLprCameraPointGreyFlea1024X768 = 2,

            /// <summary>
            /// PointGrey - Flea model on 1024 x 946 resolution.
            /// </summary>
            HardwareModelLprCameraPointGreyFlea1024X946 = 3,

            /// <summary>
            /// PointGrey - Flea model on 1280 x 808 resolution.
            /// </summary>
            HardwareModelLprCameraPointGreyFlea1280X808 = 4,

            /// <summary>
            /// Basler Scout camera with FM1200 equipped.
            /// </summary>
            HardwareModelLprCameraBaslerScoutA130032Fm1024X946 = 5,

            /// <summary>
            /// Basler Scout camera with FM1200 equipped.
            /// </summary>
            HardwareModelLprCameraBaslerScoutA130032Fm1034X779 = 6,

            /// <summary>
            /// Number of different camera used as LPR camera.
            /// </summary>
            HardwareModelLprCameraNumberOfModels = 7
        }

        /// <summary>
        /// The different type of camera used for the context camera.
        /// </summary>
        public enum HardwareModelContextCamera
        {
            /// <summary>
            /// Videology camera at 320 x 240 resolution.
            /// </summary>
            HardwareModelContextCameraVideology320X240 = 0,

            /// <summary>
            /// Videology camera at 640 x 480 resolution.
            /// </summary>
            HardwareModelContextCameraVideology640X480 = 1,

            /// <summary>
            /// Number of different camera used as context camera.
            /// </summary>
            HardwareModelContextCameraNumberOfModels = 2
        }

        /// <summary>
        /// Exception thrown when you're trying to convert a point that is on the other side of the horizon line.
        /// </summary>
        public class ConvertingPointOverTheHorizonException : Exception
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ConvertingPointOverTheHorizonException"/> class.
            /// </summary>
            public ConvertingPointOverTheHorizonException()
                : base("Converting a point that is on the other side of the horizon line.")
            {
            }
        }

        /// <summary>
        /// Compress calibration data (for efficient storage in a media file).
        /// </summary>
        /// <param name="lprCalibrationParameters">The LPR (source/master) camera calibration parameters.</param>
        /// <param name="contextCalibrationParameters">The context (destination/slave) camera calibration parameters.</param>
        /// <returns>The compressed data.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public static byte[] CompressCalibrationData(CalibrationParameters lprCalibrationParameters, CalibrationParameters contextCalibrationParameters)
        {
            HardwareModelContextVsLprPosition hardwareModelContextVsLprPosition;
            HardwareModelLprCamera hardwareModelLprCamera;
            HardwareModelContextCamera hardwareModelContextCamera;
            // This throws when no known hardware pair matches the sizes, optical centers and
            // relative position. It runs first so that nothing is encoded for an unsupported pair.
            HardwareModelFromCharacteristics(lprCalibrationParameters, contextCalibrationParameters, out hardwareModelContextVsLprPosition, out hardwareModelLprCamera, out hardwareModelContextCamera);

            // data format assumption 1.
            if (lprCalibrationParameters.TranslationVector.Norm < 1000 || lprCalibrationParameters.TranslationVector.Norm > 32767)
            {
                // Every component is at most the norm, so the upper bound keeps each rounded
                // component within Int16 for the three short fields written last. The lower bound
                // keeps the rounding error, at most about 0.87 in total, under about 0.09% of the
                // vector length.
                throw new Exception("Compressing data will lose a lot of precision.");
            }

            // data format assumption 2.
            if ((int)hardwareModelContextVsLprPosition < 0 || (int)hardwareModelContextVsLprPosition > 255
                || (int)hardwareModelLprCamera < 0 || (int)hardwareModelLprCamera > 255
                || (int)hardwareModelContextCamera < 0 || (int)hardwareModelContextCamera > 255)
            {
                // Each model is written as a single byte below.
                throw new Exception("Cannot cast hardwareModel to single byte.");
            }

            byte hardwareModelContextVsLprPositionInByte = (byte)hardwareModelContextVsLprPosition;
            byte hardwareModelLprCameraInByte = (byte)hardwareModelLprCamera;
            byte hardwareModelContextCameraInByte = (byte)hardwareModelContextCamera;

            // angles
            double lprCameraAngleZ;
            double lprCameraAngleY;
            double lprCameraAngleX;
            Matrix.ComputeRotationAngleZyx(lprCalibrationParameters.RotationMatrix, out lprCameraAngleZ, out lprCameraAngleY, out lprCameraAngleX);

            double contextCameraAngleZ;
            double contextCameraAngleY;
            double contextCameraAngleX;
            Matrix.ComputeRotationAngleZyx(contextCalibrationParameters.RotationMatrix, out contextCameraAngleZ, out contextCameraAngleY, out contextCameraAngleX);

            // Layout totals 38 bytes: 4 single bytes (version and three model bytes), 4 Singles
            // (16 bytes), 6 UInt16 angles (12 bytes) and 3 Int16 translation components (6 bytes).
            // The stream wraps this fixed array, so writing past 38 bytes throws instead of
            // growing it.
            byte[] bytes = new byte[CompressedDataFormatSize];

            using (MemoryStream memoryStream = new MemoryStream(bytes, true))
            {
                using (BinaryWriter writer = new BinaryWriter(memoryStream))
                {
                    // Field order and types must match ReadCompressedCalibrationData exactly. Any
                    // change here needs a new CompressedDataFormatVersion.
                    writer.Write(CompressedDataFormatVersion);
                    writer.Write(hardwareModelContextVsLprPositionInByte);
                    writer.Write(hardwareModelLprCameraInByte);
                    writer.Write(hardwareModelContextCameraInByte);
                    // Focal distances and distortion factors are narrowed to Single, so they do
                    // not round-trip exactly.
                    writer.Write((Single)lprCalibrationParameters.FocalDistance);
                    writer.Write((Single)contextCalibrationParameters.FocalDistance);
                    writer.Write((Single)lprCalibrationParameters.DistortionFactor);
                    writer.Write((Single)contextCalibrationParameters.DistortionFactor);
                    // Angles are stored in units of 2π/65536, about 9.6e-5 rad.
                    writer.Write(RadToUInt16(lprCameraAngleZ));
                    writer.Write(RadToUInt16(lprCameraAngleY));
                    writer.Write(RadToUInt16(lprCameraAngleX));
                    writer.Write(RadToUInt16(contextCameraAngleZ));
                    writer.Write(RadToUInt16(contextCameraAngleY));
                    writer.Write(RadToUInt16(contextCameraAngleX));
                    // Only the LPR translation is stored. The reader rebuilds the context
                    // translation from the fixed relative position of the hardware pair.
                    writer.Write((short)System.Math.Round(lprCalibrationParameters.TranslationVector.X));
                    writer.Write((short)System.Math.Round(lprCalibrationParameters.TranslationVector.Y));
                    writer.Write((short)System.Math.Round(lprCalibrationParameters.TranslationVector.Z));
                }
            }

            return bytes;
        }

        /// <summary>
        /// HardwareModel characteristics (optical center, image sizes,...).
        /// </summary>
        /// <param name="hardwareModelContextVsLprPosition">Camera position (context is on the right, left of left of the LPR camera).</param>
        /// <param name="hardwareModelLprCamera">LPR camera model.</param>
        /// <param name="hardwareModelContextCamera">Context camera model.</param>
        /// <param name="lprCalibrationParameters">The LPR (source/master) camera calibration parameters.</param>
        /// <param name="contextCalibrationParameters">The context (destination/slave) camera calibration parameters.</param>
        /// <param name="contextCameraPositionInLprCameraCoordinateSystem">Context camera position in Lpr camera coordinate system.</param>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public static void HardwareModelCharacteristics(HardwareModelContextVsLprPosition hardwareModelContextVsLprPosition, HardwareModelLprCamera hardwareModelLprCamera, HardwareModelContextCamera hardwareModelContextCamera, out CalibrationParameters lprCalibrationParameters, out CalibrationParameters contextCalibrationParameters, out Point3D contextCameraPositionInLprCameraCoordinateSystem)
        {
            switch (hardwareModelContextVsLprPosition)
            {
                case HardwareModelContextVsLprPosition.HardwareModelContextVsLprPositionSharp2:
                    {
                        // Offsets are in the same units as TranslationVector.
                        // HardwareModelFromCharacteristics accepts a measured offset within 0.1 of
                        // these values.
                        contextCameraPositionInLprCameraCoordinateSystem = new Point3D(155, 0, 0);
                    }

                    break;
                case HardwareModelContextVsLprPosition.HardwareModelContextVsLprPositionSharpX:
                    {
                        contextCameraPositionInLprCameraCoordinateSystem = new Point3D(-40, 0, 0);
                    }

                    break;
                default:
                    throw new Exception("Invalid hardware model (context vs LPR position) in calibration compressed data.");
            }

            SizeF lprCameraSensorElementSize;
            Size lprCameraImageSize = default(Size);
            switch (hardwareModelLprCamera)
            {
                case HardwareModelLprCamera.HardwareModelLprCameraBaslerScout:
                    {
                        lprCameraSensorElementSize = new SizeF(4.65e-3F, 4.65e-3F);
                        lprCameraImageSize.Width = 1034;
                        lprCameraImageSize.Height = 779;
                    }

                    break;
                case HardwareModelLprCamera.HardwareModelLprCameraPointGreyFireFly:
                    {
                        lprCameraSensorElementSize = new SizeF(6.0e-3F, 6.0e-3F);
                        lprCameraImageSize.Width = 640;
                        lprCameraImageSize.Height = 480;
                    }

                    break;
                case HardwareModelLprCamera.HardwareModelLprCameraPointGreyFlea1024X768:
                    {
                        lprCameraSensorElementSize = new SizeF(3.75e-3F, 3.75e-3F);
                        lprCameraImageSize.Width = 1024;
                        lprCameraImageSize.Height = 768;
                    }

                    break;
                case HardwareModelLprCamera.HardwareModelLprCameraPointGreyFlea1024X946:
                    {
                        lprCameraSensorElementSize = new SizeF(3.75e-3F, 3.75e-3F);
                        lprCameraImageSize.Width = 1024;
                        lprCameraImageSize.Height = 946;
                    }

                    break;
                case HardwareModelLprCamera.HardwareModelLprCameraPointGreyFlea1280X808:
                    {
                        lprCameraSensorElementSize = new SizeF(3.75e-3F, 3.75e-3F);
                        lprCameraImageSize.Width = 1280;
                        lprCameraImageSize.Height = 808;
                    }

                    break;
                case HardwareModelLprCamera.HardwareModelLprCameraBaslerScoutA130032Fm1024X946:
                    {
                        lprCameraSensorElementSize = new SizeF(3.75e-3F, 3.75e-3F);
                        lprCameraImageSize.Width = 1024;
                        lprCameraImageSize.Height = 946;
                    }

                    break;
                case HardwareModelLprCamera.HardwareModelLprCameraBaslerScoutA130032Fm1034X779:
                    {
                        lprCameraSensorElementSize = new SizeF(3.75e-3F, 3.75e-3F);
                        lprCameraImageSize.Width = 1034;
                        lprCameraImageSize.Height = 779;
                    }

                    break;
                default:
                    throw new Exception("Invalid hardware model (LPR camera) in calibration compressed data.");
            }

            Size contextCameraImageSize = default(Size);
            switch (hardwareModelContextCamera)
            {
                case HardwareModelContextCamera.HardwareModelContextCameraVideology320X240:
                    {
                        contextCameraImageSize.Width = 320;
                        contextCameraImageSize.Height = 240;
                    }

                    break;
                case HardwareModelContextCamera.HardwareModelContextCameraVideology640X480:
                    {
                        contextCameraImageSize.Width = 640;
                        contextCameraImageSize.Height = 480;
                    }

                    break;
                default:
                    throw new Exception("Invalid hardware model (context camera) in calibration compressed data.");
            }

            // All context models share this element size, so the context model is told apart only
            // by image size.
            SizeF contextCameraSensorElementSize = new SizeF(13.468e-3F, 14.8e-3F);

            // The optical center is the middle of the pixel grid. For example width 1034 gives
            // 516.5. Matching in HardwareModelFromCharacteristics compares it exactly, so a
            // calibrated optical center must equal this value to be encoded.
            Point2D lprCameraOpticalCenter = new Point2D((lprCameraImageSize.Width - 1) / 2.0, (lprCameraImageSize.Height - 1) / 2.0);
            Point2D contextCameraOpticalCenter = new Point2D((contextCameraImageSize.Width - 1) / 2.0, (contextCameraImageSize.Height - 1) / 2.0);

            // assume no distortion, this will be refined when the algorithm that calibrated the LPR camera converges.
            lprCalibrationParameters = new CalibrationParameters(lprCameraSensorElementSize, lprCameraOpticalCenter, 0.0, lprCameraImageSize);
            // FocalDistance stays 0 and the rotation and translation stay zero here. Callers such
            // as the reader fill them in afterwards.
            contextCalibrationParameters = new CalibrationParameters(contextCameraSensorElementSize, contextCameraOpticalCenter, 0.0, contextCameraImageSize);
        }

        /// <summary>
        /// Read compressed calibration data (to read embedded calibration in an object metadata).
        /// </summary>
        /// <param name="compressedData">Compressed data.</param>
        /// <param name="lprCalibrationParameters">The LPR (source/master) camera calibration parameters.</param>
        /// <param name="contextCalibrationParameters">The context (destination/slave) camera calibration parameters.</param>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        [SuppressMessage("Warnings", "CA1508:  'memoryStream' is statically known to be non-null in the current context. (false negative)", Justification = "False negative.")]
        public static void ReadCompressedCalibrationData(byte[] compressedData, out CalibrationParameters lprCalibrationParameters, out CalibrationParameters contextCalibrationParameters)
        {
            // Bytes after the first 38 are ignored.
            if (compressedData.Length < CompressedDataFormatSize)
            {
                throw new Exception("invalid compressedData (too small).");
            }

            using (MemoryStream memoryStream = new MemoryStream(compressedData, false))
            {
                using (BinaryReader reader = new BinaryReader(memoryStream))
                {
                    byte compressedDataFormatVersion = reader.ReadByte();
                    if (compressedDataFormatVersion != CompressedDataFormatVersion)
                    {
                        throw new Exception("invalid compressedData (invalid format version).");
                    }

                    // Unknown byte values still cast to the enum types.
                    // HardwareModelCharacteristics then throws for them.
                    HardwareModelContextVsLprPosition hardwareModelContextVsLprPosition = (HardwareModelContextVsLprPosition)reader.ReadByte();
                    HardwareModelLprCamera hardwareModelLprCamera = (HardwareModelLprCamera)reader.ReadByte();
                    HardwareModelContextCamera hardwareModelContextCamera = (HardwareModelContextCamera)reader.ReadByte();

                    Point3D contextCameraPositionInLprCameraCoordinateSystem;
                    // This assigns both out parameters wholesale, so it must run before any field
                    // is read into them.
                    CalibrationParameters.HardwareModelCharacteristics(hardwareModelContextVsLprPosition, hardwareModelLprCamera, hardwareModelContextCamera, out lprCalibrationParameters, out contextCalibrationParameters, out contextCameraPositionInLprCameraCoordinateSystem);

                    // The read order from here on mirrors the write order in
                    // CompressCalibrationData.
                    lprCalibrationParameters.FocalDistance = reader.ReadSingle();
                    contextCalibrationParameters.FocalDistance = reader.ReadSingle();

                    lprCalibrationParameters.DistortionFactor = reader.ReadSingle();
                    contextCalibrationParameters.DistortionFactor = reader.ReadSingle();

                    double lprCameraAngleZ = UInt16ToRad(reader.ReadUInt16());
                    double lprCameraAngleY = UInt16ToRad(reader.ReadUInt16());
                    double lprCameraAngleX = UInt16ToRad(reader.ReadUInt16());
                    double contextCameraAngleZ = UInt16ToRad(reader.ReadUInt16());
                    double contextCameraAngleY = UInt16ToRad(reader.ReadUInt16());
                    double contextCameraAngleX = UInt16ToRad(reader.ReadUInt16());
                    lprCalibrationParameters.RotationMatrix = Matrix.BuildRotationMatrixZyx(lprCameraAngleZ, lprCameraAngleY, lprCameraAngleX);
                    contextCalibrationParameters.RotationMatrix = Matrix.BuildRotationMatrixZyx(contextCameraAngleZ, contextCameraAngleY, contextCameraAngleX);

                    // Arguments are evaluated left to right, so the three reads fill X, Y and Z in
                    // the order written.
                    Vector3D lprCameraTranslationVector = new Vector3D(reader.ReadInt16(), reader.ReadInt16(), reader.ReadInt16());
                    lprCalibrationParameters.TranslationVector = lprCameraTranslationVector;

                    // Must follow both rotation assignments and the LPR translation, because it
                    // derives the context translation from all three.
                    TranslateContextCameraAccordingToLprCameraPosition(ref lprCalibrationParameters, ref contextCalibrationParameters, contextCameraPositionInLprCameraCoordinateSystem);
                }
            }
        }

        /// <summary>
        /// Use the camera position of with respect to LPR camera coordinate system to get a better estimation of the context camera position.
        /// </summary>
        /// <param name="lprCalibrationParameters">The LPR (source/master) camera calibration parameters.</param>
        /// <param name="contextCalibrationParameters">The context (destination/slave) camera calibration parameters.</param>
        /// <param name="contextCameraPositionInLprCameraCoordinateSystem">Context camera position in LPR camera coordinate system.</param>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public static void TranslateContextCameraAccordingToLprCameraPosition(ref CalibrationParameters lprCalibrationParameters, ref CalibrationParameters contextCalibrationParameters, Point3D contextCameraPositionInLprCameraCoordinateSystem)
        {
            // T_context_to_lpr = R_context_to_world*(position_context_in_lpr_coord - T_lpr_to_world)

            Vector3D contextVector = -1.0 * contextCalibrationParameters.RotationMatrix * Matrix.Inverse(lprCalibrationParameters.RotationMatrix) * (contextCameraPositionInLprCameraCoordinateSystem - lprCalibrationParameters.TranslationVector).ToVector();
            // From the comment above: the context camera position in LPR coordinates is mapped
            // back to world coordinates by the inverse LPR rotation, rotated into context axes,
            // and negated. This gives the translation such that WorldToCamera of the context
            // camera center is zero.
            contextCalibrationParameters.TranslationVector = contextVector;
        }

        /// <summary>
        /// Converts a point from camera coordinates to the focal plane coordinates.
        /// The point is projected on the focal plane, therefore there is no depth: the Z coordinate is redefined to equal the focal distance.
        /// Only works for positive Z coordinates (meaning that the camera point must be in front of the camera).
        /// The camera coordinates system is: X to the right of the camera, Y to the bottom, Z is forward (out of the lens => positive Z).
        /// The focal plane coordinate system is the camera coordinates multiplied by rot, minus trans, redefining Z to be the focal distance.
        /// </summary>
        /// <param name="cameraPoint">The point expressed in camera coordinate system.</param>
        /// <returns>The converted point.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Point3D CameraToFocalPlane(Point3D cameraPoint)
        {
            // Points on or behind the camera plane have no projection, and Z = 0 would divide by
            // zero below.
            if (cameraPoint.Z <= 0)
            {
                throw new Exception("Trying to convert a point that is out of reach of the camera.");
            }

            // For example FocalDistance 0.008 and Z = 4 give a factor of 0.002, so X = 1 lands at
            // 0.002 on the focal plane.
            double focalFactor = this.FocalDistance / cameraPoint.Z;
            // Z is set to exactly FocalDistance, which lets FocalPlaneToImage's exact equality
            // check pass on this path.
            return new Point3D(focalFactor * cameraPoint.X, focalFactor * cameraPoint.Y, this.FocalDistance);
        }

        /// <summary>
        /// Converts a point from camera coordinates to the world coordinates.
        /// The camera coordinates system is: X to the right of the camera, Y to the bottom, Z is forward (out of the lens => positive Z).
        /// The world coordinates system is the camera coordinates multiplied by rot^T minus trans, redefining Z to be the focal distance.
        /// </summary>
        /// <param name="cameraPoint">The point expressed in camera coordinate system.</param>
        /// <returns>The converted point.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Point3D CameraToWorld(Point3D cameraPoint)
        {
            // Inverse of WorldToCamera: subtract the translation, then apply the transposed
            // rotation, which is the inverse for an orthonormal rotation.
            return Matrix.MultiplyByTransposedMatrix(this.RotationMatrix, (cameraPoint - this.TranslationVector).ToVector()).ToPoint();
        }

        /// <summary>
        /// Deep copy.
        /// </summary>
        /// <returns>The copy.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public CalibrationParameters Clone()
        {
            // MemberwiseClone boxes this struct and copies it field by field. RotationMatrix is
            // then replaced with its own copy, so element edits on the clone's matrix do not reach
            // this instance.
            CalibrationParameters cloneCalibrationParameters = (CalibrationParameters)this.MemberwiseClone();

            cloneCalibrationParameters.RotationMatrix = this.RotationMatrix.Clone();

            return cloneCalibrationParameters;
        }

        /// <summary>
        /// Compute the World coordinates to image coordinates transformation matrix (conversion from 3D to 2D).
        /// </summary>
        /// <returns>World to image matrix.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Matrix ComputeWorldToImageMatrix()
        {
            // Neither the optical center nor distortion enters this matrix. They are written
            // separately on the second line of the calibration file.
            Matrix focalMatrixWorkingUnits = new Matrix(3, 3);
            Matrix extrinsicMatrixWorkingUnits = new Matrix(3, 4);

            // fx = focalDistance / sizex;
            focalMatrixWorkingUnits[0, 0] = this.FocalDistance / this.CameraSensorElementSize.Width;

            focalMatrixWorkingUnits[0, 1] = 0.0;
            focalMatrixWorkingUnits[0, 2] = 0.0;

            focalMatrixWorkingUnits[1, 0] = 0.0;

            // fy = focalDistance / sizey;
            focalMatrixWorkingUnits[1, 1] = this.FocalDistance / this.CameraSensorElementSize.Height;
            focalMatrixWorkingUnits[1, 2] = 0.0;

            focalMatrixWorkingUnits[2, 0] = 0.0;
            focalMatrixWorkingUnits[2, 1] = 0.0;
            focalMatrixWorkingUnits[2, 2] = 1.0;

            // Extrinsic matrix
            extrinsicMatrixWorkingUnits[0, 0] = this.RotationMatrix[0, 0];
            extrinsicMatrixWorkingUnits[0, 1] = this.RotationMatrix[0, 1];
            extrinsicMatrixWorkingUnits[0, 2] = this.RotationMatrix[0, 2];
            extrinsicMatrixWorkingUnits[0, 3] = this.TranslationVector.X;

            extrinsicMatrixWorkingUnits[1, 0] = this.RotationMatrix[1, 0];
            extrinsicMatrixWorkingUnits[1, 1] = this.RotationMatrix[1, 1];
            extrinsicMatrixWorkingUnits[1, 2] = this.RotationMatrix[1, 2];
            extrinsicMatrixWorkingUnits[1, 3] = this.TranslationVector.Y;

            extrinsicMatrixWorkingUnits[2, 0] = this.RotationMatrix[2, 0];
            extrinsicMatrixWorkingUnits[2, 1] = this.RotationMatrix[2, 1];
            extrinsicMatrixWorkingUnits[2, 2] = this.RotationMatrix[2, 2];
            extrinsicMatrixWorkingUnits[2, 3] = this.TranslationVector.Z;

            // b2p = fx A
            Matrix worldToImageMatrix = focalMatrixWorkingUnits * extrinsicMatrixWorkingUnits;

            // The result is 3x4: rows 0 and 1 are [R row | T] scaled by fx and fy, and row 2 is [R
            // row 2 | Tz] unscaled. ComputePoseFromWorldToImageMatrix relies on exactly this
            // shape.
            return worldToImageMatrix;
        }

        /// <summary>
        /// Converts a point from focal plane coordinates to the image coordinates.
        /// Only works for points that are on the focal plane (meaning that Z must be the focal distance).
        /// </summary>
        /// <param name="focalPlanePoint">The point expressed in focal plane coordinates.</param>
        /// <returns>The converted point.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Point2D FocalPlaneToImage(Point3D focalPlanePoint)
        {
            // Exact floating-point comparison. Points must come from CameraToFocalPlane or
            // ImageToFocalPlane, which both set Z to this exact value.
            if (focalPlanePoint.Z != this.FocalDistance)
            {
                throw new ArgumentException("FocalPlaneToImage should only be called with points in the focal plane.");
            }

            Vector2D undistortedVector = new Vector2D(focalPlanePoint.X, focalPlanePoint.Y);
            double undistortedLength = undistortedVector.Length;
            double scale = 0;

            // distortionFactor < 0
            if (this.DistortionFactor < 0)
            {
                // Compute the point undistorted point length that gives a distorted point length of planeImageWidth/2.
                double halfImageWidth = System.Math.Sqrt(-1.0 / (3.0 * this.DistortionFactor));

                // The function that distorts a point is not monotonic beyond this point.
                // Use 99% of that value as a safeguard (due to rounding errors we may be unable to converge to a valid value).
                double maxUndistortedLength = 0.6666666666666666 * halfImageWidth * 0.99;

                // Out of range, the scale is set so that distortedLength = undistortedLength /
                // scale is exactly the turning-point value, which pins such points there instead
                // of iterating.
                if (undistortedLength > maxUndistortedLength)
                {
                    // Undistorted point length that gives a distorted length of half of planeImageWidth.
                    double undistortedLengthThatGivesHalf = halfImageWidth;

                    scale = (undistortedLength / undistortedLengthThatGivesHalf);
                }
            }

            // Scale stays 0 only when the clamp above did not apply, including every case with a
            // zero or positive factor.
            if (scale == 0)
            {
                // Find the best unistortion for undistortedLength.
                double distortedLength = undistortedLength;

                // Stop when correction is smaller than this amount (when point diverges too much, distortedLengthPrevious will diverge to Infinity, and thst's OK).
                double distortedLengthError = 0.0001 * this.FocalDistance;

                double distortedLengthPrevious;

                do
                {
                    // Save this value for comparing later.
                    distortedLengthPrevious = distortedLength;

                    // This is the same scale ImageToFocalPlane multiplies by, so dividing by it
                    // here inverts that mapping.
                    scale = 1 + this.DistortionFactor * distortedLength * distortedLength;
                    distortedLength = undistortedLength / scale;
                }
                while (System.Math.Abs(distortedLengthPrevious - distortedLength) > distortedLengthError);
            }

            // Divides the undistorted vector by the scale found above, which gives the distorted
            // focal-plane vector. A scale of 1 means no distortion.
            Vector2D distortedVector = undistortedVector.Divide(scale);

            // Converts focal-plane lengths to pixels per axis. For example 0.0093 / 0.00465 gives
            // 2 pixels.
            Vector2D imageVector = new Vector2D(distortedVector.X / this.CameraSensorElementSize.Width, distortedVector.Y / this.CameraSensorElementSize.Height);

            // Offsets are relative to the optical center, so this puts the result back into
            // top-left-origin pixel coordinates.
            return this.OpticalCenter + imageVector;
        }

        /// <summary>
        /// Converts a point from image coordinates to focal plane coordinates.
        /// The point is projected on the focal plane, therefore there is no depth: the Z coordinate is redefined to equal the focal distance.
        /// </summary>
        /// <param name="imagePoint">The point expressed in image coordinates.</param>
        /// <returns>The converted point.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Point3D ImageToFocalPlane(Point2D imagePoint)
        {
            // Pixel offset from the optical center. This is the inverse of the last step of
            // FocalPlaneToImage.
            Vector2D imageVector = imagePoint - this.OpticalCenter;

            // distanced from center, in meters
            Vector2D distortedVector = new Vector2D(imageVector.X * this.CameraSensorElementSize.Width, imageVector.Y * this.CameraSensorElementSize.Height);

            // The forward distortion is applied here as a direct product, while FocalPlaneToImage
            // has to invert it iteratively. The factor acts on the squared length in focal-plane
            // units, not in pixels.
            double scale = 1 + (this.DistortionFactor * distortedVector.LengthSq);
            Vector2D undistortedVector = distortedVector * scale;

            // Compute the 3D point and project it on the focal plane.
            return new Point3D(undistortedVector.X, undistortedVector.Y, this.FocalDistance);
        }

        /// <summary>
        /// Converts a point from image coordinates to world coordinates, using the assumption that the point is on a plane parallel to the world horizontal plane.
        /// The point is projected on the world horizontal plane that has Z coordinate equal to worldZ.
        /// May throw ConvertingPointOverTheHorizonException.
        /// </summary>
        /// <param name="imagePoint">The point expressed in image coordinates.</param>
        /// <param name="worldZ">Altitude of the plane in the world, used for intersecting the vector beginning at the camera and passing through the converted point.</param>
        /// <returns>The converted point.</returns>
        /// <exception cref="CalibrationParameters.ConvertingPointOverTheHorizonException">Convertion was not possible: the point is on the other side of the horizon line.</exception>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Point3D ImageToWorld(Point2D imagePoint, double worldZ)
        {
            Point3D focalPlanePoint = this.ImageToFocalPlane(imagePoint);

            // Vector is simple in camera coordinates.
            Vector3D worldVector = Matrix.MultiplyByTransposedMatrix(this.RotationMatrix, focalPlanePoint.ToVector());

            // Camera point is trivial in camera coordinates (the origin).
            Point3D worldCameraPoint = this.CameraToWorld(new Point3D(0, 0, 0));

            // How much do we need to add to worldCameraPoint.Z to get to worldZ?
            double zDiff = worldZ - worldCameraPoint.Z;

            // A zero product means the ray is parallel to the plane. A negative one means the
            // plane lies behind the camera along this ray. Both throw rather than return a point.
            if (worldVector.Z * zDiff <= 0)
            {
                // Converting a point that is on the other side of the horizon line.
                throw new ConvertingPointOverTheHorizonException();
            }

            // scale of worldVector such that scaledVector.Z = zDiff.
            double vectorFactor = zDiff / worldVector.Z;

            // The result's Z equals worldZ, up to rounding.
            Point3D worldPoint = worldCameraPoint + (vectorFactor * worldVector);

            return worldPoint;
        }

        /// <summary>
        /// Converts a point that is cropped on all sides (typically a context image) from image coordinates to world coordinates, using the assumption that the point is on a plane parallel to the world horizontal plane.
        /// The point is projected on the world horizontal plane that has Z coordinate equal to worldZ.
        /// May throw ConvertingPointOverTheHorizonException.
        /// </summary>
        /// <param name="croppedImagePoint">The point expressed in image coordinates, for a context image that is cropped on all sides.</param>
        /// <param name="worldZ">Altitude of the plane in the world, used for intersecting the vector beginning at the camera and passing through the converted point.</param>
        /// <param name="croppedImageSize">The image size when cropped.</param>
        /// <returns>The converted point.</returns>
        /// <exception cref="CalibrationParameters.ConvertingPointOverTheHorizonException">Thrown if the converted point is on the other side of the horizon line.</exception>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Point3D ImageWithAllSidesCroppingToWorld(Point2D croppedImagePoint, double worldZ, Size croppedImageSize)
        {
            // Subtracting the offset undoes the addition in WorldToImageWithAllSidesCropping.
            Vector2D translation = this.CalibrationImageToCroppedImageTranslation(croppedImageSize);
            Point2D imagePoint = croppedImagePoint - translation;

            return this.ImageToWorld(imagePoint, worldZ);
        }

        /// <summary>
        /// Read the calibration file.
        /// </summary>
        /// <param name="calibrationFilePath">The full path to the calibration file to read.</param>
        public void ReadCalibrationFile(string calibrationFilePath)
        {
            this.ReadCalibrationText(System.IO.File.ReadAllText(calibrationFilePath));
        }

        /// <summary>
        /// Read the calibration file.
        /// </summary>
        /// <param name="calibrationText">The content of a calibration file.</param>
        public void ReadCalibrationText(string calibrationText)
        {
            // A default struct has a null matrix, and ComputePoseFromWorldToImageMatrix writes
            // into its elements. Because this is a struct method, calling it on a copy, such as
            // the value returned by a property, leaves the original unchanged.
            if (this.RotationMatrix == null)
            {
                this.RotationMatrix = new Matrix(3, 3);
            }

            // Splits on "\n" only, so a preceding '\r' stays at the end of each line. The last
            // item of the second line is parsed by int.Parse, whose default style accepts trailing
            // whitespace.
            string[] lines = calibrationText.Split(new[] { "\n" }, StringSplitOptions.None);

            if (lines.Length < 2)
            {
                throw new Exception("Invalid calibration file (should have 2 lines).");
            }

            string[] items = lines[0].Split('\t');

            Matrix worldToImageMatrix = new Matrix(3, 4);
            // The writer appends a tab after every one of the 12 values, which leaves one extra
            // empty or '\r' item at the end. That item is counted here but never parsed.
            if (items.Length != ((worldToImageMatrix.ColumnCount * worldToImageMatrix.RowCount) + 1))
            {
                throw new Exception("Invalid calibration file (should have 12 items on the first line).");
            }

            int itemIndex = 0;
            for (int row = 0; row < worldToImageMatrix.RowCount; row++)
            {
                for (int column = 0; column < worldToImageMatrix.ColumnCount; column++)
                {
                    // Row-major order and invariant culture, matching WriteCalibrationFile.
                    worldToImageMatrix[row, column] = double.Parse(items[itemIndex], CultureInfo.InvariantCulture);
                    itemIndex++;
                }
            }

            // Intrinsic matrix.
            items = lines[1].Split('\t');

            if (items.Length != 7)
            {
                throw new Exception("Invalid calibration file (should have 7 items on the second line).");
            }

            // Order is element width, element height, optical center X and Y, distortion factor,
            // image width and image height, as written by WriteCalibrationFile.
            this.CameraSensorElementSize = new SizeF(float.Parse(items[0], CultureInfo.InvariantCulture), float.Parse(items[1], CultureInfo.InvariantCulture));
            this.OpticalCenter = new Point2D(double.Parse(items[2], CultureInfo.InvariantCulture), double.Parse(items[3], CultureInfo.InvariantCulture));
            this.DistortionFactor = double.Parse(items[4], CultureInfo.InvariantCulture);
            this.ImageSize = new Size
            {
                Width = int.Parse(items[5], CultureInfo.InvariantCulture),
                Height = int.Parse(items[6], CultureInfo.InvariantCulture)
            };

            // Must come after CameraSensorElementSize is set, because the focal distance is
            // recovered from it.
            this.ComputePoseFromWorldToImageMatrix(worldToImageMatrix);
        }

        /// <summary>
        /// Converts a point from world coordinates to camera coordinates.
        /// The camera coordinates system is: X to the right of the camera, Y to the bottom, Z is forward (out of the lens => positive Z).
        /// The world coordinates system is the camera coordinates multiplied by rot-1 minus trans, redefining Z to be the focal distance.
        /// </summary>
        /// <param name="worldPoint">The point expressed in world coordinate system.</param>
        /// <returns>The converted point.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Point3D WorldToCamera(Point3D worldPoint)
        {
            return (this.RotationMatrix * worldPoint.ToVector() + this.TranslationVector).ToPoint();
        }

        /// <summary>
        /// Converts a point from world coordinates to image coordinates.
        /// </summary>
        /// <param name="worldPoint">The point expressed in world coordinates.</param>
        /// <returns>The converted point.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Point2D WorldToImage(Point3D worldPoint)
        {
            Point3D cameraPoint = this.WorldToCamera(worldPoint);
            Point3D focalPlanePoint = this.CameraToFocalPlane(cameraPoint);
            Point2D imagePoint = this.FocalPlaneToImage(focalPlanePoint);

            return imagePoint;
        }

        /// <summary>
        /// Converts a point from world coordinates to the image coordinates of an image that is cropped on all sides.
        /// For example, this allows to get the image coordinates from the context image, which is cropped on all sides.
        /// </summary>
        /// <param name="worldPoint">The point expressed in world coordinates.</param>
        /// <param name="croppedImageSize">The size of the cropped image.</param>
        /// <returns>The converted point.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Point2D WorldToImageWithAllSidesCropping(Point3D worldPoint, Size croppedImageSize)
        {
            Point2D imagePoint = this.WorldToImage(worldPoint);
            Vector2D translation = this.CalibrationImageToCroppedImageTranslation(croppedImageSize);
            return imagePoint + translation;
        }

        /// <summary>
        /// Converts a point from world coordinates to the image coordinates of a scaled image (keeping original proportions).
        /// For example, this allows to get the image coordinates from the context image, which is scaled by some value.
        /// </summary>
        /// <param name="worldPoint">The point expressed in world coordinates.</param>
        /// <param name="scaledImageSize">The size of the scaled image.</param>
        /// <returns>The converted point.</returns>
        [SuppressMessage("Warnings", "CA1061: Do not hide base class methods", Justification = "Breaks binary compatibility.")]
        public Point2D WorldToImageWithScaleFactor(Point3D worldPoint, Size scaledImageSize)
        {
            Point2D imagePoint = this.WorldToImage(worldPoint);
            // A pure per-axis scale with no offset, so (0, 0) stays at (0, 0). A zero ImageSize
            // gives infinite or NaN factors.
            double scaleFactorWidth = (double)scaledImageSize.Width / this.ImageSize.Width;
            double scaleFactorHeight = (double)scaledImageSize.Height / this.ImageSize.Height;

            return new Point2D(imagePoint.X * scaleFactorWidth, imagePoint.Y * scaleFactorHeight);
        }

        /// <summary>
        /// Write the calibration file.
        /// </summary>
        /// <param name="calibrationFilePath">The full path to the calibration file to write.</param>
        /// <param name="comment">The comment to add at the end of the calibration text.</param>
        public void WriteCalibrationFile(string calibrationFilePath, string comment)
        {
            StringBuilder calibrationTextBuilder = new StringBuilder();

            // The file stores the combined matrix rather than FocalDistance, rotation and
            // translation. Reading recovers them through ComputePoseFromWorldToImageMatrix.
            Matrix worldToImageMatrix = this.ComputeWorldToImageMatrix();

            for (int row = 0; row < worldToImageMatrix.RowCount; row++)
            {
                for (int column = 0; column < worldToImageMatrix.ColumnCount; column++)
                {
                    calibrationTextBuilder.Append(worldToImageMatrix[row, column].ToString(CultureInfo.InvariantCulture));
                    calibrationTextBuilder.Append('\t');
                }
            }

            // Lines after the second are ignored by ReadCalibrationText, which is why a comment
            // can follow.
            calibrationTextBuilder.AppendLine();
            calibrationTextBuilder.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}", this.CameraSensorElementSize.Width.ToString(CultureInfo.InvariantCulture), this.CameraSensorElementSize.Height.ToString(CultureInfo.InvariantCulture), this.OpticalCenter.X.ToString(CultureInfo.InvariantCulture), this.OpticalCenter.Y.ToString(CultureInfo.InvariantCulture), this.DistortionFactor.ToString(CultureInfo.InvariantCulture), this.ImageSize.Width.ToString(CultureInfo.InvariantCulture), this.ImageSize.Height.ToString(CultureInfo.InvariantCulture));

            // Add the comment if needed.
            if (!string.IsNullOrEmpty(comment))
            {
                calibrationTextBuilder.AppendLine();
                calibrationTextBuilder.AppendLine(comment);
            }

            // The text goes to a temporary file with this suffix before replacing the target.
            FileManager.WriteAllTextAtomically(calibrationFilePath, calibrationTextBuilder.ToString(), ".new.tmp");
        }

        /// <summary>
        /// Find the hardware model to use to convert characteristics to hardware model.
        /// </summary>
        /// <param name="lprCalibrationParameters">The LPR (source/master) camera calibration parameters.</param>
        /// <param name="contextCalibrationParameters">The context (destination/slave) camera calibration parameters.</param>
        /// <param name="hardwareModelContextVsLprPosition">Camera position (context is on the right, left of left of the LPR camera).</param>
        /// <param name="hardwareModelLprCamera">LPR camera model.</param>
        /// <param name="hardwareModelContextCamera">Context camera model.</param>
        private static void HardwareModelFromCharacteristics(CalibrationParameters lprCalibrationParameters, CalibrationParameters contextCalibrationParameters, out HardwareModelContextVsLprPosition hardwareModelContextVsLprPosition, out HardwareModelLprCamera hardwareModelLprCamera, out HardwareModelContextCamera hardwareModelContextCamera)
        {
            // Context camera center in world coordinates, obtained from the camera-space origin.
            Point3D contextWorldZeroInLprCoords = contextCalibrationParameters.CameraToWorld(new Point3D(0, 0, 0));
            // The same point expressed in LPR camera coordinates, which is compared against each
            // model's expected offset.
            Point3D contextCameraPositionInLprCoords = lprCalibrationParameters.WorldToCamera(contextWorldZeroInLprCoords);

            // The search runs position, then LPR camera, then context camera, and the first match
            // wins. Models with identical characteristics, such as the two 1024x946 LPR entries,
            // therefore resolve to the lower enum value.
            for (hardwareModelContextVsLprPosition = HardwareModelContextVsLprPosition.HardwareModelContextVsLprPositionSharp2; hardwareModelContextVsLprPosition < HardwareModelContextVsLprPosition.HardwareModelContextVsLprPositionNumberOfModels; hardwareModelContextVsLprPosition++)
            {
                for (hardwareModelLprCamera = HardwareModelLprCamera.HardwareModelLprCameraBaslerScout; hardwareModelLprCamera < HardwareModelLprCamera.HardwareModelLprCameraNumberOfModels; hardwareModelLprCamera++)
                {
                    for (hardwareModelContextCamera = HardwareModelContextCamera.HardwareModelContextCameraVideology320X240; hardwareModelContextCamera < HardwareModelContextCamera.HardwareModelContextCameraNumberOfModels; hardwareModelContextCamera++)
                    {
                        CalibrationParameters lprCalibrationParametersForHardwareModel;
                        CalibrationParameters contextCalibrationParametersForHardwareModel;
                        Point3D contextCameraPositionInLprCamereraCoordinateSystemForHardwareModel;
                        HardwareModelCharacteristics(hardwareModelContextVsLprPosition, hardwareModelLprCamera, hardwareModelContextCamera, out lprCalibrationParametersForHardwareModel, out contextCalibrationParametersForHardwareModel, out contextCameraPositionInLprCamereraCoordinateSystemForHardwareModel);

                        // measured position of context camera in Lpr camera coordinate system should match what is expected.
                        if (lprCalibrationParametersForHardwareModel.CameraSensorElementSize == lprCalibrationParameters.CameraSensorElementSize
                            && contextCalibrationParametersForHardwareModel.CameraSensorElementSize == contextCalibrationParameters.CameraSensorElementSize
                            && lprCalibrationParametersForHardwareModel.OpticalCenter == lprCalibrationParameters.OpticalCenter
                            && contextCalibrationParametersForHardwareModel.OpticalCenter == contextCalibrationParameters.OpticalCenter
                            && lprCalibrationParametersForHardwareModel.ImageSize == lprCalibrationParameters.ImageSize
                            && contextCalibrationParametersForHardwareModel.ImageSize == contextCalibrationParameters.ImageSize
                            && (contextCameraPositionInLprCoords - contextCameraPositionInLprCamereraCoordinateSystemForHardwareModel).Norm < 0.1)
                        {
                            return;
                        }
                    }
                }
            }

            // Reached when no combination matches. The out parameters then hold the NumberOfModels
            // values.
            throw new Exception("Unsupported hardware model.");
        }

        /// <summary>
        /// Rad to uint16 conversion.
        /// </summary>
        /// <param name="angle">Angle in rad.</param>
        /// <returns>Angle in uint16.</returns>
        private static ushort RadToUInt16(double angle)
        {
            double normalizedAngle = angle;

            if (normalizedAngle < 0)
            {
                normalizedAngle += (2 * System.Math.PI);
            }

            // Negative angles are shifted into [0, 2π) before scaling by 65536/(2π), about
            // 10430.38 units per radian. For example -π/2 becomes 3π/2, which stores 49152.
            return (ushort)System.Math.Round(normalizedAngle * RadToUInt16Factor);
        }

        /// <summary>
        /// UInt16 to rad conversion.
        /// </summary>
        /// <param name="angle">Angle in UInt16.</param>
        /// <returns>Angle in rad.</returns>
        private static double UInt16ToRad(double angle)
        {
            // Inverse of RadToUInt16. For example 16384 gives π/2. Decoded angles always lie in
            // [0, 2π).
            return angle / RadToUInt16Factor;
        }

        /// <summary>
        /// Convert from calibration image coordinates to cropped image coordinates.
        /// </summary>
        /// <param name="croppedImageSize">The image size when cropped.</param>
        /// <returns>The translation vector that maps pixels from calibration image coordinates to cropped image coordinates.</returns>
        private Vector2D CalibrationImageToCroppedImageTranslation(Size croppedImageSize)
        {
            // The image center (about 320,240)
            Point2D calibrationImageCenter = new Point2D(0.5 * (this.ImageSize.Width - 1), 0.5 * (this.ImageSize.Height - 1));

            // The center of the cropped image (about the same as the image center, but reach.
            Point2D croppedImageCenter = new Point2D(0.5 * (croppedImageSize.Width - 1), 0.5 * (croppedImageSize.Height - 1));

            // For example a 640x480 calibration image and a 600x440 crop give (299.5, 219.5) -
            // (319.5, 239.5) = (-20, -20), so each cropped coordinate is 20 less. Both images are
            // assumed to share a center.
            return croppedImageCenter - calibrationImageCenter;
        }

        /// <summary>
        /// Compute a rotation matrix and a translation matrix based on the "world to image matrix".
        /// A rotation matrix has the following characteristics: its rows and columns are 3D normalized vectors and are orthogonal to each other.
        /// </summary>
        /// <param name="worldToImageMatrix">World to image matrix.</param>
        private void ComputePoseFromWorldToImageMatrix(Matrix worldToImageMatrix)
        {
            // {
            //    (intrinsic * extrinsic).R[0] -> the norm of the first row should be the P0.
            //    (intrinsic * extrinsic).R[1] -> the norm of the second row should be the P0.
            //    (intrinsic * extrinsic).R[2] -> the norm of the third row should be 1.0.
            // }
            double[] matchingNorms = new double[3];

            // Rij dot Rkj.
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    // Rows: 0,1,2
                    // Columns: 0,1,2,(3)
                    double matrixColumnmSquared = worldToImageMatrix[row, column] * worldToImageMatrix[row, column];
                    matchingNorms[row] += matrixColumnmSquared;
                }

                // Row norms of the 3x3 part. The translation column is left out because it does
                // not scale with the rotation.
                matchingNorms[row] = System.Math.Sqrt(matchingNorms[row]);

                // Safeguard
                if (matchingNorms[row] == 0.0)
                {
                    // A zero row would divide by zero when the rotation is recovered below.
                    throw new Exception("Invalid world to image matrix.");
                }
            }

            // match[2] must be 1.
            if (System.Math.Abs(matchingNorms[2] - 1) > 1e-3)
            {
                // The focal matrix has [0 0 1] as its last row, so row 2 is a bare rotation row
                // whose norm must be 1.
                throw new Exception("Invalid world to image matrix.");
            }

            // Row 0's norm is FocalDistance / element width, so multiplying by the width gives the
            // focal distance back. For example a norm of 2 with width 0.004 gives 0.008.
            double focalFactorWidth = matchingNorms[0] * this.CameraSensorElementSize.Width;
            double focalFactorHeight = matchingNorms[1] * this.CameraSensorElementSize.Height;

            // This averages the two estimates, which the check below then requires to agree.
            this.FocalDistance = (focalFactorWidth + focalFactorHeight) / 2.0;

            // They should be more or less the same: same focal point, FocalDistance.
            // If this is not the case, this world to image matrix just cannot be expressed by a 3D position; therefore this should not happen unless the world to image matrix is invalid.
            if (System.Math.Abs(focalFactorWidth - focalFactorHeight) / this.FocalDistance > 0.0001)
            {
                // Relative tolerance of 1e-4 against the averaged focal distance.
                throw new Exception("Invalid world to image matrix.");
            }

            // Rotation matrix
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    // Dividing each row by its norm removes fx, fy and 1 and leaves the rotation.
                    this.RotationMatrix[row, column] = worldToImageMatrix[row, column] / matchingNorms[row];
                }
            }

            // Safeguard.
            if (!this.RotationMatrix.Is3DRotation())
            {
                // The rows must also be mutually orthogonal, which the norm checks alone do not
                // ensure.
                throw new Exception("Invalid world to image matrix.");
            }

            // The translation matrix is the last column of rIntrinsic/matchingNormsVector.
            this.TranslationVector = new Vector3D(worldToImageMatrix[0, 3] / matchingNorms[0], worldToImageMatrix[1, 3] / matchingNorms[1], worldToImageMatrix[2, 3]);
        }
    }
}

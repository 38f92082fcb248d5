using System;
using System.IO;

namespace Lantedor.QualaZo.Common.Imaging
{
    /// <summary>
    /// The calibration context contains the calibration parameters for both the context and lpr context
    /// </summary>
    public class CalibrationContext
    {
        public const string LprCalibrationFileNameFirst = "lpr.calib";
        public const string ContextCalibrationFileNameFirst = "context.calib";
        public const string CompressedCalibrationFileNameFirst = "sharp.compressedcalib";

        /// <summary>
        /// Variance of the 95cm above the ground
        /// </summary>
        public double Z { get; private set; }

        /// <summary>
        /// Calibration parameters for the context camera
        /// </summary>
        public CalibrationParameters ContextCalibrationParameters { get; private set; }

        /// <summary>
        /// Calibration parameters for the lpr camera
        /// </summary>
        public CalibrationParameters LprCalibrationParameters { get; private set; }

        /// <summary>
        /// Construct a calibration context from calibration parameters
        /// </summary>
        public CalibrationContext(CalibrationParameters lprCalibrationParameters, CalibrationParameters contextCalibrationParameters)
        {
            // Z is not set here and stays at its default of 0.
            LprCalibrationParameters = lprCalibrationParameters;
            ContextCalibrationParameters = contextCalibrationParameters;
        }

        /// <summary>
        /// Creates a CalibrationContext by reading all the calibration files on the server
        /// </summary>
        public static CalibrationContext Build(int cameraIndex)
        {
            try
            {
                var lprParameters = new CalibrationParameters();
                var contextParameters = new CalibrationParameters();

                // Both files must read without error; any failure, including a bad index or a
                // missing file, makes Build return null rather than throw.
                lprParameters.ReadCalibrationFile(GetCalibrationFilePath(LprCalibrationFileName(cameraIndex)));
                contextParameters.ReadCalibrationFile(GetCalibrationFilePath(ContextCalibrationFileName(cameraIndex)));

                return new CalibrationContext(lprParameters, contextParameters);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a CalibrationContext from compressed calibration data
        /// </summary>
        public static CalibrationContext BuildFromCompressedData(byte[] compressedData)
        {
            try
            {
                CalibrationParameters lpr, ctx;
                // Both camera parameter sets come from one compressed blob, and corrupt data
                // produces null.
                CalibrationParameters.ReadCompressedCalibrationData(compressedData, out lpr, out ctx);
                return new CalibrationContext(lpr, ctx);
            }
            catch
            {
                return null;
            }
        }
        
        /// <summary>
        /// Creates a CalibrationContext by reading the compressed calibration file on the server
        /// </summary>
        public static CalibrationContext BuildFromCompressedData(int cameraIndex)
        {
            try
            {
                // The whole compressed file is read into memory and decoded by the byte-array
                // overload; a read failure also yields null.
                var data = File.ReadAllBytes(GetCalibrationFilePath(CompressedCalibrationFileName(cameraIndex)));
                return BuildFromCompressedData(data);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a calibration context from the given parameters in string form.
        /// </summary>
        public static CalibrationContext BuildFromData(string lprData, string contextData)
        {
            try
            {
                var lprParameters = new CalibrationParameters();
                var contextParameters = new CalibrationParameters();

                // The LPR text is parsed first, and if either text fails to parse no context is
                // returned.
                lprParameters.ReadCalibrationText(lprData);
                contextParameters.ReadCalibrationText(contextData);

                return new CalibrationContext(lprParameters, contextParameters);
            }
            catch
            {
                return null;
            }
        }

        public static string CompressedCalibrationFileName(int cameraIndex)
        {
            return FilenameWithCameraIndex(CompressedCalibrationFileNameFirst, cameraIndex);
        }

        public static string ContextCalibrationFileName(int cameraIndex)
        {
            return FilenameWithCameraIndex(ContextCalibrationFileNameFirst, cameraIndex);
        }

        /// <summary>
        ///  Return default calibration file directory.
        /// </summary>
        /// <returns>The default calibration file directory.</returns>
        public static string DefaultCalibrationDirectory()
        {
            var startupPath = AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(startupPath, "Calibration");
        }

        public static string LprCalibrationFileName(int cameraIndex)
        {
            return FilenameWithCameraIndex(LprCalibrationFileNameFirst, cameraIndex);
        }

        private static string FilenameWithCameraIndex(string filename, int calibrationIndex)
        {
            // Only camera indexes 1 and 2 are accepted; every other value throws, which the Build
            // methods turn into a null result.
            if (calibrationIndex < 1 || calibrationIndex > 2)
            {
                throw new ArgumentException("Invalid calibrationIndex");
            }
            // Index 1 uses the base name unchanged, and index 2 inserts the digit before the
            // extension, for example "lpr.calib" becomes "lpr2.calib".
            return calibrationIndex == 1 ? filename
                    : Path.GetFileNameWithoutExtension(filename) + calibrationIndex + Path.GetExtension(filename);
        }

        /// <summary>
        /// Walk up the directories till we find a "calibration" directory and build the path
        /// </summary>
        private static string GetCalibrationFilePath(string fileName)
        {
            // Check for calibration files in AppDomain.CurrentDomain.BaseDirectory.
            // Need to go up the directory tree if the current directory is not
            // bin/Debug or bin/Release.
            // This is the case when doing unit tests.

            var startupPath = AppDomain.CurrentDomain.BaseDirectory;
            // The search starts at the application base directory and walks up one parent at a
            // time until a "Calibration" folder exists.
            var calibFilePath = Path.Combine(startupPath, "Calibration");

            // Go up the directory tree till we located the Calibration sub-directory.
            while (!Directory.Exists(calibFilePath))
            {
                // Move up one directory
                startupPath = Path.GetDirectoryName(startupPath);

                // We reached the root of the base directory.
                if (string.IsNullOrEmpty(startupPath))
                {
                    // By default, return the base directory + "Calibration"
                    calibFilePath = DefaultCalibrationDirectory();
                    // If no ancestor has the folder, the path falls back to the base directory's
                    // Calibration folder even though it does not exist, so the later file read
                    // fails there.
                    break;
                }

                // Try again, on the next parent directory.
                calibFilePath = Path.Combine(startupPath, "Calibration");
            }

            return Path.Combine(calibFilePath, fileName);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QualaZo.Common.Objects.PlateReader.Service.Interface;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr.Elsag
{
    /// <summary>
    /// Listen to ELSAG events and forward these events to (almost) PlateReaderService events.
    /// </summary>
    public class ElsagSystemListener : IDisposable
    {
        #region Constants
        /// <summary>
        /// Elsag db name
        /// </summary>
        private const string DatabaseName = "DB_LTBASVC";

        /// <summary>
        /// Elsag image folder.
        /// </summary>
        private const string ImagesFolders = @"C:\Car System\Data\DB\LTBA\LtbaData\download";
        #endregion

        #region Fields
        /// <summary>
        /// store a connection string
        /// </summary>
        private readonly string m_connectionString;

        /// <summary>
        /// Image file for reads
        /// </summary>
        private readonly FileSystemWatcher m_readImageWatcher;

        /// <summary>
        /// Store each Elsag camera state (online / offline)
        /// </summary>
        private readonly Dictionary<string, bool> m_cameraStates = new Dictionary<string, bool>();

        #endregion

        #region Life cycle management
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cameraNames">Enumeration of cameraNames</param>
        public ElsagSystemListener(IEnumerable<string> cameraNames)
        {
            // The format is expected to take the database name as its single placeholder.
            m_connectionString = string.Format(SettingsManager.SettingConnectionStringFormat, DatabaseName);

            // Every listed camera starts enabled; a duplicate name makes Dictionary.Add throw and
            // aborts construction.
            foreach (var cameraName in cameraNames)
            {
                m_cameraStates.Add(cameraName, true);
            }

            // Checked before creating the watcher, since FileSystemWatcher throws
            // ArgumentException on a missing path.
            if (!Directory.Exists(ImagesFolders))
            {
                throw new DirectoryNotFoundException(string.Format("Directory {0} not found.{1} Install or reinstall the Car System and be sure the data directory is C:\\Car System\\Data", ImagesFolders, Environment.NewLine));
            }

            // Only file-name creation events under the image folder and its subfolders are
            // watched, and only files ending in "_C.jpg" match.
            m_readImageWatcher = new FileSystemWatcher(ImagesFolders)
            {
                IncludeSubdirectories = true,
                NotifyFilter = NotifyFilters.FileName,
                Filter = "*_C.jpg"
            };
            m_readImageWatcher.Created += OnReadImageCreated;
            // Raising starts here, so events can arrive on thread-pool threads as soon as the
            // constructor returns.
            m_readImageWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            m_readImageWatcher.Dispose();
        }
        #endregion

        #region Members
        /// <summary>
        /// Control event fires
        /// </summary>
        public bool IsListening
        {
            // Setting false stops new Created events without disposing the watcher; setting true
            // resumes them.
            get
            {
                return m_readImageWatcher.EnableRaisingEvents;
            }
            set
            {
                m_readImageWatcher.EnableRaisingEvents = value;
            }
        }

        /// <summary>
        /// Equivalent to PlateReaderService.BestPlateServiceChanged
        /// </summary>
        public event EventHandler<LicensePlateReaderServiceChangedEventArgs> BestPlateServiceChanged;

        /// <summary>
        /// Handle Elsag read.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnReadImageCreated(object sender, FileSystemEventArgs e)
        {
            // Runs on a watcher thread; any failure is posted to MessageManager rather than
            // escaping the handler.
            try
            {
                var imageFileInfo = new FileInfo(e.FullPath);
                // The read id is the file name without the "_C" suffix and extension, e.g.
                // "ABC_C.jpg" gives "ABC".
                var readId = imageFileInfo.Name.Replace("_C" + imageFileInfo.Extension, string.Empty);
                var elsagRead = GetReadFromDatabase(readId);
                // The event is raised only when the read exists, passes validation and has a
                // subscriber.
                if (ValidateElsagRead(elsagRead) && BestPlateServiceChanged != null)
                {
                    BestPlateServiceChanged(this, new LicensePlateReaderServiceChangedEventArgs(ConvertElsagReadToPlateReaderServiceLicensePlate(elsagRead)));
                }
            }
            catch (Exception exception)
            {
                MessageManager.This.PostError("Elsag proxy", "Exception occured retrieving images and data from Elsag", exception);
            }
        }

        /// <summary>
        /// Retrieve enable status of given camera.
        /// </summary>
        /// <param name="cameraName">Name of the elsag camera</param>
        /// <returns>The status of the camera or false if the camera is unknown</returns>
        public bool GetCameraEnabled(string cameraName)
        {
            // An unknown camera counts as disabled, so its reads are dropped by ValidateElsagRead.
            return m_cameraStates.ContainsKey(cameraName) && m_cameraStates[cameraName];
        }

        /// <summary>
        /// Allows to disable individual elsag camera
        /// </summary>
        /// <param name="cameraName">Name of the camera.</param>
        /// <param name="enabled">Is camera enabled.</param>
        public void SetCameraEnabled(string cameraName, bool enabled)
        {
            // Names not given to the constructor are ignored; no new camera is added here.
            if (m_cameraStates.ContainsKey(cameraName))
            {
                m_cameraStates[cameraName] = enabled;
            }
        }

        /// <summary>
        /// Convert an Elsag read into a compatible object with native license plate reader format.
        /// </summary>
        /// <param name="elsagRead">Read from Elsag server.</param>
        /// <returns>A native license plate reader converted read.</returns>
        private static PlateReaderServiceLicensePlate ConvertElsagReadToPlateReaderServiceLicensePlate(ElsagRead elsagRead)
        {
            // Each image is loaded from disk with Image.FromFile, so a missing path throws
            // FileNotFoundException, which the Created handler catches and posts.
            var licensePlate = new PlateReaderServiceLicensePlate
            {
                LprRead = elsagRead.PlateNumber,
                State = GetPlateState(elsagRead),
                LprCameraName = elsagRead.CameraName,
                ContextCameraName = "Context " + elsagRead.CameraName,
                Timestamp = elsagRead.TimeStamp,
                ContextImageAssociationReliable = true,
                SourceUrl = "Elsag",
                ContextImage = CreateContextImage(Image.FromFile(elsagRead.ContextImagePath)),
                LprImage = ConvertToPlateReaderServiceRawImage(Image.FromFile(elsagRead.LprImagePath)),
                LprSubImage = CreatePlateImage(elsagRead),
                CustomFields = CreateCustomFields(elsagRead)
            };
            return licensePlate;
        }

        /// <summary>
        /// Convert a raw image to Patroller backend readable image.
        /// </summary>
        /// <param name="img">Raw image to convert.</param>
        /// <returns>A native license plate reader converted image.</returns>
        private static PlateReaderServiceRawImage ConvertToPlateReaderServiceRawImage(Image img)
        {
            var plateImage = new PlateReaderServiceRawImage();
            using (var memStream = new MemoryStream())
            {
                // Always re-encoded as JPEG, which is why IsCompressed is set true below.
                img.Save(memStream, ImageFormat.Jpeg);
                plateImage.Data = memStream.ToArray();
            }
            plateImage.IsCompressed = true;
            return plateImage;
        }

        /// <summary>
        /// Create a context image for given elsag read.
        /// </summary>
        /// <param name="img">Image to crop</param>
        /// <returns>cropped context image.</returns>
        private static PlateReaderServiceRawImage CreateContextImage(Image img)
        {
            // Width is halved and height kept, e.g. 1600x1200 becomes 800x1200.
            var resizedImage = ElsagDataHelper.ResizeImage(img, new System.Drawing.Size(img.Width / 2, img.Height));
            return ConvertToPlateReaderServiceRawImage(resizedImage);
        }

        /// <summary>
        /// Create custom fields for given read.
        /// </summary>
        /// <param name="elsagRead">Read from Elsag</param>
        /// <returns>A dictionary of attributes</returns>
        private static Dictionary<string, string> CreateCustomFields(ElsagRead elsagRead)
        {
            var customFields = new Dictionary<string, string>();
            // Speed is added only when it lies strictly between 0 and 500; zero, negative or
            // larger values are left out.
            if (elsagRead.Speed > 0 && elsagRead.Speed < 500)
            {
                customFields.Add("Speed", elsagRead.Speed.ToString());
            }

            if (!string.IsNullOrWhiteSpace(elsagRead.ConfidenceScore))
            {
                customFields.Add("Confidence Score", elsagRead.ConfidenceScore);
            }

            // Always present; the value is empty when the state is unknown.
            customFields.Add("State Name", GetPlateState(elsagRead));

            if (!string.IsNullOrWhiteSpace(elsagRead.VehicleType))
            {
                customFields.Add("Vehicle Type", elsagRead.VehicleType);
            }

            return customFields;
        }

        /// <summary>
        /// Create an Elsag read
        /// </summary>
        /// <param name="reader">The result of the Elsag sql query</param>
        /// <returns>An instance containing Elsag attributes</returns>
        private static ElsagRead CreateElsagRead(DbDataReader reader)
        {
            return new ElsagRead
            {
                Id = ElsagDataHelper.GetString(reader, "EVId"),
                PlateNumber = ElsagDataHelper.GetString(reader, "EVPlate"),
                PlateStateOrCountry = ElsagDataHelper.GetString(reader, "EVCountry"),
                TimeStamp = ElsagDataHelper.GetDateTime(reader, "EVTransitDate"),
                CameraName = ElsagDataHelper.GetString(reader, "EVCameraId"),
                ConfidenceScore = ElsagDataHelper.GetString(reader, "EVOCRResultConfidence"),
                Speed = ElsagDataHelper.GetInt32(reader, "EVObjectSpeed"),
                PlateLayoutId = ElsagDataHelper.GetInt32(reader, "EVPlateLayoutId"),
                PlateNetId = ElsagDataHelper.GetInt32(reader, "EVPlateNetId"),
                VehicleType = ElsagDataHelper.GetString(reader, "EVVehicleType"),
                LprImagePath = ElsagDataHelper.GetString(reader, "EVImageFileName1"),
                ContextImagePath = ElsagDataHelper.GetString(reader, "EVImageFileName2"),
                PlateXStart = ElsagDataHelper.GetInt32(reader, "EVPlateXStart"),
                PlateXEnd = ElsagDataHelper.GetInt32(reader, "EVPlateXEnd"),
                PlateYStart = ElsagDataHelper.GetInt32(reader, "EVPlateYStart"),
                PlateYEnd = ElsagDataHelper.GetInt32(reader, "EVPlateYEnd")
            };
        }

        /// <summary>
        /// Create Sql query for getting the read from Elsag.
        /// </summary>
        /// <param name="readId">Id of the read.</param>
        /// <returns>Get read query.</returns>
        private static string CreateGetReadQuery(string readId)
        {
            // The table name comes from 8 characters starting at index 9 of the read id, so ids
            // shorter than 17 characters throw ArgumentOutOfRangeException.
            var tableName = "Event_" + readId.Substring(9, 8);
            var queryFormat = "SELECT * FROM [{0}] WHERE EVId = @readId";
            // The table name cannot be passed as a parameter, so it is bracket-quoted with "]"
            // doubled; the id itself goes through @readId.
            return string.Format(queryFormat, tableName.Replace("]", "]]"));
        }

        /// <summary>
        /// Crop elsag image to get LPR image (used only in multi cameras configuration).
        /// </summary>
        /// <param name="elsagRead">Roi co-ordinates from Elsag system</param>
        /// <returns>Cropped image as Plate reader service raw image</returns>
        private static PlateReaderServiceRawImage CreatePlateImage(ElsagRead elsagRead)
        {
            var raw = Image.FromFile(elsagRead.LprImagePath);
            var plateWidth = elsagRead.PlateXEnd - elsagRead.PlateXStart;
            var plateHeight = elsagRead.PlateYEnd - elsagRead.PlateYStart;
            // Width and height come from end minus start; a crop rectangle outside the image makes
            // Bitmap.Clone throw.
            var cropRect = new Rectangle(elsagRead.PlateXStart, elsagRead.PlateYStart, plateWidth, plateHeight);
            var src = new Bitmap(raw);
            var plateImage = src.Clone(cropRect, src.PixelFormat);

            return ConvertToPlateReaderServiceRawImage(plateImage);
        }

        /// <summary>
        /// Get the plate state
        /// </summary>
        /// <param name="elsagRead">Elsag read info</param>
        /// <returns>A string representing the plate state or subdivision.</returns>
        private static string GetPlateState(ElsagRead elsagRead)
        {
            // "?" is treated the same as a missing state and gives an empty string.
            if (!string.IsNullOrWhiteSpace(elsagRead.PlateStateOrCountry)
                && elsagRead.PlateStateOrCountry != "?")
            {
                return elsagRead.PlateStateOrCountry;
            }
            return string.Empty;
        }

        /// <summary>
        /// Determine if a read is live (Based on TimeStamp)
        /// </summary>
        /// <param name="elsagRead">Elsag read info</param>
        /// <returns>True if live else false</returns>
        private static bool IsLive(ElsagRead elsagRead)
        {
            // A read counts as live only when its timestamp is at most 3 seconds before now; older
            // reads are dropped. A timestamp in the future also passes.
            return (DateTime.Now - elsagRead.TimeStamp).TotalSeconds <= 3;
        }

        /// <summary>
        /// Retrieve read from Elsag database (mssql) by using their read id (in their db).
        /// </summary>
        /// <param name="readId">Read id from Elsag</param>
        /// <returns>A read from Elsag server and database.</returns>
        private ElsagRead GetReadFromDatabase(string readId)
        {
            using (var connection = new SqlConnection(m_connectionString))
            {
                var dbCommand = connection.CreateCommand();
                dbCommand.CommandText = CreateGetReadQuery(readId);
                dbCommand.Parameters.AddWithValue("@readId", readId);

                connection.Open();
                // Up to 10 attempts, each followed by a 10 ms pause, so a missing row costs about
                // 100 ms before giving up.
                for (int i = 0; i < 10; ++i)
                {
                    try
                    {
                        using (var reader = dbCommand.ExecuteReader())
                        {
                            // A missing row is not an error: the loop retries because the row can
                            // land in the database after the image file is created.
                            if (reader.Read())
                            {
                                return CreateElsagRead(reader);
                            }
                        }
                    }
                    catch
                    {
                        // Since database is probably saturated, wait and try again.
                    }
                    finally
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                }
            }
            // Reached after all attempts fail; callers get null, which validation rejects.
            MessageManager.This.PostWarning("Elsag proxy", string.Format("Can't retrieve read '{0}' from Elsag database", readId));
            return null;
        }

        /// <summary>
        /// Once we have the read, there are a few rules to validate before proceeding.
        /// e.g. emptyFields
        /// trusted device
        /// live read
        /// etc...
        /// </summary>
        /// <param name="elsagRead">Elsag read</param>
        /// <returns>True if read is valid</returns>
        private bool ValidateElsagRead(ElsagRead elsagRead)
        {
            if (elsagRead == null)
            {
                return false;
            }

            // Plates longer than 11 characters are rejected as well as blank ones.
            if (string.IsNullOrWhiteSpace(elsagRead.PlateNumber) || elsagRead.PlateNumber.Length > 11)
            {
                return false;
            }

            if (!GetCameraEnabled(elsagRead.CameraName))
            {
                return false;
            }

            return IsLive(elsagRead);
        }
        #endregion
    }
}

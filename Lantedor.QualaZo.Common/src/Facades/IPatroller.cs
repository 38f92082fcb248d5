using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Matching;
using Lantedor.LicensePlateManagement.Common.Xml;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Lantedor.Geolocation;
using Lantedor.Sharp.Hal;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Forms;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface provide functions and properties to access Patroller Shared components.
    /// Use login to start.
    /// </summary>
    public interface IPatroller : IDisposable
    {
        /// <summary>
        /// Validate the username and password.
        /// Will occur the appropriate events.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        PatrollerLoginResult Login(string username, string password);

        /// <summary>
        /// Logoff the current user and releases the data association.
        /// Will occur the appropriate events.
        /// </summary>
        void Logoff();

        /// <summary>
        /// Occurs when the Patroller component is fully initialized.
        /// </summary>
        event EventHandler Initialized;

        /// <summary>
        /// Occurs when a hit is matched.
        /// </summary>
        event EventHandler<HitEventArgs> HitMatched;

        /// <summary>
        /// Occurs when a hit is modified.
        /// </summary>
        event EventHandler<HitEventArgs> HitModified;

        /// <summary>
        /// Occurs when the user log-offs the application.
        /// </summary>
        event EventHandler LoggedOff;

        /// <summary>
        /// Occurs when the user completes a successful log on to the application.
        /// </summary>
        event EventHandler LoggedOn;

        /// <summary>
        /// Occurs when the MLPI location changes
        /// </summary>
        event EventHandler MLPILocationChanged;

        /// <summary>
        /// Occurs when the overtime zone changes
        /// </summary>
        event EventHandler OvertimeZoneChanged;

        /// <summary>
        /// Occurs when the Security Center session login expires
        /// </summary>
        event EventHandler STSLoginExpired;

        /// <summary>
        /// Occurs when the Overtimes list has changed.
        /// </summary>
        event EventHandler InOvertimesChanged;

        /// <summary>
        /// Occurs when the Permits list has changed.
        /// </summary>
        event EventHandler InPermitsChanged;

        /// <summary>
        /// Occurs when the Zones list has changed.
        /// </summary>
        event EventHandler InZonesChanged;

        /// <summary>
        /// Occurs when the list of permit changes.
        /// </summary>
        event EventHandler PermitChanged;

        /// <summary>
        /// Occurs when the Platelists properties have been loaded for the first time.
        /// </summary>
        event EventHandler PlateListsPropertiesLoaded;

        /// <summary>
        /// Occurs when the plate lists are updated.
        /// </summary>
        event EventHandler<PlatelistsUpdateCompletedEventArgs> PlateListsUpdateCompleted;

        /// <summary>
        /// Occurs when the user selected hotlist changes
        /// </summary>
        event EventHandler UserSelectedHotlistChanged;

        /// <summary>
        /// Occurs when the parking zone changes
        /// </summary>
        event EventHandler PolygonChanged;

        /// <summary>
        /// Occurs when the patroller permit is parsed.
        /// </summary>
        event EventHandler PermitParsed;

        /// <summary>
        /// Occurs when the Patroller starts parsing a permit file.
        /// </summary>
        event EventHandler FileParsingStarted;

        /// <summary>
        /// Occurs when a new read is detected by Sharp.
        /// </summary>
        event EventHandler<ReadEventArgs> ReadReceived;

        /// <summary>
        /// Occurs when one or multiple reads are deleted.
        /// </summary>
        event EventHandler<ReadDeletedEventArgs> ReadDeleted;

        /// <summary>
        /// Occurs when a new message has been received by the SHARP device.
        /// </summary>
        event EventHandler<MessageChangedEventArgs> MessageChanged;

        /// <summary>
        /// Occurs when problems occur during Patroller initialization.
        /// </summary>
        event EventHandler<PatrollerInitializationErrorEventArgs> ErrorOnInitialization;

        /// <summary>
        /// Occurs when the database is full.
        /// </summary>
        event EventHandler<DatabaseFullEventArgs> DatabaseFull;

        /// <summary>
        /// Occurs when the database space occupancy needs to be reported
        /// </summary>
        event EventHandler<DiskOccupancyEventArgs> DatabaseDiskOccupancy;

        /// <summary>
        /// Occurs when the offload space occupancy needs to be reported
        /// </summary>
        event EventHandler<DiskOccupancyEventArgs> OffloadDiskOccupancy;

        /// <summary>
        /// Occurs when the current login user password has expired.
        /// </summary>
        event EventHandler<RequestUserChangePasswordEventArg> RequestUserChangePassword;

        /// <summary>
        /// Occurs whent the exit operation has finished.
        /// </summary>
        event EventHandler ExitReady;

        /// <summary>
        /// Occurs when the Patroller suite is shell closed.
        /// </summary>
        event EventHandler ExternalExitRequested;

        /// <summary>
        /// Raised when the current MLPI location holds more reads than allowed. The details are
        /// carried in MlpiTooManyReadsEventArgs.
        /// </summary>
        event EventHandler<MlpiTooManyReadsEventArgs> TooManyReadsInMlpiLocation;

        /// <summary>
        /// Occurs when the zip file generation is complete
        /// </summary>   
        event EventHandler<GenerateZipFileEventArgs> GenerateZipFileCompleted;

        /// <summary>
        /// Occurs when Patroller settings are modified
        /// </summary>
        event EventHandler PatrollerSettingsChanged;

        /// <summary>
        /// Occurs when the permit's auto-select has been changed
        /// </summary>
        event Action<bool> PermitsAutoSelectChanged;

        /// <summary>
        /// Occurs when the overtime's auto-select has been changed
        /// </summary>
        event Action<bool> OvertimesAutoSelectChanged;

        /// <summary>
        /// Occurs when the zone's auto-select has been changed
        /// </summary>
        event Action<bool> ZonesAutoSelectChanged;

        /// <summary>
        /// Occurs when the Data sharing connection state changes.
        /// </summary>
        event EventHandler<ConnectionStateChangedEventArgs> DataSharingConnectionStateChanged;

        /// <summary>
        /// Gets the current state if the Data Sharing connection state.
        /// </summary>
        /// <returns></returns>
        ConnectionState GetDataSharingConnectionState();

        /// <summary>
        /// Occurs when the current address has changed.
        /// </summary>
        event EventHandler<AddressEventargs> AddressChanged;

        #region READ Management

        /// <summary>
        /// Returns a single read based on the provided search parameters
        /// </summary>
        /// <param name="id">Unique read identifier</param>
        /// <returns></returns>
        Read GetRead(Guid id);

        /// <summary>
        /// Returns a single read based on the provided search parameters
        /// </summary>
        /// <param name="id">Unique read identifier</param>
        /// <param name="getImages">Tells whether the image should be loaded (RAM and CPU consuming)</param>
        /// <returns></returns>
        Read GetRead(Guid id, bool getImages);

        /// <summary>
        /// Returns a single read based on the provided parameters
        /// </summary>
        /// <param name="id">Unique read identifier</param>
        /// <param name="getImages">Tells whether the image should be loaded (RAM and CPU consuming)</param>
        /// <param name="loadHits">Tells whether the associated hits should be loaded.</param>
        /// <param name="filterOutCovertHits">Tells whether covert hits should be filtered out.</param>
        /// <returns></returns>
        Read GetRead(Guid id, bool getImages, bool loadHits, bool filterOutCovertHits);

        /// <summary>
        /// Returns a single read based on the provided parameter
        /// </summary>
        /// <param name="id">Unique read identifier</param>
        /// <param name="getImages">Tells whether the image should be loaded (RAM and CPU consuming)</param>
        /// <param name="loadHits">Tells whether the associated hits should be loaded.</param>
        /// <param name="filterOutCovertHits">Tells whether covert hits should be filtered out.</param>
        /// <param name="loadFirstAndLastSeend">Tells whether the first and last seend should be loaded.</param>
        /// <param name="maxImageSize">Get an image of maximum width and height</param>
        /// <returns></returns>
        Read GetRead(Guid id, bool getImages, bool loadHits, bool filterOutCovertHits, bool loadFirstAndLastSeend, Size? maxImageSize);

        #endregion

        #region HIT Management

        /// <summary>
        /// Returns the hit based on the provided id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Hit GetHit(Guid id);

        /// <summary>
        /// Returns the hit based on the provided id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="maxImageSize"></param>
        /// <returns></returns>
        Hit GetHit(Guid id, Size? maxImageSize);

        /// <summary>
        /// Returns the hit based on the provided id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="getImages"></param>
        /// <param name="maxImageSize"></param>
        /// <returns></returns>
        Hit GetHit(Guid id, bool getImages, Size? maxImageSize);

        #endregion

        #region Overtime tires image management.

        /// <summary>
        /// Returns the tyre image based on the specified Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ImageWithId GetTireImage(Guid id);

        #endregion

        #region ASYNC

        /// <summary>
        /// Search for the reads that matches the search query - asynchronous method
        /// </summary>
        IAsyncResult BeginReadQuery(IPatrollerQuery query);

        /// <summary>
        /// Search for the reads that matches the search query - asynchronous method
        /// </summary>
        IAsyncResult BeginReadQuery(IPatrollerQuery query, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Gets the search result of an asynchronous search
        /// </summary>
        /// <returns></returns>
        IList<Guid> EndReadQuery(IAsyncResult ar);

        /// <summary>
        /// Search for the hits that matches the search query - asynchronous method
        /// </summary>
        IAsyncResult BeginHitQuery(IPatrollerQuery query);

        /// <summary>
        /// Search for the hits that matches the search query - asynchronous method
        /// </summary>
        IAsyncResult BeginHitQuery(IPatrollerQuery query, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Gets the search result of an asynchronous search
        /// </summary>
        /// <returns></returns>
        IList<Guid> EndHitQuery(IAsyncResult ar);

        /// <summary>
        /// Search for the tire images that matches the search query - asynchronous method
        /// </summary>
        IAsyncResult BeginTireImageQuery(ITireImagesQuery query);

        /// <summary>
        /// Search for the tire images that matches the search query - asynchronous method
        /// </summary>
        IAsyncResult BeginTireImageQuery(ITireImagesQuery query, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Gets the search result of an asynchronous search
        /// </summary>
        /// <returns></returns>
        IList<Guid> EndTireImageQuery(IAsyncResult ar);
        #endregion

        /// <summary>
        /// Sets the whether all cameras are available to communicate with application
        /// </summary>
        bool ApplicationCanCommunicateWithAllCameras { set; }

        /// <summary>
        /// Sets whether application is ready to process reads
        /// </summary>
        bool ApplicationIsReadyToProcessReads { set; }
        
        /// <summary>
        /// Gets or sets whether application is exiting.
        /// </summary>
        /// <returns></returns>
        bool IsExiting { get; set; }

        /// <summary>
        /// Gets the reads color
        /// </summary>
        Color ReadsColor { get; }

        /// <summary>
        /// Sets the Date and Time
        /// </summary>
        /// <param name="dt"></param>
        void SetDateTime(DateTime dt);

        /// <summary>
        /// The date time changed
        /// </summary>
        event EventHandler DateTimeChanged;

        /// <summary>
        /// Gets whether Patroller should offload before exiting the app.
        /// </summary>
        bool ForceOffloadBeforeExit { get; }

        /// <summary>
        /// Gets the offload exit action type.
        /// </summary>
        PatrollerOffloadExitType OffloadExitAction { get; }

        /// <summary>
        /// Gets the offload state type.
        /// </summary>
        PatrollerOffloadStatusType OffloadState { get; }

        /// <summary>
        /// Gets the last offload time.
        /// </summary>
        DateTime? LastOffload { get; }

        /// <summary>
        /// Gets the number of LPR cameras configured in the Patroller.
        /// </summary>
        /// <param name="connectedOnly">If true, the number of connected cameras is returned.</param>
        /// <returns>The number of cameras. If connectedOnly is true, returns the number of connected cameras.</returns>
        int GetLprCamerasCount(bool connectedOnly);

        /// <summary>
        /// Obtains the connection status of the SHARP(s) with the requested orientation
        /// </summary>
        /// <param name="cameraOrientationType">Camera's orientation</param>
        /// <returns>true if the SHARP(s) with the requested orientation are connected</returns>
        bool GetIsSharpConnected(CameraOrientationType cameraOrientationType);

        /// <summary>
        /// Returns the default plate state.
        /// </summary>
        /// <returns></returns>
        string GetDefaultPlateState();

        #region Edit / Delete

        /// <summary>
        /// Edits the read
        /// </summary>
        void EditRead(Read read, string plateNumber, string plateState);

        /// <summary>
        /// Modifies the hit
        /// </summary>
        void EditHit(Hit hit, string read1PlateNumber, string read1PlateState, string read2PlateNumber, string read2PlateState);

        /// <summary>
        /// Deletes a read.
        /// </summary>
        void DeleteRead(LightRead read);

        #endregion

        #region Hit handling

        /// <summary>
        /// Accepts the hit
        /// </summary>
        void AcceptHit(Hit hit);

        /// <summary>
        /// Accepts and enforces the hit
        /// </summary>
        void EnforceHit(Hit hit);

        /// <summary>
        /// Auto Accept the hit
        /// </summary>
        bool AutoAcceptHit(Hit hit);
        
        /// <summary>
        /// Bypass enforcement for the hit.
        /// </summary>
        /// <returns></returns>
        bool BypassEnforcementHit(Hit hit);

        /// <summary>
        /// Accenpts and does not enforce the hit
        /// </summary>
        void NotEnforceHit(Hit hit);

        /// <summary>
        /// Generate the diagnostic zip file
        /// </summary>
        void GenerateDiagnosticZipFile();

        /// <summary>
        /// Rejects the specified hit
        /// </summary>
        void RejectHit(Hit hit);

        /// <summary>
        /// Rejects the specified hit
        /// </summary>
        void RejectHit(Hit hit, string rejectReason);

        /// <summary>
        /// Gets the minimum angle for the map to rotate, as a discrete abstraction of the SituationManager's 
        /// current map rotation.
        /// </summary>
        int MinAngleToRotateMap { get; }

        /// <summary>
        /// Gets whether to snap the map's rotation to a multiple of +/- 90 degrees.
        /// </summary>
        bool SnapMapRotationTo90Degrees { get; }

        /// <summary>
        /// Gets the list of hotlist categories.
        /// </summary>
        List<string> HotlistCategories { get; }

        /// <summary>
        /// Gets the list of attributes for new wanted plates. These are the attributes that the SHARPs are instructed to
        /// include when sending new wanted received after un-suspension. This allows the operator to edit the new 
        /// wanted plate read.
        /// </summary>
        List<string> NewWantedAttributes { get; }

        /// <summary>
        /// Gets the list of attributes for enforced hit reads. These are the attributes that the IOp are instructed to
        /// include with enforced hit reads. This allows the operator to edit these parameters via the IOp to fix issues
        /// with wrong states or missing plates.
        /// </summary>
        List<string> EnforcedHitAttributes { get; }

        /// <summary>
        /// Gets or sets a flag indicating if there are new errors for the current user.
        /// </summary>
        bool HasNewErrors { get; set; }

        #endregion

        #region Permit

        /// <summary>
        /// Gets or sets the current permit entered by the user
        /// </summary>
        Permit CurrentPermit { get; set; }

        #endregion

        #region Hotlist

        /// <summary>
        /// Gets a list of enabled hotlists available for selection.
        /// </summary>
        IEnumerable<Hotlist> SelectableHotlists { get; }

        /// <summary>
        /// Gets the currently selected hotlists.
        /// </summary>
        IEnumerable<Hotlist> SelectedHotlists { get; }

        /// <summary>
        /// Selects a hotlist.
        /// </summary>
        /// <param name="hotlist">Hotlist to select.</param>
        void SelectHotlist(Hotlist hotlist);

        /// <summary>
        /// Deselects a hotlist.
        /// </summary>
        /// <param name="hotlist">Hotlist to deselect.</param>
        void DeselectHotlist(Hotlist hotlist);

        /// <summary>
        /// Checks whether the hotlist is currently selected.
        /// </summary>
        /// <param name="hotlist">Hotlist to check.</param>
        /// <returns>True if selected, False otherwise.</returns>
        bool IsHotListSelected(Hotlist hotlist);

        /// <summary>
        /// Mutes the hotlists whose ids are in the list. The ids are Hotlist identifiers, not read
        /// or hit ids.
        /// </summary>
        void MuteHotlists(List<Guid> hotlistsThatShouldBeMuted);
        #endregion

        #region Zones and Overtimes

        /// <summary>
        /// Gets or sets the current overtime entered by the user
        /// </summary>
        Zone CurrentOvertime { get; set; }

        /// <summary>
        /// Gets or sets whether the overtime auto select feature is enabled
        /// </summary>
        bool AutoselectEnabledOvertime { get; set; }

        /// <summary>
        /// Gets or sets whether the permit auto select feature is enabled
        /// </summary>
        bool AutoselectEnabledPermit { get; set; }

        /// <summary>
        /// Gets or sets whether the zone autoselect is enabled
        /// </summary>
        bool AutoselectEnabledZone { get; set; }

        /// <summary>
        /// Gets or sets the current zone selected.
        /// </summary>
        PatrollerNamedPolygon2D CurrentZone { get; set; }

        #endregion

        #region MLPI specific methods / properties

        /// <summary>
        /// Gets the patroller's installation type
        /// </summary>
        PatrollerInstallationType PatrollerInstallationType { get; }

        /// <summary>
        /// Gets or set the current route in MLPI mode.
        /// </summary>
        MlpiLocation CurrentMLPILocation { get; set; }

        /// <summary>
        /// Gets the list of MLPI routes.
        /// </summary>
        List<Mlpi> MLPIs { get; }

        /// <summary>
        /// Gets or sets the Hal client
        /// </summary>
        IHalClient HalClient { get; set; }

        #endregion

        /// <summary>
        /// Gets the list of hotlist reject reasons available
        /// </summary>
        List<string> HotlistRejectReasons { get; }

        /// <summary>
        /// Gets the list of overtime reject reasons available
        /// </summary>
        List<string> OvertimeRejectReasons { get; }

        /// <summary>
        /// Gets the list of permit reject reasons available
        /// </summary>
        List<string> PermitRejectReasons { get; }

        /// <summary>
        /// Gets the list of expiry duration available (in Days)
        /// </summary>
        List<int> NewWantedExpiryDays { get; }

        /// <summary>
        /// Gets the plate reader selected for the live display. If it's blank then the selection only concerns the camera.
        /// </summary>
        string LivePlateReaderSelected { get; }

        /// <summary>
        /// Gets the camera selected for the live display.
        /// </summary>
        string LiveCameraSelected { get; }
        /// <summary>
        /// Returns the current zone as display text, for the user's present position.
        /// </summary>
        string GetZoneString();

        /// <summary>
        /// Function to return all the overtimes in which the current user is located.
        /// </summary>
        /// <returns></returns>
        List<Zone> GetInOvertimes();

        /// <summary>
        /// Function to return all the permits in which the current user is located.
        /// </summary>
        /// <returns></returns>
        List<Permit> GetInPermits();

        /// <summary>
        /// Function to return all the zones in which the current user is located.
        /// </summary>
        /// <returns></returns>
        List<PatrollerNamedPolygon2D> GetInZones();

        /// <summary>
        /// Returns the overtime zones in sorted order, for lists where the order shown to the user
        /// matters.
        /// </summary>
        List<Zone> GetSortedOvertimeZones();

        /// <summary>
        /// Returns the permits in sorted order, for lists where the order shown to the user
        /// matters.
        /// </summary>
        List<Permit> GetSortedPermits();

        /// <summary>
        /// Returns the patrol zones in sorted order, for lists where the order shown to the user
        /// matters.
        /// </summary>
        List<PatrollerNamedPolygon2D> GetSortedZones();

        /// <summary>
        /// Returns every polygon known to the patroller, not only those that contain the current
        /// position.
        /// </summary>
        List<PatrollerNamedPolygon2D> GetAllPolygons();

        /// <summary>
        /// Picks one overtime zone when the current position falls in more than one.
        /// </summary>
        void ResolveConflictOvertime(Zone chosenPolygon);

        /// <summary>
        /// Picks one permit when the current position falls in more than one.
        /// </summary>
        void ResolveConflictPermit(Permit chosenPolygon);

        /// <summary>
        /// Picks one zone when the current position falls in more than one.
        /// </summary>
        void ResolveConflictZone(PatrollerNamedPolygon2D chosenPolygon);

        /// <summary>
        /// The plate readers attached to this patroller. The reader names used by the camera and
        /// exposure methods refer to these readers.
        /// </summary>
        List<PlateReader> AttachedPlateReaders { get; }

        /// <summary>
        /// Event sent when the active camera is changed.
        /// </summary>
        event EventHandler ActiveCameraChanged;

        /// <summary>
        /// Offloads the given type of data to the remote system.
        /// </summary>
        void Offload(OffloadType offloadType);

        /// <summary>
        /// Cancels any offload operation in progress.
        /// </summary>
        void CancelOffload();

        /// <summary>
        /// Event triggered when the offload status changed
        /// </summary>
        event EventHandler OffloadStatusChanged;

        /// <summary>
        /// Event sent when a new wanted has been added
        /// </summary>
        event EventHandler NewWantedAdded;

        /// <summary>
        /// Returns true if the offload is available. False if not.
        /// </summary>
        bool OffloadAvailable { get; }

        /// <summary>
        /// Returns true if there was a pending offload detected at startup. Will return false if this value has already been checked.
        /// </summary>
        bool PendingOffloadDetectedAtStartup { get; }

        #region New Wanted
        /// <summary>
        /// Creates a NewWanted that is not yet stored. Pass it to AddNewWanted to persist it.
        /// </summary>
        NewWanted CreateNewWanted();
        /// <summary>
        /// Adds the NewWanted to the new-wanted plate list. Returns false if it was not added.
        /// </summary>
        bool AddNewWanted(NewWanted newWanted);
        /// <summary>
        /// Removes the NewWanted from the new-wanted plate list. Returns false if it was not
        /// removed.
        /// </summary>
        bool DeleteNewWanted(NewWanted newWanted);
        #endregion

        /// <summary>
        /// Does a manual capture.
        /// </summary>
        /// <param name="plateNumber">The plate number.</param>
        /// <param name="plateState">The plate state.</param>
        /// <param name="cameraOrientation">The camera orientation.</param>
        void ManualCapture(string plateNumber, string plateState, CameraOrientationType cameraOrientation);

        /// <summary>
        /// Occurs when the server connection status has changed.
        /// </summary>
        event EventHandler ServerConnectionChanged;

        #region SHARP Configuration

        /// <summary>
        /// Will suspend the plate readers
        /// </summary>
        bool IsSuspended { get; }

        /// <summary>
        /// Returns whether mlpi mode is activated or not
        /// </summary>
        bool IsMLPIEnabled { get; }

        /// <summary>
        /// Returns whether motoscan mode is activated.
        /// </summary>
        bool IsMotoScanMode { get; }

        /// <summary>
        /// Returns whether curbsense mode is activated
        /// </summary>
        bool IsCurbSenseMode { get; }

        /// <summary>
        /// Returns whether permit mode is enabled
        /// </summary>
        bool IsPermitEnabled { get; }

        /// <summary>
        /// Returns whether overtime mode is enabled
        /// </summary>
        bool IsOvertimeEnabled { get; }

        /// <summary>
        /// Gets the max with and max height of reads. At the moment this is used to limit QualaZoIODaemon memory usage on archiver playback.
        /// </summary>
        Size MaxImagesSize { get; set; }

        /// <summary>
        /// Releases the local resources used
        /// </summary>
        void PrepareExit(bool shutdown);

        /// <summary>
        /// Changes the user password
        /// </summary>
        /// <param name="oldPassword">Old password.</param>
        /// <param name="newPassword">Newly set password.</param>
        /// <returns>True is the change of the password was successful</returns>
        bool ChangePassword(string oldPassword, string newPassword);

        /// <summary>
        /// Returns true if the database connection is succesful
        /// </summary>
        bool IsDatabaseConnected { get; }

        /// <summary>
        /// Returns true if the user is logged on
        /// </summary>
        bool IsLoggedOn { get; }

        /// <summary>
        /// Returns true if the component is ready.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Gets the database exception.
        /// </summary>
        DatabaseNotAvailableException DatabaseException { get; }

        /// <summary>
        /// Gets the current position
        /// </summary>
        /// <remarks>
        /// Value should come from the position of either a GPS Simulator of a Real GPS
        /// </remarks>
        Position CurrentPosition { get; }

        /// <summary>
        /// Sets the current position
        /// </summary>
        /// <remarks>
        /// Value should come from the position of either a GPS Simulator of a Real GPS      
        /// </remarks>
        void SetPosition(Position position);

        /// <summary>
        /// Occurs when the gps position changes.
        /// </summary>
        event EventHandler<UnitGpsPositionEventArgs> PositionChanged;

        #region Camera Exposure Control
        /// <summary>
        /// Gets the camera's auto exposure state
        /// </summary>
        bool GetAutoExposure(string plateReader);

        /// <summary>
        /// Gets the auto exposure value of cameras in the given orientation
        /// </summary>
        /// <param name="orientation">Camera's orientation</param>
        /// <returns>Current auto exposure value</returns>
        bool GetAutoExposure(CameraOrientationType orientation);

        /// <summary>
        /// Sets the auto exposure state of all cameras
        /// </summary>
        /// <param name="plateReader">Plate reader name</param>
        /// <param name="value">Auto-exposure state</param>
        void SetAutoExposure(string plateReader, bool value);

        /// <summary>
        /// Gets the camera's exposure value
        /// </summary>
        int GetCameraExposure(string plateReader, string camera);

        /// <summary>
        /// Reads the exposure by orientation and camera type rather than by reader and camera name.
        /// </summary>
        int GetCameraExposure(CameraOrientationType orientation, PlateReaderCameraType cameraType);

        /// <summary>
        /// Sets the camera's exposure value
        /// </summary>
        void SetCameraExposure(string plateReader, string camera, int exposure);

        /// <summary>
        /// Sets the exposure by orientation and camera type rather than by reader and camera name.
        /// </summary>
        void SetCameraExposure(CameraOrientationType orientation, PlateReaderCameraType cameraType, int exposure);

        /// <summary>
        /// Returns the enabled state of the plate reader.
        /// </summary>
        /// <param name="sharpName">Plate reader name.</param>
        /// <returns>True if enabled</returns>
        bool GetSharpEnabled(string sharpName);

        /// <summary>
        /// Returns the enabled state of the camera
        /// </summary>
        /// <param name="pPlateReaderName">plate reader name</param>
        /// <returns>True if enabled</returns>
        bool GetCameraEnabled(string pPlateReaderName);

        /// <summary>
        /// Gets the Enable state of a camera
        /// </summary>
        /// <param name="pPlateReaderName">Plate reader's name</param>
        /// <param name="pCameraName">Camera's name</param>
        /// <returns></returns>
        bool GetCameraEnabled(string pPlateReaderName, string pCameraName);

        /// <summary>
        /// Returns true if the camera is enabled
        /// </summary>
        /// <param name="cameraOrientationType"></param>
        /// <returns></returns>
        bool GetCameraEnabled(CameraOrientationType cameraOrientationType);

        /// <summary>
        /// Gets a value indicating whether auxiliary camera is available for use in the given orientation. The
        /// auxiliary camera can be enabled by the operator at a later date for example for tire images or overview,
        /// which explains why the requirement is based on orientation and not on camera state.
        /// </summary>
        /// <param name="orientation">Orientation to check.</param>
        /// <returns>True if the auxiliary camera is available, false if not.</returns>
        bool GetHasAuxilliaryCamera(CameraOrientationType orientation);
        #endregion

        #region Camera Exposure Control - Asynchronous methods

        /// <summary>
        /// Begins an asynchronous operation to get the auto exposure value of cameras in the given orientation
        /// </summary>
        /// <param name="orientation">Camera's orientation</param>
        /// <param name="callback">The AsyncCallback object so the called method is notified when the asynchronous 
        /// operation is completed</param>
        /// <param name="asyncState">The AsyncState to be returned with the AsyncCallback</param>
        /// <returns>An System.IAsyncResult object that can be used to end the asynchronous operation using Patroller's EndGetAutoExposure method</returns>
        IAsyncResult BeginGetAutoExposure(CameraOrientationType orientation, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Ends an asynchronous operation to get the auto exposure value of cameras in the given orientation
        /// </summary>
        /// <param name="ar">Pending asynchronous request</param>
        /// <returns>Current auto exposure value</returns>
        bool EndGetAutoExposure(IAsyncResult ar);

        /// <summary>
        /// Begins an asynchronous operation to get the current exposure value of cameras in the given orientation and of the given type
        /// </summary>
        /// <param name="orientation">Camera's orientation</param>
        /// <param name="cameraType">Camera's type</param>
        /// <param name="callback">The AsyncCallback object so the called method is notified when the asynchronous 
        /// operation is completed</param>
        /// <param name="asyncState">The AsyncState to be returned with the AsyncCallback</param>
        /// <returns>An System.IAsyncResult object that can be used to end the asynchronous operation using Patroller's EndGetCameraExposure method</returns>
        IAsyncResult BeginGetCameraExposure(CameraOrientationType orientation, PlateReaderCameraType cameraType, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Ends an asynchronous operation to get the current exposure value of the camera of the specified orientation and type
        /// </summary>
        /// <param name="ar">Pending asynchronous request</param>
        /// <returns>Current exposure value</returns>
        int EndGetCameraExposure(IAsyncResult ar);

        /// <summary>
        /// Getting a snapshot is an async operation because it involves communicating with a network device (camera).
        /// </summary>
        /// <param name="plateReader">plate reader name</param>
        /// <param name="camera">camera name</param>
        /// <returns></returns>
        IAsyncResult BeginGetSnapshot(string plateReader, string camera);

        /// <summary>
        /// Getting a snapshot is an async operation because it involves communicating with a network device (camera).
        /// </summary>
        /// <param name="plateReader">plate reader name</param>
        /// <param name="camera">camera name</param>
        /// <returns></returns>
        IAsyncResult BeginGetSnapshot(string plateReader, string camera, Size size);

        /// <summary>
        /// Getting a snapshot is an async operation because it involves communicating with a network device (camera).
        /// </summary>
        /// <param name="plateReader">plate reader name</param>
        /// <param name="camera">camera name</param>
        /// <param name="callback"></param>
        /// <param name="asyncState"></param>
        /// <returns></returns>
        IAsyncResult BeginGetSnapshot(string plateReader, string camera, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Getting a snapshot is an async operation because it involves communicating with a network device (camera).
        /// </summary>
        /// <param name="plateReader">plate reader name</param>
        /// <param name="camera">camera name</param>
        /// <param name="callback"></param>
        /// <param name="asyncState"></param>
        /// <returns></returns>
        IAsyncResult BeginGetSnapshot(string plateReader, string camera, Size size, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Begins an asynchronous operation to get a snapshot of cameras in the given orientation and of the given type
        /// </summary>
        /// <param name="orientation">Camera's orientation</param>
        /// <param name="cameraType">Camera's type</param>
        /// <param name="callback">The AsyncCallback object so the called method is notified when the asynchronous 
        /// operation is completed</param>
        /// <param name="asyncState">The AsyncState to be returned with the AsyncCallback</param>
        /// <returns>An System.IAsyncResult object that can be used to end the asynchronous operation using Patroller's EndGetSnapshot method</returns>
        IAsyncResult BeginGetSnapshot(CameraOrientationType orientation, PlateReaderCameraType cameraType, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Begins an asynchronous operation to get a snapshot of cameras in the given orientation and of the given type
        /// </summary>
        /// <param name="orientation">Camera's orientation</param>
        /// <param name="cameraType">Camera's type</param>
        /// <param name="size">Max image size</param>
        /// <param name="callback">The AsyncCallback object so the called method is notified when the asynchronous 
        /// operation is completed</param>
        /// <param name="asyncState">The AsyncState to be returned with the AsyncCallback</param>
        /// <returns>An System.IAsyncResult object that can be used to end the asynchronous operation using Patroller's EndGetSnapshot method</returns>
        IAsyncResult BeginGetSnapshot(CameraOrientationType orientation, PlateReaderCameraType cameraType, Size size, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Ends an asynchronous operation to get a snapshot of the camera
        /// </summary>
        /// <param name="ar">Pending asynchronous request</param>
        /// <returns>The camera image</returns>
        CameraImage EndGetSnapshot(IAsyncResult ar);
        #endregion

        /// <summary>
        /// Get all the download info that was cached.
        /// </summary>
        /// <returns></returns>
        IEnumerable<PlatelistsUpdateCompletedEventArgs> GetCachedPlatelistsUpdateCompletedEvents();

        /// <summary>
        /// Get information about model lists download.
        /// </summary>
        /// <param name="includeCovert">True to include covert download info.</param>
        /// <returns>A list of DownloadInfo.</returns>
        List<DownloadInfo> GetDownloadInfo(bool includeCovert);

        /// <summary>
        /// Returns the current diagnostics reported by the patroller.
        /// </summary>
        List<Diagnostic> GetDiagnostics();

        /// <summary>
        /// Returns the messages received so far. New messages are announced through MessageChanged.
        /// </summary>
        List<Message> GetMessages();

        #region Live mode
        /// <summary>
        /// Event sent when a new live image is ready
        /// </summary>
        event DelegateImage LiveImageChanged;

        /// <summary>
        /// Starts to listen for a live feed for a given plate reader/camera.
        /// </summary>
        /// <param name="plateReader">The plate reader.null to just send the camera</param>
        /// <param name="cameraName">The camera.</param>
        void StartLiveFeed(string plateReader, string cameraName, System.Drawing.Size maxSize);

        /// <summary>
        /// Stops listening for the live feed.
        /// </summary>
        void StopLiveFeed();
        #endregion

        #region Printing
        /// <summary>
        /// Prints the hit given in input.
        /// </summary>
        /// <param name="mapImage1"></param>
        /// <param name="hit"></param>
        void PrintHit(Hit hit, BitmapSource mapImage1, BitmapSource mapImage2);

        /// <summary>
        /// Prints the read given in input.
        /// </summary>
        /// <param name="mapImage"></param>
        /// <param name="read"></param>
        void PrintRead(Read read, BitmapSource mapImage);

        /// <summary>
        /// Prints the hit given in input.
        /// </summary>
        /// <param name="mapImage1"></param>
        /// <param name="hitId"></param>
        void PrintHit(Guid hitId, BitmapSource mapImage1, BitmapSource mapImage2);

        /// <summary>
        /// Prints the read given in input.
        /// </summary>
        /// <param name="mapImage"></param>
        /// <param name="readId"></param>
        void PrintRead(Guid readId, BitmapSource mapImage);
        #endregion

        /// <summary>
        /// A value indicating if the reject dialog should ask user if there was an infraction.
        /// </summary>
        bool ShowNoInfractionOption { get; }

        /// <summary>
        /// Gets the available accept reasons.
        /// </summary>
        List<AcceptReasonsGroupXml> AcceptReasons { get; }

        /// <summary>
        /// True if the occupation is connected to the server.
        /// </summary>
        bool IsConnectedToServer { get; }
        
        /// <summary>
        /// True if hits are supported.
        /// </summary>
        bool SupportsHits { get; }

        /// <summary>
        /// True if hotlist is suppored. False otherwise.
        /// </summary>
        bool SupportsHotlist { get; }
        
        /// <summary>
        /// True if maps are supported.
        /// </summary>
        bool SupportsMaps { get; }

        /// <summary>
        /// True if overtime is supported.
        /// </summary>
        bool SupportsOvertime { get; }

        /// <summary>
        /// True if MLPIs are supported.
        /// </summary>
        bool SupportsMLPI { get; }
        
        /// <summary>
        /// True if shared permit are supported.
        /// </summary>
        bool SupportsSharedPermit { get; }
        
        /// <summary>
        /// True if permit is supported.
        /// </summary>     
        bool SupportsPermit { get; }

        /// <summary>
        /// True if zone is supported.
        /// </summary>
        bool SupportsZone { get; }

        /// <summary>
        /// Gets whether Patroller is currently uploading data.
        /// </summary>
        bool IsBusySendingDataSharing { get; }

        /// <summary>
        /// Gets whether there are still data in the patroller data sharing queue that should be uploaded to Security Center.
        /// </summary>
        /// <remarks>
        /// Patroller currently supports single-occupation Data-Sharing, but Security Center might port this feature to multi-occupation Data-Sharing.
        /// Properties named as HasPendingXUploads hold the notion that they only represent data in one Occupation.
        /// </remarks>
        bool HasPendingCurbSenseUploads { get; }

        /// <summary>
        /// Gets a boolean indicating the camera mode
        /// </summary>
        bool IsLeftRightCameraMode { get; }

        /// <summary>
        /// Gets a boolean indicating if Data-Sharing feature is currently enabled.
        /// </summary>
        bool SupportsDataSharing { get; }

        /// <summary>
        /// Gets a boolean indicating if Overtime-Tire Image feature is currently enabled.
        /// </summary>
        bool SupportsOvertimeWithTireImages { get; }

        /// <summary>
        /// Gets the current camera mode if in left-right
        /// </summary>
        PatrollerLeftRightMode CurrentLeftRightMode { get; }

        /// <summary>
        /// Gets the current the camera mode
        /// </summary>
        PatrollerLeftRightMode CurrentCameraMode { get; }

        /// <summary>
        /// Gets the desired camera mode
        /// </summary>
        PatrollerLeftRightMode DesiredLeftRightMode { get; }

        /// <summary>
        /// Make the camera cycle through the modes
        /// </summary>
        void CycleThroughLeftRightCameraMode();

        #region Reads
        /// <summary>
        /// Gets all the reads that are due for processing.
        /// </summary>
        /// <param name="timestamp">The query time stamp</param>
        /// <param name="ct">The token to cancel the operation.</param>
        /// <returns>The list of IDs of reads that should trigger a hit upon arrival.</returns>
        IList<Guid> GetDueReads(DateTime timestamp, CancellationToken ct);
        #endregion

        /// <summary>
        /// Event triggered when at least one hotlist has parsed its entities for the first time.
        /// The hotlists do their parsing in a tasks which is not synchronoused. Therefore you should
        /// only request hits on the comparing monitor once this event is triggered.
        /// </summary>
        /// <remarks>
        /// This event might even fire before <see cref="ErrorOnInitialization"/> is called.
        /// You should be aware of this.
        /// </remarks>
        event EventHandler HotlistsParsedFirstTime;

        /// <summary>
        /// Informs QualaZo server of an image click event.
        /// </summary>
        void LprImageClicked(Read read, LprImageClickedSource source);

        /// <summary>
        /// Cycle through available MLPIs
        /// </summary>
        void SelectNextMlpiRoute();

        /// <summary>
        /// Cycle through available MLPIs
        /// </summary>
        void SelectPreviousMlpiRoute();

        /// <summary>
        /// Start hit processing (sounds, disk-writes, automatic accept)
        /// </summary>
        void StartProcessingHit();

        /// <summary>
        /// Stops hit processing (sounds, disk-writes, automatic accept)
        /// </summary>
        void StopProcessingHit();

        /// <summary>
        /// View the Log file(s).
        /// </summary>
        void ViewLogFile();

        /// <summary>
        /// Display the accept reasons when validating a hit.
        /// </summary>
        bool DisplayAcceptReasons { get; }

        /// <summary>
        /// When the window state changes
        /// </summary>
        event EventHandler<WindowStateEventArgs> WindowStateChanged;

        /// <summary>
        /// The zone mode on this platform.
        /// </summary>
        ZoneModeType ZoneMode { get; }


        /// <summary>
        /// Show due reads on the condition patroller is suspended.
        /// </summary>
        void ShowDueReads();

        /// <summary>
        /// Hide due reads.
        /// </summary>
        void HideDueReads();

        /// <summary>
        /// When show due reads status changes.
        /// </summary>
        event EventHandler<ShowDueReadsEventArgs> ShowDueReadsChanged;

        /// <summary>
        /// Sets the window state.
        /// </summary>
        /// <param name="newWindowState"></param>
        void SetWindowState(WindowState newWindowState);

        /// <summary>
        /// Searches all hit in the database.
        /// </summary>
        /// <returns>The list of ids for hit in the database.</returns>
        IList<Guid> SearchAllHits();

        /// <summary>
        /// Searches all reads in the database.
        /// </summary>
        /// <returns>The list of ids for reads in the database.</returns>
        IList<Guid> SearchAllReads();

        /// <summary>
        /// Gets the list of vehicles the corresponds to the read ids given in parameter.
        /// </summary>
        /// <param name="vehicleIds">The list of read ids.</param>
        /// <param name="includeCameraImages">True to include camera images.</param>
        /// <returns>The list of vehicles.</returns>
        IList<Common.Entities.Vehicle> GetVehiclesFromIds(IList<Guid> vehicleIds, bool includeCameraImages);

        /// <summary>
        /// Gets the list of vehicle location for all read currently in the database.
        /// </summary>
        /// <returns>The list of read locations.</returns>
        IList<ReadLocation> ReadVehicleLocations();

        /// <summary>
        /// Gets the IO Services form.
        /// </summary>
        /// <returns>The form.</returns>
        Form GetIOServicesForm();
        
        /// <summary>
        /// Sends command to QualaZo IO Service to synchronize the Plate Reader's clock.
        /// </summary>
        void SynchronizeSharpClock();

        /// <summary>
        /// Schedules a database drop / delete by sending command to Qualazo IO Daemon
        /// </summary>
        bool ScheduleDatabaseDrop();

        /// <summary>
        /// Sends command to QualaZo IO Daemon to delete all its db records to QualaZo IO Daemon and then restarts it.
        /// </summary>
        bool DeleteAllRecords(bool excludeManualHotlistEntries);

        /// <summary>
        /// Obtains whether a user is an administrator
        /// </summary>
        bool IsAdministrator { get; }

        /// <summary>
        /// The user login name
        /// </summary>
        string UserLoginName { get; }

        /// <summary>
        /// The user full name
        /// </summary>
        string UserFullName { get; }

        /// <summary>
        /// Add entries to log file
        /// </summary>
        /// <param name="auditTrailActionType"></param>
        /// <param name="dictionary"></param>
        void Log(string auditTrailActionType, Dictionary<string, string> dictionary);

        /// <summary>
        /// Gets the content of the next upload as an indicator to progress updates
        /// </summary>
        void ContentOfNextOffload(out int nbReads, out int nbHits, out int nbPositions);

        /// <summary>
        /// Returns the earliest stored read that matches the plate of the given read.
        /// </summary>
        Read GetFirstMatchingRead(Read read);

        /// <summary>
        /// Returns the most recent stored read that matches the plate of the given read.
        /// </summary>
        Read GetLastSeenRead(Read read);

        /// <summary>
        /// Method to edit a NewWanted.
        /// </summary>
        /// <param name="uneditedNewWanted">This is the NewWanted as it is prior to being edited by the user. It's the one returned by GetLicensePlate()</param>
        /// <param name="newWanted">This is the Edited NewWanted that should represent the original, but with the User's edits applied</param>
        /// <returns>True if successful</returns>
        bool EditNewWanted(NewWanted uneditedNewWanted, NewWanted newWanted);

        /// <summary>
        /// Returns the collection that has the NewWanted LicensePlates in it. 
        /// </summary>
        List<NewWanted> NewWanted { get; }

        /// <summary>
        /// Get all reads that can be deleted from MLPI location
        /// </summary>
        /// <returns></returns>
        List<Guid> GetDeletableMlpiReads();

        /// <summary>
        /// Get all reads that can be deleted from current MLPI location
        /// </summary>
        /// <returns></returns>
        List<Guid> GetDeletableMlpiReads(Guid zoneId);

        /// <summary>
        /// Get all reads that can be deleted from current MLPI location
        /// </summary>
        /// <returns></returns>
        List<Guid> GetDeletableMlpiReads(Guid zoneId, Guid rowId);

        /// <summary>
        /// Delete reads by using their Ids
        /// </summary>
        void DeleteReads(IEnumerable<Guid> readIds);

        /// <summary>
        /// Gets the number of reads in the current MLPI location.
        /// </summary>
        /// <returns>The number of reads.</returns>
        int GetCurrentMlpiZoneReadCount();

        /// <summary>
        /// Sets the suspended state
        /// </summary>
        /// <param name="isSuspended"></param>
        /// <returns></returns>
        Task SetIsSuspendedAsync(bool isSuspended);

        /// <summary>
        /// Enabled/disables all the sharps of the specified orientation.
        /// </summary>
        /// <param name="cameraOrientationType">The desired camera orientation to enable/disable</param>
        /// <param name="isEnabled">If the camera should be enabled/disabled.</param>
        void SetCameraEnabledAsync(CameraOrientationType cameraOrientationType, bool isEnabled);
        
        /// <summary>
        /// Asynchronously initializes the patroller.
        /// </summary>
        Task InitializeAsync();

        /// <summary>
        /// Gets the number of cameras that are disconnected in the Patroller.
        /// </summary>
        int GetDisconnectedCamerasCount();

        /// <summary>
        /// Rematches all past reads in the current offload to find the given hotlists
        /// </summary>
        /// <param name="hotlists">The hotlists to rematch</param>
        /// <param name="matchingProgress">The progress associated with the matching to allow the caller to 
        /// provide real time update of the matching.</param>
        /// <param name="ct">The token to cancel the task</param>
        /// <returns></returns>
        Task RematchAsync(IList<Guid> hotlists, IProgress<MatchingProgressEventArgs> matchingProgress, CancellationToken ct);

        /// <summary>
        /// Rematches all past reads in the current offload to find the given covert hotlists
        /// </summary>
        /// <param name="hotlists">The hotlists to rematch</param>
        /// <returns></returns>
        Task RematchCovertAsync(IList<Guid> hotlists);

        /// <summary>
        /// Gets the new wanted Guid for setting purposes
        /// </summary>
        Guid NewWantedPlateListGuid { get; }

        /// <summary>
        /// Returns true if past reads have been logged and can be rematched, false if none found.
        /// </summary>
        /// <returns></returns>
        bool HasPastReadToRematch();

        /// <summary>
        /// Gets the camera exposure recommended by the camera.
        /// </summary>
        /// <param name="orientation">The camera orientation.</param>
        /// <returns></returns>
        double[] GetCameraExposures(CameraOrientationType orientation);

        /// <summary>
        /// Downloads the context lpr images related to a specific read guid.
        /// </summary>
        /// <param name="readId">The read id to download.</param>
        /// <returns>The download context lpr images dictionary, null if the download has failed.</returns>
        Task<Dictionary<ImagePurposeType, ImageWithId>> DownloadContextLprImagesAsync(Guid readId);

        /// <summary>
        /// Occurs when a download is requested.
        /// </summary>
        event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        /// <summary>
        /// Occurs when a download process has started.
        /// </summary>
        event EventHandler<EventArgs> DownloadStarted;

        /// <summary>
        /// Sets the identity info instance for Data-Sharing feature.
        /// </summary>
        /// <param name="identityInfo"></param>
        void SetDataSharingIdentityInfo(IdentityInfo identityInfo);
        
        /// <summary>
        /// Sets Data-Sharing service state to DataSharingStateType.InActive.
        /// </summary>
        void SetDataSharingAsNotActive();
        
        /// <summary>
        /// Sets Data-Sharing service state to DataSharingStateType.NotRegistered.
        /// </summary>
        void SetDataSharingNotRegistered();
        
        /// <summary>
        /// Sets Data-Sharing service state to DataSharingStateType.LoginFailed.
        /// </summary>
        void SetDataSharingLoginFailed();

        /// <summary>
        /// Event triggered when patroller starts data sharing upload
        /// </summary>
        event EventHandler<UploadStartedEventArgs> UploadStarted;

        /// <summary>
        /// Event triggered when patroller completes data sharing upload (all pending data has been successfully sent to Security Center)
        /// </summary>
        event EventHandler<UploadCompletedEventArgs> UploadCompleted;

        /// <summary>
        /// Gets an object containing the number of entries in queue for all services that can be uploaded to Security Center through Data Sharing
        /// </summary>
        PendingUploads GetPendingUploads();

        /// <summary>
        /// Gets the database interop.
        /// </summary>
        IDatabaseInterop DatabaseInterop { get; }
        #endregion
    }
}

/*
 * Acts as the single gateway between the patrol application and its SQL Server store, passing most
 * reads and writes to an IDatabaseInterop and adding the session, lockout, retention and failure
 * rules around them. Event handlers for hits, vehicles, unit states and manual hotlist entries
 * write incoming data. All of those writes share one failure counter and one IsDatabaseFull flag,
 * so a full database or repeated failures stop further writes until restart. Login and Logout swap
 * the User property, whose setter closes the old login record, opens or merges a new one and then
 * raises UserChanged. Most review queries return null or empty while no user is logged in, and
 * take their time window from the current login record. A one-minute timer keeps the unit active
 * period's end time up to date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Lantedor.QualaZo.Common.Collection;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.IO;
using Lantedor.QualaZo.Common.LifeCycle;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Xml;
using Hit = Lantedor.QualaZo.Common.Entities.Hit;
using Zone = Lantedor.QualaZo.Common.Entities.Zone;
using Lantedor.QualaZo.Patroller.Core.Net;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Lantedor.QualaZo.Common.Reflection;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.IO;
using Lantedor.Matcher;
using Lantedor.QualaZo.Data;
using Lantedor.Security.Cryptography;

// ReSharper disable CheckNamespace

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
   /// <summary>
   /// Class providing all the interactions between the Patroller and its Microsoft SQL database.
   /// </summary>
   public class DatabaseAdapter : IDatabaseAdapter, IVehicleListener, IHitListener, IUnitStateListener, IManualHotlistEntryListener
   {
      /// <summary>
      /// Threshold for the failure counter in OnErrorCheckIfMustDisableWrites. Each failed write
      /// adds one, each successful write removes one, and reaching this value disables all writes.
      /// </summary>
      private const int CMaxNumberOfFailedWrites = 5;
      /// <summary>
      /// SQL error number compared against the result of GetErrorNumber. A match sets
      /// IsDatabaseFull at once, without waiting for the failure counter to reach its threshold.
      /// </summary>
      private const int DatabaseFullErrorNumber = 1105;
      private const string DatabaseSourceName = "Database";
      /// <summary>
      /// Prefix that GetErrorNumber looks for in exception messages that are not SqlException. The
      /// text after the prefix is parsed as the error number.
      /// </summary>
      private const string ErrorNumberString = "Error number: ";
      /// <summary>
      /// Compared directly with Drive.AvailableSpace in EnoughDiskSpace, so it must be expressed in
      /// the same unit that Drive returns.
      /// </summary>
      private const int MinimumDiskSpace = 500; // In megabytes
      public readonly string SettingLocalDatabaseBackupDirectory = AssemblyUtil.ExecutableRootPath + "BackOfficeDatabaseBackups";
      /// <summary>
      /// Minimum change in ArcLengthDistance that HandleUnitStateChanged needs before it stores
      /// another unit state. Positions closer together than this to the last stored state are
      /// dropped.
      /// </summary>
      private const double SettingUnitStateSamplingDistance = 10; // In meters

      /// <summary>
      /// Serialises the User setter so that closing the old login record, swapping the user and
      /// opening the new record happen as one step.
      /// </summary>
      private readonly object m_lock = new object();
      /// <summary>
      /// Guards the lazy creation in the Unit getter, so that concurrent first reads cannot both
      /// call GetUnit and create two unit rows.
      /// </summary>
      private readonly object m_unitLock = new object();
      private readonly IActiveDirectoryAdapter m_activeDirectory = new ActiveDirectoryAdapter();
      /// <summary>
      /// Retention passed to every WriteVehicle and ReplaceVehicle call. It is set in the
      /// constructor from the storage-duration setting in hours. DeleteOldRecords raises it when a
      /// long term overtime zone needs longer retention, and OverrideReadsRetentionTime replaces it
      /// outright.
      /// </summary>
      private TimeSpan m_readsExpirationDuration;

      private IDatabaseInterop m_databaseInterop;

      private IUser m_defaultUser;
      private bool m_disposed;

      /// <summary>
      /// Rises by one on each counted failure and falls by one on each success, never going below
      /// zero. Writes are disabled when it reaches CMaxNumberOfFailedWrites.
      /// </summary>
      private int m_numberOfFailedWritesToDatabase;

      /// <summary>
      /// Last unit state actually written. HandleUnitStateChanged measures the sampling distance
      /// from this state, not from the most recent event.
      /// </summary>
      private UnitState m_oldUnitState;

      private Timer m_timerWriteUnitActivePeriod;

      /// <summary>
      /// Volatile so that the double-checked lock in the Unit getter never sees a half-published
      /// value from another thread.
      /// </summary>
      private volatile Unit m_unit;
      private UnitActivePeriod m_unitActivePeriod;
      private IUser m_user;

      #region Events

      /// <summary>
      /// List of objects that subscribed to receive events when the user object changes.
      /// </summary>
      public event ProviderEventArgsDelegate<IUserProvider, UserChangedEventArgs> UserChanged;
      #endregion Events

      #region Constructors

      /// <summary>
      /// Instantiate a database class for a given database.
      /// </summary>
      /// <param name="dbInterop">Object providing the interactions with the DBMS</param>
      /// <param name="activeDirectory">Object providing the interactions with the ActiveDirectory DBMS</param>
      public DatabaseAdapter(IDatabaseInterop dbInterop, IActiveDirectoryAdapter activeDirectory)
      {
         // This replaces the adapter created by the field initializer, so the injected Active
         // Directory adapter is the one SecureLogin uses.
         m_activeDirectory = activeDirectory;
         DropDatabaseAtDispose = false;

         // Must be assigned before the Unit check below, because reading Unit calls GetUnit, which
         // reads and writes through the interop.
         m_databaseInterop = dbInterop;

         // When no unit can be read or created, the constructor returns early. No active period is
         // written and no timer starts, and m_readsExpirationDuration stays TimeSpan.Zero until
         // OverrideReadsRetentionTime or DeleteOldRecords assigns it.
         if (Unit == null)
            return;

         DateTime startTime = DateTime.Now;
         // Start and end are both set to the same instant. Assigning through the property setter
         // writes this first period row at once.
         UnitActivePeriod = new UnitActivePeriod(Unit, startTime, startTime);
         // Due time 0 with a 60000 ms period, so WriteUnitActivePeriod runs immediately and then
         // once a minute. Each run moves the period's end time forward to the current time.
         m_timerWriteUnitActivePeriod = new Timer(WriteUnitActivePeriod, null, 0, 60000); // 1 minute

         m_readsExpirationDuration = new TimeSpan(SettingsManager.SettingRecordStorageDuration, 0, 0);
      }
      #endregion Constructors

      #region Properties

      /// <summary>
      /// Lazily reads the default user from the database on first access and caches it. A null
      /// result is not cached, so each later access queries again until one is found.
      /// </summary>
      private IUser DefaultUser
      {
         get
         {
            if (m_defaultUser == null)
            {
               m_defaultUser = UserReader.ReadDefaultUser();
            }
            return m_defaultUser;
         }
      }

      /// <summary>
      /// Gets whether last offload run went in continuing shift mode.
      /// </summary>
      public bool ContinuingWorkShift { get; private set; }

      /// <summary>
      /// Gets current database name
      /// </summary>
      public String DatabaseLongTermName
      {
         get { return m_databaseInterop.DatabaseLongTermName; }
      }

      /// <summary>
      /// Gets or sets whether to drop database on program exit.
      /// </summary>
      public bool DropDatabaseAtDispose { get; set; }

      /// <summary>
      /// Gets a flag that indicates that the drive has enough disk space
      /// </summary>
      public bool EnoughDiskSpace
      {
         get
         {
            try
            {
               // Any exception from the drive query is caught below and reported as not enough
               // space. An unreadable drive therefore blocks any caller that checks this flag.
               return Drive.AvailableSpace(SettingLocalDatabaseBackupDirectory) > MinimumDiskSpace;
            }
            catch (Exception exception)
            {
               MessageManager.This.PostWarning("Offload", "Cannot check drive space.", exception);
               return false;
            }
         }
      }

      /// <summary>
      /// True if there is a user defined in database (login not needed), false otherwise (login required)
      /// </summary>
      public bool ExistsDefaultUser
      {
         get
         {
            // Short-circuit: when a login type is configured this returns true without reading the
            // database. The default user is looked up only when the login type is None.
            return SettingsManager.SettingLogin != LoginType.NoLogin || DefaultUser != null;
         }
      }

      /// <summary>
      /// True is connection to the database is established and patroller has not resign from patrolling right.
      /// </summary>
      public bool IsDatabaseConnected
      {
         get { return m_databaseInterop != null && m_databaseInterop.IsDatabaseConnected; }
      }

      /// <summary>
      /// True if database is full.
      /// Further actions on database will be disactivated.
      /// </summary>
      public bool IsDatabaseFull { get; private set; }

      /// <summary>
      /// Updates the odometry value in a vehicle record.
      /// </summary>
      /// <param name="plateNumber">Plate number</param>
      /// <param name="timeStamp">Detection time</param>
      /// <param name="odometry">Odometry value</param>
      /// <param name="unitState">Unit State</param>
      /// <returns>Number of records updated</returns>
      public int UpdateVehicleOdometry(String plateNumber, DateTime timeStamp, double odometry, UnitState unitState)
      {
         // One of several members that pass straight through to the interop, with no
         // IsDatabaseFull check, no user check and no exception handling. Errors reach the caller
         // unchanged.
         return m_databaseInterop.UpdateVehicleOdometry(plateNumber, timeStamp, odometry, unitState);
      }

      /// <summary>
      /// Add a camera into the database.
      /// </summary>
      /// <param name="cameraName"> The name of the camera to insert.</param>
      /// <param name="sourceName">The source name of the camera.</param>
      /// <param name="unitId">The id of the unit</param>
      public Guid WriteCamera(string cameraName, string sourceName, Guid unitId)
      {
         return m_databaseInterop.WriteCamera(cameraName, sourceName, unitId);
      }

      /// <summary>
      /// Read a tire image from the database.
      /// </summary>
      /// <param name="tireImageId">Id of the tire image to read.</param>
      /// <returns>Image of the tire</returns>
      public CameraImage ReadTireImage(Guid tireImageId)
      {
         return m_databaseInterop.ReadTireImage(tireImageId);
      }

      /// <summary>
      /// Read data sharing rule history.
      /// </summary>
      public RulesHistory ReadDataSharingRuleHistory()
      {
         return m_databaseInterop.ReadDataSharingRuleHistory();
      }

      /// <summary>
      /// Get Vehicle list from Database
      /// </summary>
      /// <param name="vehicleIds">Plates unique Ids</param>
      /// <param name="includeCameraImages">Indicates if vehicle contains camera image</param>
      /// <returns>The fetched vehicles list</returns>
      public List<Vehicle> GetVehiclesFromIds(IList<Guid> vehicleIds, Boolean includeCameraImages)
      {
         return m_databaseInterop.GetVehiclesFromIds(vehicleIds, includeCameraImages);
      }

      /// <summary>
      /// Saves read sent to the cloud in the database.
      /// </summary>
      /// <param name="readId">Id of the read to update.</param>
      /// <param name="isUploaded">Indicate if the read is uploaded.</param>
      public void MarkReadAsUploadedToCloud(System.Guid readId, bool isUploaded = true)
      {
         m_databaseInterop.MarkReadAsUploadedToCloud(readId, isUploaded);
      }

      /// <summary>
      /// Load link reads
      /// </summary>
      /// <param name="pHoursToPersistReads">Hours that reads should be loaded. After this time reads are removed from externalSource</param>
      /// <returns>List of vehicles with hits loaded from links</returns>
      public List<Vehicle> LoadLinkReads(Int32 pHoursToPersistReads)
      {
         return m_databaseInterop.LoadLinkReads(pHoursToPersistReads);
      }

      /// <summary>
      /// Load long term link reads for a specific zone
      /// </summary>
      /// <param name="pHoursToPersistReads">Hours that reads should be loaded. After this time reads are removed from externalSource</param>
      /// <param name="zoneName">Name of the zone</param>
      /// <returns>List of vehicles with hits loaded from links</returns>
      public List<Vehicle> LoadLongTermLinkReads(Int32 pHoursToPersistReads, String zoneName)
      {
         return m_databaseInterop.LoadLongTermLinkReads(pHoursToPersistReads, zoneName);
      }

      /// <summary>
      /// Replicates all data from long term overtime backup 
      /// </summary>
      /// <param name="backupFile"></param>
      /// <param name="deleteBeforeDate">Date before which old data in the LTO database will be deleted.</param>
      public Boolean ReplicateDataFromLongTermOvertime(string backupFile, DateTime deleteBeforeDate)
      {
         return m_databaseInterop.ReplicateDataFromLongTermOvertime(backupFile, deleteBeforeDate);
      }

      /// <summary>
      /// Add or update data sharing rule history.
      /// </summary>
      public void WriteDataSharingRuleHistory(RulesHistory rulesHistory)
      {
         m_databaseInterop.WriteDataSharingRuleHistory(rulesHistory);
      }

      /// <summary>
      /// Save vehicle and its image, adding it to the database if necessary.
      /// </summary>
      /// <param name="pVehicle">Vehicle containing all read information
      /// (made to be raw reads being injected into hits).</param>
      public void WriteVehicle(Vehicle pVehicle)
      {
         // Every stored vehicle gets the current retention duration, so a change made by
         // DeleteOldRecords or OverrideReadsRetentionTime affects only vehicles written after that
         // change.
         m_databaseInterop.WriteVehicle(pVehicle, m_readsExpirationDuration);
      }

      /// <summary>
      /// Saves tire image (read) sent to cloud in the database.
      /// </summary>
      /// <param name="readId">Id of the read whose tire images to update.</param>
      /// <param name="isUploaded">Indicate if the tire images are uploaded.</param>
      public void MarkTireImagesAsUploadedToCloud(System.Guid readId, bool isUploaded = true)
      {
         m_databaseInterop.MarkTireImagesAsUploadedToCloud(readId, isUploaded);
      }

      /// <summary>
      /// Read all hits associated with vehicle read.
      /// </summary>
      /// <param name="vehicle">The read to search for.</param>
      /// <param name="getImages">Boolean indicating to return images</param>
      /// <returns>List of hits associated with read.</returns>
      public List<Hit> ReadHitsFromVehicle(Vehicle vehicle, bool getImages)
      {
         return m_databaseInterop.ReadHitsFromVehicle(vehicle, getImages);
      }

      /// <summary>
      /// Read all hits associated with the specified vehicle id.
      /// </summary>
      /// <param name="vehicleId">The vehicle id</param>
      /// <param name="getImages">indicate if vehicle contains camera image</param>
      /// <param name="filterOutCovertHits">Indicate whether to filter out covert hits or not</param>
      /// <returns>List of hits associated with read.</returns>
      public List<Hit> ReadHitsFromVehicleId(Guid vehicleId, bool getImages, bool filterOutCovertHits)
      {
         return m_databaseInterop.ReadHitsFromVehicleId(vehicleId, getImages, filterOutCovertHits);
      }

      /// <summary>
      /// Read vehicles (basic info only) between given dates.
      /// Patroller can be null.
      /// </summary>
      /// <param name="fromDate">Start of the time interval.</param>
      /// <param name="toDate">End of the time interval.</param>
      /// <param name="patrollerId">The patroller id</param>
      public List<VehicleInfoStruct> ReadVehiclePlates(DateTime fromDate, DateTime toDate, Guid patrollerId)
      {
         return m_databaseInterop.ReadVehiclePlates(fromDate, toDate, patrollerId);
      }

      /// <summary>
      /// Passes through to the interop. It returns a map from DuplicateHitKey to a date for hits of
      /// the given type within the given time span.
      /// </summary>
      public IDictionary<DuplicateHitKey, DateTime> GetHitDuplicateInfos(TimeSpan rangeOfHits, HitType hitType)
      {
         return m_databaseInterop.GetHitDuplicateInfos(rangeOfHits, hitType);
      }

      /// <summary>
      /// Determines whether a permit ID has been used by another vehicle
      /// </summary>
      /// <param name="permitId"></param>
      /// <param name="fromTimestampLocal">Timestamp to search from</param>
      /// <returns></returns>
      public bool HasSharedPermitViolation(string permitId, DateTime fromTimestampLocal)
      {
         return m_databaseInterop.HasSharedPermitViolation(permitId, fromTimestampLocal);
      }

      /// <summary>
      /// Passes through to the interop. It returns the ids of vehicles that share the given permit
      /// id with the given plate, starting from the given date.
      /// </summary>
      public List<Guid> GetPermitSharingVehicleList(string pPlateNumber, string pPermitId, DateTime pDateTimeStart)
      {
         return m_databaseInterop.GetPermitSharingVehicleList(pPlateNumber, pPermitId, pDateTimeStart);
      }

      /// <summary>
      /// Update a vehicle attributes.
      /// </summary>
      /// <param name="pVehicle"> The vehicle containing the attributes to update.</param>
      public void UpdateVehicleAttributes(Vehicle pVehicle)
      {
         m_databaseInterop.UpdateVehicleAttributes(pVehicle);
      }

      /// <summary>
      /// Swaps the stored vehicle with oldVehicleId for remoteVehicle, applying the same retention
      /// duration that WriteVehicle uses.
      /// </summary>
      public void ReplaceVehicle(Vehicle remoteVehicle, Guid oldVehicleId)
      {
         m_databaseInterop.ReplaceVehicle(remoteVehicle, oldVehicleId, m_readsExpirationDuration);
      }
      #endregion

      #region IDatabaseProvider Members

      /// <summary>
      /// True if login name required to use software.
      /// False means user information not needed and default user will be used.
      /// </summary>
      public bool LoginNameRequired
      {
         get { return SettingsManager.SettingLogin != LoginType.NoLogin; }
      }

      /// <summary>
      /// An object to read the manual hotlist entries from the database.
      /// </summary>
      public IManualHotlistEntryReader ManualHotlistEntryReader
      {
         // The interop itself implements the reader interfaces. This property, UserReader and
         // UserWriter all return the same instance.
         get { return m_databaseInterop; }
      }

      /// <summary>
      /// True if password required to use software.
      /// </summary>
      public bool PasswordRequired
      {
         get { return SettingsManager.SettingLogin == LoginType.SecureLoginNameAndPassword; }
      }

      /// <summary>
      /// Start date of current user session.
      /// </summary>
      public DateTime? ShiftStart
      {
         get
         {
            // Returns null when either the user or the login record is missing. Both are set
            // together by the User setter.
            if (User == null || UserLogin == null)
            {
               return null;
            }
            return UserLogin.LoginTime;
         }
      }

      /// <summary>
      /// Get the record for the current unit / patroller.
      /// If no record exists, we will create one.
      /// </summary>
      public Unit Unit
      {
         get
         {
            // Double-checked lock. The outer test avoids taking the lock once a unit is cached.
            // The inner test stops a second thread from calling GetUnit again after the first one
            // has filled the field.
            if (m_unit == null)
            {
               lock (m_unitLock)
               {
                  if (m_unit == null)
                  {
                     // GetUnit returns null when the database is full or the read fails. The field
                     // then stays null, and the next access tries again.
                     m_unit = GetUnit();
                  }
               }
            }
            return m_unit;
         }
      }

      /// <summary>
      /// Patroller active period for current session.
      /// </summary>
      public UnitActivePeriod UnitActivePeriod
      {
         get
         {
            return m_unitActivePeriod;
         }
         private set
         {
            // The value is kept in memory even when the database write below is skipped or fails,
            // so StopUnitActivePeriod always builds on the latest period.
            m_unitActivePeriod = value;

            if (IsDatabaseFull)
               return;

            try
            {
               if (m_databaseInterop == null)
                  return;

               m_databaseInterop.WriteUnitActivePeriod(m_unitActivePeriod);
               // A successful write lowers the shared failure counter. A failure below raises it,
               // and can sleep or disable writes.
               WriteSuccessful();
            }
            catch (Exception ex)
            {
               MessageManager.This.PostWarning(DatabaseSourceName, "Error writing unit active period to database.", ex);
               OnErrorCheckIfMustDisableWrites(ex);
            }
         }
      }

      /// <summary>
      /// User account of current session.
      /// </summary>
      public IUser User
      {
         get
         {
            return m_user;
         }
         private set
         {
            lock (m_lock)
            {
               // Assigning the same user again, or null twice, changes nothing: no login records
               // are touched and no event is raised.
               if (value == null && m_user == null) return;
               if (value != null && value.Equals(m_user)) return;
               // Closes the outgoing user's session before the field changes, because
               // CreateUserLogoutRecord compares the current User with UserLogin.User.
               CreateUserLogoutRecord();
               m_user = value;
               // Runs after the swap, so it opens or merges a session for the new user. When the
               // new value is null, CreateUserLoginRecord returns without doing anything.
               CreateUserLoginRecord();
            }
            // Raised outside the lock so that listeners which call back into this adapter cannot
            // deadlock on m_lock. A user change that reaches this point always raises the event,
            // including logout to null.
            OnUserChanged(new UserChangedEventArgs(m_user));
         }
      }

      /// <summary>
      /// User login info of current session.
      /// </summary>
      public UserLogin UserLogin { get; private set; }

      /// <summary>
      /// The user login of the current session.
      /// </summary>
      public UserLogin SessionInfo => UserLogin;

      /// <summary>
      /// The binary XML of the patroller configuration stored in the database.
      /// </summary>
      public byte[] ConfigurationBinary => m_databaseInterop.GetConfiguration().ConfigurationBinary;

      /// <summary>
      /// What the settings units of this database are used for. The database stores no usage,
      /// so the units get none.
      /// </summary>
      public UsageFlags UsageFlags => UsageFlags.None;

      /// <summary>
      /// An object to read users from the database.
      /// </summary>
      public IUserReader UserReader
      {
         get { return m_databaseInterop; }
      }

      /// <summary>
      /// An object to write users to the database.
      /// </summary>
      public IUserWriter UserWriter
      {
         get { return m_databaseInterop; }
      }

      /// <summary>
      /// True if user must be logged in through windows.
      /// </summary>
      public bool WindowsLoginUsed
      {
         get { return SettingsManager.SettingLogin == LoginType.WindowsLogin; }
      }
      #endregion IDatabaseProvider Members

      #region Methods

      #region Protected Methods

      /// <summary>
      /// Release resource(s) used by class.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Release resource(s) used by class.
      /// </summary>
      /// <param name="disposing">Indicate if method called manually.</param>
      protected virtual void Dispose(bool disposing)
      {
         // Makes repeated Dispose calls harmless. The explicit call and the finalizer both end up
         // here.
         if (m_disposed) return;
         // Only an explicit Dispose drops the database and releases the interop. The finalizer
         // path skips both and only disposes the timer.
         if (disposing)
         {
            DropDatabaseIfNeeded();
            // After this, members that call m_databaseInterop without a null check will throw.
            m_databaseInterop = null;
         }

         // Stop and dispose of the write unit active timer.
         if (m_timerWriteUnitActivePeriod != null)
         {
            m_timerWriteUnitActivePeriod.Dispose();
            m_timerWriteUnitActivePeriod = null;
         }

         m_disposed = true;
      }

      /// <summary>
      /// Release resource(s) used by class.
      /// </summary>
      ~DatabaseAdapter()
      {
         Dispose(false);
      }

      /// <summary>
      /// Called after a failed write. Failures that happen while writes are already disabled or the
      /// connection is down are not counted. Example: four failures bring the counter to 4, one
      /// success lowers it to 3, and two more failures bring it to 5, which disables writes.
      /// </summary>
      private void OnErrorCheckIfMustDisableWrites(Exception ex)
      {
         if (IsDatabaseFull || !IsDatabaseConnected)
            return;

         m_numberOfFailedWritesToDatabase++;
         if (m_numberOfFailedWritesToDatabase >= CMaxNumberOfFailedWrites)
         {
            // IsDatabaseFull is reused as the "writes disabled" flag. It is never reset anywhere
            // in this class, so only a new instance clears it.
            IsDatabaseFull = true;
            MessageManager.This.PostError(
               DatabaseSourceName,
               "Maximum number of failed writes to database has been reached. Database writes will be disabled until the Patroller is restarted. This problem can occur if the database is full (4Gb) or after a software upgrade. Simply restarting the Patroller by doing a \"Drop database & Exit\" will resolve the problem.",
               ex);
         }
         else
         {
            // Blocks the calling thread, which may be an event or timer thread, for three seconds
            // before the failed operation returns.
            Thread.Sleep(3000);
         }
      }

      /// <summary>
      /// Used to publish a message that a user has changed.
      /// </summary>
      /// <param name="e">Event arguments containing user information.</param>
      private void OnUserChanged(UserChangedEventArgs e)
      {
         // Reading the event into a local would guard against an unsubscribe between the test and
         // the call. Here the field is read twice.
         if (UserChanged != null) UserChanged(this, e);
      }
      #endregion Protected Methods

      #region Public Methods

      /// <summary>
      /// Adds a listener to the user provider. When an event occurs, the subscriber will be notified.
      /// </summary>
      /// <param name="listener">The object listening for event a user event.</param>
      public void Add(IUserListener listener)
      {
         if (listener != null)
         {
            // Subscribes through the same UserChanged event that the User setter raises.
            // Subscribing the same listener twice delivers each change twice.
            UserChanged += listener.HandleUserChanged;
         }
      }

      /// <summary>
      /// Determines if any record(s) exist that matches the criteria used to overload up to
      /// 10 records from LEL.
      /// </summary>
      /// <returns>
      /// 	<see langword="true"/> if at least one record exists that matches the criteria.
      /// </returns>
      public bool DatabaseHasSearcheableHits()
      {
         try
         {
            // 1753-01-01 is the lowest value SQL Server's datetime type accepts, so this interval
            // covers every stored hit up to now.
            var dateInterval = new DateInterval(new DateTime(1753, 1, 1), DateTime.Now);
            // Builds a filter fragment with the covert enum value written as its decimal number
            // (format "d"). The interop adds it to its own query.
            var selectString = " covert =" + Enum.Format(typeof(CovertType), CovertType.Covert, "d");
            var hitGuids = m_databaseInterop.SearchHitsByDateAndCovertType(selectString, dateInterval.FromDate, dateInterval.ToDate);
            // A null list and an empty list both count as "no hits".
            return hitGuids != null && hitGuids.Count > 0;
         }
         catch (Exception exception)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error searching for hits by date in database.", exception);
            return false;
         }
      }

      /// <summary>
      /// Deletes all database records except for the unit
      /// </summary>
      /// <param name="excludeManualHotlistEntries">if set to <c>true</c> [exclude manual hotlist entries].</param>
      /// <returns>
      /// 	<c>true</c> if Deleting records was successful; otherwise, <c>false</c>.
      /// </returns>
      public bool DeleteAllRecords(bool excludeManualHotlistEntries, bool isOffload)
      {
         try
         {
            // Errors are caught here and turned into a false result with a logged error, so
            // callers only see the boolean.
            m_databaseInterop.DeleteAllRecords(excludeManualHotlistEntries, isOffload);
            MessageManager.This.PostDebugInfo(DatabaseSourceName, "All database records deleted.");
            return true;
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error deleting all records from database.", ex);
            return false;
         }
      }

      /// <summary>
      /// Deletes records older than certain time prevent unlimited database growth.
      /// </summary>
      public void DeleteOldRecords()
      {
         try
         {
            if (m_databaseInterop == null)
               return;

            DateTime now = DateTime.Now;

            // The long term overtime zone comes from the service locator. When there is no zone
            // provider or no preferred zone, every LTO-related step below is skipped.
            var providerProvider = QualazoServices.Get<IProviderProvider>();
            Zone longTermOvertimeZone = (providerProvider.ZoneProvider != null)
               ? providerProvider.ZoneProvider.GetPreferredLongTermOvertimeZone() 
               : null;
            
            // Stays default(DateTime) when no long term overtime zone exists, and is passed as
            // such to DeleteOldTireImages.
            var deleteLtoBeforeDate = default(DateTime);
            if (longTermOvertimeZone != null)
            {
               // The LTO zone may change with any new short term.
               // Use the maximum LTO retention duration to delete data in the database.
               int longTermOvertimeDuration = (longTermOvertimeZone.LongTermOvertimeInDays + 1) * 24;
               if (longTermOvertimeDuration > SettingsManager.SettingRecordStorageDuration)
               {
                  MessageManager.This.PostWarningOnceOverShortMesssage(
                     DatabaseSourceName,
                     $"Raising RecordStorageDuration value ({SettingsManager.SettingRecordStorageDuration}h) because it is too small for LTO zone duration ({longTermOvertimeDuration}h). Reads will be kept in database longer than configured.");
                  // Writes back to the shared setting, so the raise persists for every later
                  // reader of SettingRecordStorageDuration, not just for this purge.
                  SettingsManager.SettingRecordStorageDuration = longTermOvertimeDuration;
                  // Keeps the write-time retention in step with the raised setting, so vehicles
                  // stored later get the longer duration.
                  m_readsExpirationDuration = new TimeSpan(SettingsManager.SettingRecordStorageDuration, 0, 0);
               }

               // Uses the possibly raised storage-duration setting and counts back from midnight
               // of the current day.
               deleteLtoBeforeDate = now.Date.AddHours(-SettingsManager.SettingRecordStorageDuration);
            }

            // Delete tire images from the database
            m_databaseInterop.DeleteOldTireImages(deleteLtoBeforeDate);

            // Check if RecordStorageDuration value is bigger than the HitRecordStorageDuration value, since it can more dangerous to have a shorter hits deletion time.
            if (SettingsManager.SettingHitRecordStorageDuration < SettingsManager.SettingRecordStorageDuration)
            {
               MessageManager.This.PostWarningOnceOverShortMesssage(
                  DatabaseSourceName,
                  $"Incrementing HitRecordStorageDuration value ({SettingsManager.SettingHitRecordStorageDuration}) because it is too small for RecordStorageDuration ({SettingsManager.SettingRecordStorageDuration}). Hits will be kept in database longer than configured.");
               // Example: hits kept 24 hours while reads are kept 48 hours gives 24 < 48, so hit
               // retention is raised to 48. Hit records are then never purged before the reads
               // they refer to.
               SettingsManager.SettingHitRecordStorageDuration = SettingsManager.SettingRecordStorageDuration;
            }

            // Delete old database information
            MessageManager.This.PostInfo(DatabaseSourceName, $"Deleting database records older than {SettingsManager.SettingRecordStorageDuration} hours.");

            // Both cutoffs count back from the same captured 'now', so hits and reads are measured
            // against one instant.
            DateTime deleteHitsBeforeDate = now - new TimeSpan(SettingsManager.SettingHitRecordStorageDuration, 0, 0);
            DateTime deleteReadsBeforeDate = now - new TimeSpan(SettingsManager.SettingRecordStorageDuration, 0, 0);
            m_databaseInterop.DeleteOldRecords(deleteHitsBeforeDate, deleteReadsBeforeDate);

            // Purge manual hotlist
            MessageManager.This.PostInfo(DatabaseSourceName, "Deleting old manual HotList database records.");
            // Runs after the other purges inside the same try block, so an exception in an earlier
            // step skips it.
            m_databaseInterop.DeleteOldManualHotlistEntries();
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error deleting old records from database.", ex);
         }
      }

      public void DeletePermitIdAttribute(Vehicle vehicle)
      {
         try
         {
            m_databaseInterop.DeletePermitIdAttribute(vehicle);
         }
         catch (Exception ex)
         {
            // Passes the exception text into the message instead of using the overload that takes
            // an exception.
            MessageManager.This.PostError(DatabaseSourceName, "Error Delete Vehicle Attributes " + ex);
         }
      }

      /// <summary>
      /// Count hit by status accepted
      /// </summary>
      /// <returns></returns>
      public int GetAcceptedHitsCount()
      {
         // Returns 0 both when nobody is logged in and when there is no login record to build the
         // display interval from.
         if (User == null)
            return 0;

         DateInterval interval = GetDisplayDateInterval();
         if (interval == null)
            return 0;

         // BETWEEN with the same name on both ends is an exact match on Accepted. The {0} and {1}
         // placeholders are filled below with dates that CONVERT reads in style 21 (yyyy-mm-dd
         // hh:mi:ss.mmm).
         var selectString = "SELECT COUNT(*) FROM Hits h WHERE (h.useraction BETWEEN '" +
             Enum.GetName(typeof(UserActionType), UserActionType.Accepted) + "' AND '" +
             Enum.GetName(typeof(UserActionType), UserActionType.Accepted) +

             "' AND h.dateTimeStamp BETWEEN CONVERT(DATETIME, '{0}', 21) AND CONVERT(DATETIME, '{1}', 21) ) ";

         return m_databaseInterop.GetAcceptedHitsCount(
            string.Format(
                  selectString,
                  SqlInterop.ConvertToSqlDate(interval.FromDate),
                  SqlInterop.ConvertToSqlDate(interval.ToDate)));
      }

      /// <summary>
      /// Get all cities for reads evidences
      /// </summary>
      /// <param name="olderRead">From time</param>
      /// <returns>A list of cities</returns>
      public List<long> GetAllCitiesForReadEvidences(TimeSpan olderRead)
      {
         if (User == null)
            return new List<long>();

         DateTime toDate = DateTime.Now;
         // Example: an olderRead of 12 hours called at 18:00 gives the range 06:00 to 18:00 on the
         // same day.
         DateTime fromDate = toDate - olderRead;
         return m_databaseInterop.GetAllCitiesForReadEvidences(fromDate, toDate);
      }

      /// <summary>
      /// Returns hit guids which have their corresponding vehicles present in the pVehiclesGuid list.
      /// </summary>
      /// <param name="pVehiclesGuid">Vehicles Guids</param>
      /// <returns>List of hits Guids if found, null otherwise</returns>
      public List<Guid> GetHitsOfVehicles(List<Guid> pVehiclesGuid)
      {
         try
         {
            // Splits the id list into comma-separated strings of at most 8000 characters each.
            // Each string is searched in turn and the results are combined.
            List<string> vehiclesGuidStrList =
                CollectionTools.GetListOfCsvStringsFromListOfObjectsWithMaxLengthOfStrings(
                    pVehiclesGuid, 8000);
            List<Guid> hitGuids = null;
            foreach (string vehiclesGuidStr in vehiclesGuidStrList.DefaultIfEmpty(string.Empty))
            {
               string[] vehiclesGuidArr = vehiclesGuidStr.Split(Convert.ToChar(","));

               // Re-joining with quote-comma-quote, inside the quotes added on the next line, turns
               // each id into a separate quoted literal for the IN list. An empty input gives IN
               // ('').
               string csvVehicleGuid = string.Join("','", vehiclesGuidArr);
               String selectString = " covert =" + Enum.Format(typeof(CovertType), CovertType.Covert, "d") + " and vehicleID in ('" + csvVehicleGuid + "') ";
               // The user check comes after the filter is built. With no user logged in the result is
               // null rather than an empty list.
               if (User == null)
                  return null;
               List<Guid> chunkHits = m_databaseInterop.SearchHitsByDateAndCovertType(selectString, null, null);
               if (chunkHits == null)
                  continue;
               if (hitGuids == null)
                  hitGuids = chunkHits;
               else
                  hitGuids.AddRange(chunkHits);
            }
            return hitGuids;
         }
         catch (Exception exception)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error searching for hits corresponding to vehicles guid in database.", exception);
            return null;
         }
      }

      /// <summary>
      /// Gets hourly reads count between start date and end date
      /// </summary>
      /// <returns>A data table of {Date, Country, Hour, Count}</returns>
      public DataTable GetReadsCount()
      {
         if (User == null)
            return null;

         DateInterval interval = GetDisplayDateInterval();
         if (interval == null)
            return null;

         // When a long term overtime zone exists, the interop also counts reads in a one-day
         // window: if today is day D and the zone keeps N days, the window covers the whole
         // calendar day D minus N.
         var providerProvider = QualazoServices.Get<IProviderProvider>();
         Zone longTermOvertimeZone = providerProvider.ZoneProvider?.GetPreferredLongTermOvertimeZone();
         if (longTermOvertimeZone != null)
         {
            DateTime deleteLtoBeforeDate = DateTime.Now.Subtract(TimeSpan.FromDays(longTermOvertimeZone.LongTermOvertimeInDays)).Date;

            return m_databaseInterop.GetReadCountBetween(interval.FromDate, interval.ToDate, deleteLtoBeforeDate, deleteLtoBeforeDate.AddDays(1));
         }

         // Without such a zone, only the session display interval is counted.
         return m_databaseInterop.GetReadCountBetween(interval.FromDate, interval.ToDate);
      }

      public int GetReadsCount(DateTime from, DateTime to)
      {
         return m_databaseInterop.GetReadsCount(from, to);
      }

      /// <summary>
      /// Retrieve information about the PC that is running this application.
      /// It creates a new record if needed.
      /// </summary>
      public Unit GetUnit()
      {
         try
         {
            if (IsDatabaseFull)
               return null;

            // All units are read and then filtered in memory by the configured application id,
            // which identifies this machine's own unit.
            List<Unit> listOfUnits = m_databaseInterop.ReadAllUnits();

            var unitId = QualazoServices.Get<IConfigurationService>().ApplicationGuid;
            PatrollerSubType patrollerSubType = QualazoServices.Get<IConfigurationService>().InstallationType.GetSubType();

            if (!listOfUnits.Any(unit => unit.UnitId == unitId))
            {
               // A first run on this machine creates its unit with the configured unit name, red
               // as its color and the current installation subtype.
               Unit newUnit = new Unit(unitId, SettingsManager.SettingUnitName, Color.Red, patrollerSubType);
               m_databaseInterop.WriteUnit(newUnit);
               WriteSuccessful();

               // Return it.
               return newUnit;
            }

            var unit = listOfUnits.First(u => u.UnitId == unitId);
            // Keeps the stored subtype in line with the installation, so reinstalling as a
            // different type updates the existing unit instead of creating a new one.
            if (unit.PatrollerType != patrollerSubType)
            {
               unit.PatrollerType = patrollerSubType;
               m_databaseInterop.UpdateUnit(unit);
            }

            return unit;
         }
         catch (Exception ex)
         {
            MessageManager.This.PostWarning(DatabaseSourceName, "Error reading unit from database.", ex);
            // A failed unit read counts as a failed write, and also causes the three-second sleep
            // or the write shutdown.
            OnErrorCheckIfMustDisableWrites(ex);
            return null;
         }
      }

      /// <summary>
      /// Looks a unit up by any id, not just this machine's. Unlike the parameterless overload it
      /// never creates a unit, and errors are not counted toward the write shutdown.
      /// </summary>
      public Unit GetUnit(Guid unitId)
      {
         try
         {
            List<Unit> units = m_databaseInterop.ReadAllUnits();
            return units.Find(u => u.UnitId == unitId);
         }
         catch (Exception ex)
         {
            MessageManager.This.PostWarning(DatabaseSourceName, "Error reading unit from database. ID = " + unitId, ex);
            return null;
         }
      }

      /// <summary>
      /// Called when a hit changes.
      /// </summary>
      /// <param name="source">The object causing the event.</param>
      /// <param name="e">Event arguments containing hit information.</param>
      public void HandleHitChanged(IHitProvider source, HitChangedEventArgs e)
      {
         if (IsDatabaseFull)
            return;

         try
         {
            // A hit with no vehicle cannot be stored, because its vehicle row must exist first and
            // its attributes are updated from the vehicle.
            if (e?.Hit?.Vehicle == null)
            {
               MessageManager.This.PostWarning("DatabaseAdapter", "Should not receive arg with no hit");
               return;
            }

            Hit hit = e.Hit;

            // A raised hit (UserAction None) will be written when the hit is auto enforced
            if (SettingsManager.IsAutoEnforcingHit(hit.HitType) &&
              hit.UserAction == UserActionType.None)
               return;

            // A raised hit (UserAction None) will be written when the hit is bypassed
            if (SettingsManager.IsByPassingEnforcementHit(hit.HitType) &&
              hit.UserAction == UserActionType.None)
            {
               return;
            }

            // Hit should not be saved on database if vehicle is inoperative.
            if (hit.Vehicle.LifeStatus == LifeStatus.InOperative)
            {
               return;
            }

            // Send a covert hit does not write in the database
            if (hit.UserAction == UserActionType.None && hit.HitRecord.CovertType == CovertType.Covert)
               return;

            // Insert/update vehicle
            // NOTE: In MLPI we discard the read and properly use the vehicle info
            if (!m_databaseInterop.ReadExists(hit.Vehicle.VehicleId))
            {
               if (PatrollerInstallationTypeExtensions.SupportsMlpi(SettingsManager.InstallationType))
                  return;

               // SaveVehicle catches its own exceptions, so a failed vehicle write does not stop
               // the hit write below.
               SaveVehicle(hit.Vehicle);
            }

            // Update vehicle attribute
            if(hit.HitType == HitType.Overtime) // Only update vehicle attributes when they could have changed.
            {
               // Both the read vehicle and the overtime vehicle are updated, because an Overtime hit
               // links two reads.
               m_databaseInterop.UpdateVehicleAttributes(hit.Vehicle);
               m_databaseInterop.UpdateVehicleAttributes(hit.VehicleOvertime);

               // Temporary images can be uploaded later.
               // Copy these temporary tire images into persistent image of the vehicle.
               if (hit.HitType == HitType.Overtime)
               {
                  if (hit.HitRecord.SelectedTireImage1 != Guid.Empty)
                  {
                     // Tire image 1 is copied onto the overtime vehicle and tire image 2 onto the
                     // current vehicle, both as TireOt images. Ids of Guid.Empty and images no
                     // longer in the database are skipped.
                     CameraImage image = m_databaseInterop.ReadTireImage(hit.HitRecord.SelectedTireImage1);
                     if (image != null)
                     {
                        m_databaseInterop.WriteCameraImage(image, ImagePurposeType.TireOt, hit.VehicleOvertime);
                     }
                  }

                  if (hit.HitRecord.SelectedTireImage2 != Guid.Empty)
                  {
                     CameraImage image = m_databaseInterop.ReadTireImage(hit.HitRecord.SelectedTireImage2);
                     if (image != null)
                     {
                        m_databaseInterop.WriteCameraImage(image, ImagePurposeType.TireOt, hit.Vehicle);
                     }
                  }
               }
            }

            m_databaseInterop.WriteHit(hit);

            WriteSuccessful();
         }
         catch (Exception ex)
         {
            // A database-full error disables writes at once. Any other error goes through the
            // counted path.
            if (GetErrorNumber(ex) == DatabaseFullErrorNumber)
            {
               IsDatabaseFull = true;
               MessageManager.This.PostError(DatabaseSourceName,
                   "Error writing new data into database. All further writes in the database is stopped until database clean up and reboot of the software.", ex);
            }
            else
            {
               MessageManager.This.PostWarning(DatabaseSourceName, "Problem writing new data into database.", ex);
               OnErrorCheckIfMustDisableWrites(ex);
            }
         }
      }

      public void HandleManualHotlistEntryChanged(IManualHotlistEntryProvider source, ManualHotlistEntry e)
      {
         if (IsDatabaseFull)
            return;

         try
         {
            // Writes only entries not already stored, so repeated change events do not create
            // duplicates. A null entry writes nothing yet still reaches WriteSuccessful.
            if (e != null && !m_databaseInterop.ManualHotlistEntryExists(e))
            {
               m_databaseInterop.WriteManualHotlistEntry(e);
            }

            WriteSuccessful();
         }
         catch (Exception ex)
         {
            if (GetErrorNumber(ex) == DatabaseFullErrorNumber)
            {
               IsDatabaseFull = true;
               MessageManager.This.PostError(DatabaseSourceName,
                   "Error writing new data into database. All further writes in the database is stopped until database clean up and reboot of the software.", ex);
            }
            else
            {
               MessageManager.This.PostWarning(DatabaseSourceName, "Problem writing new data into database.", ex);
               OnErrorCheckIfMustDisableWrites(ex);
            }
         }
      }

      public void HandleUnitStateChanged(IUnitStateProvider source, UnitStateChangedEventArgs e)
      {
         if (IsDatabaseFull)
            return;
         try
         {
            if ((e == null) || (e.UnitState == null))
               return;

            // With no position there is nothing to sample against, so the state is not written.
            if ((e.UnitState.Position == null) && (e.UnitState.Position == null))
               return;

            // The first state after start-up is always written, because there is no previous state
            // to measure from.
            if (m_oldUnitState != null)
            {
               // Example: last stored arc length 100 m. A new state at 105 m gives a delta of 5,
               // which is under 10, so it is dropped. A state at 112 m gives 12 and is written,
               // becoming the new reference.
               double deltaDistance = Math.Abs(e.UnitState.ArcLengthDistance - m_oldUnitState.ArcLengthDistance);
               if (deltaDistance < SettingUnitStateSamplingDistance)
                  return;
            }

            m_databaseInterop.WriteUnitState(e.UnitState);
            // The reference state is updated only after a successful write, so a failed write is
            // measured again from the older state.
            m_oldUnitState = e.UnitState;

            WriteSuccessful();
         }
         catch (Exception ex)
         {
            if (GetErrorNumber(ex) == DatabaseFullErrorNumber)
            {
               IsDatabaseFull = true;
               MessageManager.This.PostError(DatabaseSourceName,
                   "Error writing new data into database. All further writes in the database are stopped until database clean up and reboot of the software.", ex);
            }
            else
            {
               MessageManager.This.PostWarning(DatabaseSourceName, "Problem writing new data into database.", ex);
               OnErrorCheckIfMustDisableWrites(ex);
            }
         }
      }

      public void HandleVehicleChanged(IVehicleProvider source, VehicleChangedEventArgs e)
      {
         if (IsDatabaseFull)
            return;
         if (e == null || e.Vehicle == null)
            return;
         // Vehicles marked InOperative are never stored, the same rule HandleHitChanged applies to
         // hits.
         if(e.Vehicle.LifeStatus == LifeStatus.InOperative)
         {
            return; // Junk read is refused.
         }

         SaveVehicle(e.Vehicle);
      }

      private void SaveVehicle(Vehicle vehicle)
      {
         try
         {
            // The converted plate number is stored back on the caller's Vehicle object, not just
            // on what is written, so callers see the changed plate afterwards.
            vehicle.PlateNumber = Lantedor.Matcher.Text.Encoding.AnsiToUnicodeConverter.AddZeroWidthNonJoiner(vehicle.PlateNumber);
            m_databaseInterop.WriteVehicle(vehicle, m_readsExpirationDuration);

            WriteSuccessful();
         }
         catch (Exception ex)
         {
            if (GetErrorNumber(ex) == DatabaseFullErrorNumber)
            {
               IsDatabaseFull = true;
               MessageManager.This.PostError(DatabaseSourceName,
                   "Error writing new data into database. All further writes in the database is stopped until database clean up and reboot of the software.", ex);
            }
            else
            {
               MessageManager.This.PostError(DatabaseSourceName, "Problem writing new data into database.", ex);
               OnErrorCheckIfMustDisableWrites(ex);
            }
         }
      }

      /// <summary>
      /// Inserts tire images.
      /// </summary>
      /// <param name="pCameraImages">those images if any.</param>
      /// <returns>True if success, false otherwise.</returns>
      public bool InsertTireImages(IEnumerable<CameraImage> pCameraImages)
      {
         if (IsDatabaseFull)
            return false;

         try
         {
            // With a null interop nothing is written, but the method still counts a success and
            // returns true.
            m_databaseInterop?.WriteCameraTireImages(pCameraImages);

            WriteSuccessful();
            return true;
         }
         catch (Exception ex)
         {
            if (GetErrorNumber(ex) == DatabaseFullErrorNumber)
            {
               IsDatabaseFull = true;
               MessageManager.This.PostError(DatabaseSourceName,
                   "Error writing new data into database because database server could not allocate additional space. All further writes in the database is stopped until database clean up and reboot of the software.",
                   ex);
            }
            else
            {
               MessageManager.This.PostError(DatabaseSourceName, "Problem writing new data into database.", ex);
               OnErrorCheckIfMustDisableWrites(ex);
            }
            return false;
         }
      }

      /// <summary>
      /// Determines if a vehicle is currently at hit at the remote database.
      /// </summary>
      /// <param name="pVehicleGuid">vehicle to check if it is a hit</param>
      /// <returns>Guid.Empty if vehicle is not hit, the vehicles guid if it is.</returns>
      public Guid IsVehicleHit(Guid pVehicleGuid)
      {
         try
         {
            // Errors are logged and return Guid.Empty, which callers cannot tell apart from "not a
            // hit".
            return m_databaseInterop.IsVehicleHit(pVehicleGuid);
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error trying to find if a vehicle is a hit.", ex);
            return System.Guid.Empty;
         }
      }

      /// <summary>
      /// Login into users account with database validation.
      /// </summary>
      /// <param name="pLoginName">The login name (can be null).</param>
      /// <param name="pPassword">The password (can be null).</param>
      /// <returns>True if Success, false otherwise</returns>
      public LoginResult Login(string pLoginName, string pPassword)
      {
         // ContinuingWorkShift is cleared first. GetCompatibleUserLogin sets it again only when
         // the new login merges with a recent session of the same user.
         ContinuingWorkShift = false;

         // Logging out first closes any open session and raises UserChanged with null, even if the
         // same user is about to log in again.
         Logout();

         // Normalize login/password
         pLoginName = StringExtension.Normalize(pLoginName);
         // Both values are normalised before the empty-string and equality checks in SecureLogin,
         // so those checks see the normalised text.
         pPassword = StringExtension.Normalize(pPassword);

         switch (SettingsManager.SettingLogin)
         {
            case LoginType.NoLogin:
            // CurbSense reports CloudLogin; its user has logged on in the cloud, and the setting
            // stores NoLogin there.
            case LoginType.CloudLogin:
               // With no login configured, the default user is logged in without any name or
               // password check.
               return UnsecureLogin();

            case LoginType.WindowsLogin:
               // Windows, UserName and UserNameAndInfo all check only the user name here. Only the
               // Password type asks SecureLogin to verify the password.
               return SecureLogin(pLoginName, pPassword, false);

            case LoginType.SecureLoginName:
               return SecureLogin(pLoginName, pPassword, false);

            case LoginType.SecureLoginNameAndPassword:
               return SecureLogin(pLoginName, pPassword, true);

            case LoginType.UserNameAndInfo:
               return SecureLogin(pLoginName, pPassword, false);

            default:
               return LoginResult.Refused;
         }
      }

      /// <summary>
      /// Closes the current session.
      /// </summary>
      public void Logout()
      {
         if (User != null)
         {
            MessageManager.This.PostInfo(DatabaseSourceName, "Current user logged out");
         }
         ContinuingWorkShift = false;
         // Setting the property, not the field, closes the session record and raises UserChanged.
         // Nothing happens if no user was logged in.
         User = null;
      }


      public void OverrideReadsRetentionTime(TimeSpan retentionDuration)
      {
         // Affects only vehicles written after this call. The next DeleteOldRecords may replace it
         // again when a long term overtime zone needs longer retention.
         m_readsExpirationDuration = retentionDuration;
      }

      /// <summary>
      /// Read a hit from the database.
      /// </summary>
      /// <param name="pHitId">Id of the hit to read.</param>
      /// <returns>Return the desired hit.</returns>
      public Hit ReadHit(Guid pHitId)
      {
         return ReadHit(pHitId, false);
      }

      /// <summary>
      /// This method allows to request hits even when user is logged out.
      /// This is used by LoadHits and Merging process. 
      /// </summary>
      public Hit ReadHit(Guid pHitId, bool pPersistHit)
      {
         try
         {
            // With pPersistHit true the login check is bypassed. Otherwise a missing user gives
            // null without any database read.
            return pPersistHit ? m_databaseInterop.ReadHit(pHitId) :
                User == null ? null : m_databaseInterop.ReadHit(pHitId);
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error reading hit from database.", ex);
            return null;
         }
      }

      /// <summary>
      /// Read unit state from database given a vehicle Id.
      /// </summary>
      /// <param name="vehicleId">Id of the vehicle</param>
      /// <returns>Unit state read.</returns>
      public UnitState ReadUnitStateFromVehicleId(Guid vehicleId)
      {
         try
         {
            return m_databaseInterop.ReadUnitStateFromVehicleId(vehicleId);
         }
         catch (Exception ex)
         {
            MessageManager.This.PostWarning(
                DatabaseSourceName,
                string.Format("ReadUnitStateFromVehicleId(id={0})", vehicleId),
                ex);
            return null;
         }
      }

      /// <summary>
      /// Read a vehicle from the database by date and plate number.
      /// </summary>
      /// <param name="pTimeStamp">TimeStamp of the vehicle.</param>
      /// <param name="pPlateNumber">Plate number of the vehicle.</param>
      /// <returns>Specified vehicle.</returns>
      public Vehicle ReadVehicle(DateTime pTimeStamp, string pPlateNumber)
      {
         try
         {
            if (User == null) return null;
            return m_databaseInterop.ReadVehicle(pTimeStamp, pPlateNumber);
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error reading vehicle from database.", ex);
            return null;
         }
      }

      /// <summary>
      /// Read a vehicle from the database.
      /// </summary>
      /// <param name="pVehicleId">Id of the Vehicle.</param>
      /// <returns>Specified Vehicle.</returns>
      public Vehicle ReadVehicle(Guid pVehicleId)
      {
         return ReadVehicle(pVehicleId, false);
      }

      /// <summary>
      /// This method allows to request vehicles even when user is logged out.
      /// This is used by LoadHits and Merging process. 
      /// </summary>
      public Vehicle ReadVehicle(Guid pVehicleId, bool pPersistVehicle)
      {
         try
         {
            if (pPersistVehicle)
               return m_databaseInterop.ReadVehicle(pVehicleId);

            // The vehicle is always read from the database first. The user check then decides
            // whether it is returned or discarded.
            Vehicle vehicle = m_databaseInterop.ReadVehicle(pVehicleId);
            return (User == null) ? null : vehicle;
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error reading vehicle from database." + pVehicleId, ex);
            return null;
         }
      }

      public CameraImage ReadVehicleImage(Guid sourceVehicleId, ImagePurposeType purpose)
      {
         return m_databaseInterop.ReadVehicleImage(sourceVehicleId, purpose);
      }

      /// <summary>
      /// Read all vehicle locations between given dates.
      /// </summary>
      /// <returns>List of vehicle locations.</returns>
      public List<VehicleLocation> ReadVehicleLocations()
      {
         try
         {
            if (User == null)
               return null;

            DateInterval interval = GetDisplayDateInterval();
            if (interval == null)
               return null;

            // The session display interval gives the base set of locations. The long term overtime
            // block below may add more.
            List<VehicleLocation> locations = m_databaseInterop.ReadVehicleLocations(interval.FromDate, interval.ToDate);

            // Add vehicle locations from Long Term Overtime zone
            var providerProvider = QualazoServices.Get<IProviderProvider>();
            Zone longTermOvertimeZone = providerProvider.ZoneProvider?.GetPreferredLongTermOvertimeZone();
            if (longTermOvertimeZone != null)
            {
               // One-day window: if today is day D and the zone keeps N days, this covers the
               // whole calendar day D minus N.
               DateTime deleteLtoBeforeDate = DateTime.Now.Subtract(TimeSpan.FromDays(longTermOvertimeZone.LongTermOvertimeInDays)).Date;
               List<VehicleLocation> vehicleLocationsFromLto = m_databaseInterop.ReadVehicleLocationsByZone(deleteLtoBeforeDate, deleteLtoBeforeDate.AddDays(1), longTermOvertimeZone.Name);

               // Add only long term vehicle that are not already in the locations list.
               locations.AddRange(
                  vehicleLocationsFromLto.Where(
                     longTermLocation => !locations.Exists(
                        delegate (VehicleLocation vl) { return vl.ReadId == longTermLocation.ReadId; })));
            }

            return locations;
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error reading vehicle locations by date and mapName in database.", ex);
            return null;
         }
      }

      /// <summary>
      /// Read a vehicle from the database and return object with specified image and hits.
      /// </summary>
      /// <param name="vehicleId">Guid of the Vehicle.</param>
      /// <param name="getImages">Indicates wether the Vehicle Object will contain images.</param>
      /// <param name="getHits">Indicates wether the Vehicle Object will contain Hits.</param>
      /// <param name="filterOutCovertHits">Indicate whether covert hits are filter out or not</param>
      /// <returns>Vehicle Object with images and hits if specified.</returns>
      public Vehicle ReadVehicleWithImagesAndHits(Guid vehicleId, bool getImages, bool getHits, bool filterOutCovertHits)
      {
         try
         {
            if (User == null) return null;

            Vehicle vehicle = m_databaseInterop.ReadVehicle(vehicleId, getImages);

            // Hits are loaded only when a vehicle was found, and use the same image and covert
            // filter options as the vehicle read.
            if (vehicle != null && getHits)
               vehicle.Hits = m_databaseInterop.ReadHitsFromVehicleId(vehicleId, getImages, filterOutCovertHits);

            return vehicle;
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName,
                                          "Error reading vehicle from database. Id = " + vehicleId, ex);
            return null;
         }
      }

      /// <summary>
      /// Removes a listener to user events. If an event occur, its handler will no be triggered.
      /// </summary>
      /// <param name="listener">The object to remove its subscription to events.</param>
      public void Remove(IUserListener listener)
      {
         if (listener != null)
         {
            UserChanged -= listener.HandleUserChanged;
         }
      }

      /// <summary>
      /// Searches hits.
      /// </summary>
      /// <returns></returns>
      public List<Guid> SearchAllHits()
      {
         try
         {
            if (User == null)
               return null;

            DateInterval interval = GetDisplayDateInterval();
            // Unlike SearchHitsByPlateNumber, this filter keeps hits whose covert value equals
            // Covert, within the session display interval.
            var selectString = " covert =" + Enum.Format(typeof(CovertType), CovertType.Covert, "d");
            return interval == null ? null : m_databaseInterop.SearchHitsByDateAndCovertType(selectString, interval.FromDate, interval.ToDate);
         }
         catch (Exception exception)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error searching for hits by date in database.", exception);
            return null;
         }
      }

      /// <summary>
      /// Searches vehicles
      /// </summary>
      /// <param name="patrollerId">Searches vehicles read by this patroller</param>
      /// <param name="forCurrentSession">Whether we want to search for vehicles during current session only or whole history</param>
      /// <returns></returns>
      public List<Guid> SearchAllVehicles(Guid patrollerId, bool forCurrentSession)
      {
         // Guard runs outside the try, so an empty patroller id throws to the caller instead of
         // being logged and turned into null.
         Guard.NotEmptyGuid(patrollerId, "patrollerId");
         try
         {
            if (User == null)
               return null;

            DateInterval interval = GetDisplayDateInterval();
            if (interval == null)
               return null;
            // For full history the lower bound becomes SQL's minimum date. The upper bound stays
            // the session interval's end, which is one hour past now.
            DateTime fromDate = forCurrentSession ? interval.FromDate : SqlDateTime.MinValue.Value;
            List<Guid> vehicleIds = m_databaseInterop.SearchVehiclesByDate(fromDate, interval.ToDate, patrollerId);

            var providerProvider = QualazoServices.Get<IProviderProvider>();
            Zone longTermOvertimeZone = providerProvider.ZoneProvider?.GetPreferredLongTermOvertimeZone();

            if (longTermOvertimeZone != null)
            {
               DateTime deleteLongTermVehiclesBeforeDate = DateTime.Now.Subtract(TimeSpan.FromDays(longTermOvertimeZone.LongTermOvertimeInDays)).Date;

               List<Guid> vehicleFromLongTermIds = m_databaseInterop.SearchVehiclesByDateAndZone(
                  deleteLongTermVehiclesBeforeDate, 
                  deleteLongTermVehiclesBeforeDate.AddDays(1), 
                  patrollerId, 
                  longTermOvertimeZone.Name);

               // Add only guid from patroller reads that are not already in the vehicleIds list
               vehicleIds.AddRange(vehicleFromLongTermIds.Where(longtermVehicle => !vehicleIds.Contains(longtermVehicle)));
            }

            return vehicleIds;
         }
         catch (Exception exception)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error searching for vehicles by date in database.", exception);
            return null;
         }
      }

      public List<Guid> SearchVehicles(
         Guid patrollerId,
         bool forCurrentSession,
         DateTime? minimumDateTime,
         DateTime? maximumDateTime,
         bool? uploadedToCloud,
         bool? tireImagesUploadedToCloud)
      {
         Guard.NotEmptyGuid(patrollerId, "patrollerId");
         
         try
         {
            // The user is read once into a local, so a logout during the search cannot change the
            // user filter halfway through.
            IUser logonUser = User;
            if (logonUser == null)
               return null;

            DateInterval interval = GetDisplayDateInterval();
            if (interval == null)
               return null;

            // Create date interval of the search.
            DateTime fromDate = forCurrentSession ? interval.FromDate : SqlDateTime.MinValue.Value;
            // For full history the range becomes SQL's whole datetime span, before the caller's
            // bounds narrow it.
            DateTime toDate = forCurrentSession ? interval.ToDate : SqlDateTime.MaxValue.Value;

            // Adjust date interval if requested by caller.
            if (minimumDateTime != null && minimumDateTime.Value > fromDate)
               fromDate = minimumDateTime.Value;
            if (maximumDateTime != null && maximumDateTime.Value < toDate)
               toDate = maximumDateTime.Value;

            Guid[] patrollerUsers = null;
            // A null user array is passed for full-history searches. A current-session search is
            // limited to the logged-in user's id.
            if (forCurrentSession) // Because the user can change during the session (UC #1160).
               patrollerUsers = new Guid[] { logonUser.UserId };

            // Search user with patroller filter.
            return m_databaseInterop.SearchVehiclesByDateUserAndUpload(fromDate, toDate, patrollerId, patrollerUsers, uploadedToCloud, tireImagesUploadedToCloud);
         }
         catch (Exception exception)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error searching for vehicles by date and uploaded state in database.", exception);
            return null;
         }
      }

      /// <summary>
      /// Searches vehicles, hotlist hits and alerts by plate number.
      /// </summary>
      /// <param name="plateNumber">The plate number of the plates to search.</param>
      /// <returns>A list of vehicles, hits and alerts matching the plate number.</returns>
      public List<Guid> SearchHitsByPlateNumber(String plateNumber)
      {
         try
         {
            // Subquery text the interop combines with the plate number. It selects hotlist hit ids
            // whose hide_coverttype attribute is not the covert value, so covert hotlist hits are
            // left out of plate searches.
            var selectString =
               "SELECT DISTINCT HotlistHits.hotlistHitID " +
               "FROM HotlistHits  " +
               "INNER JOIN  HotlistHitAttributes ON HotlistHits.hotlistHitID = HotlistHitAttributes.hotlistHitID  " +
               "INNER JOIN  Attributes ON HotlistHitAttributes.attributeID = Attributes.attributeID " +
               "where (Attributes.attributeName = N'hide_coverttype') " + // name is "hide_coverttype"
               "AND (Attributes.value != '" + Enum.Format(typeof(CovertType), CovertType.Covert, "d") + "')"; // is not covert

            return m_databaseInterop.SearchHitsByPlateNumber(plateNumber, selectString);
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error searching for hits by plate number.", ex);
            return null;
         }
      }

      /// <summary>
      /// Queries tire images based on the filter criteria.
      /// </summary>
      /// <param name="query"></param>
      /// <param name="fromOdometry">The start range of odometry value. (It can be either above, equal  or  below vehicle's odometry)</param>
      /// <param name="toOdometry">The end range of odometry value. (It can be either above, equal  or  below vehicle's odometry)</param>
      /// <returns></returns>
      public List<Guid> QueryTireImages(ITireImagesQuery query, double fromOdometry, double toOdometry)
      {
         try
         {
            if (User == null)
               return null;

            return m_databaseInterop.QueryTireImages(query, fromOdometry, toOdometry);
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error in QueryTireImages", ex);
            return null;
         }
      }

      /// <summary>
      /// Updates any information about the logged in user.
      /// </summary>
      public void UpdateCurrentUser()
      {
         try
         {
            if (User != null)
            {
               // Writes the field directly, not the property. Refreshing the user therefore
               // neither touches login records nor raises UserChanged, and privileges set at login
               // are replaced by whatever ReadUser returns.
               m_user = UserReader.ReadUser(User.UserId);
            }
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error Updating current user " + ex.Message);
         }
      }

      public void UpdatePatrollerName(Guid applicationGuid, string newName)
      {
         try
         {
            // The null-conditional skips the update silently after Dispose has released the
            // interop.
            m_databaseInterop?.UpdatePatrollerName(applicationGuid, newName);
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error updating name in database.", ex);
         }
      }

      /// <summary>
      /// Run the validation of reads to generate hits with them.
      /// Prepare reads to be uploaded to cloud.
      /// </summary>
      /// <param name="reads">Id of the reads to query.</param>
      /// <returns>List of valid reads as hits that are not in sharing violation. These reads are uploaded to cloud.</returns>
      public List<Guid> ValidReadsAsHitsQuery(List<Guid> reads)
      {
         try
         {
            if (User == null)
               return null;

            return m_databaseInterop.ValidReadsAsHitsQuery(reads);
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error in ValidReadsAsHitsQuery", ex);
            return null;
         }
      }

      public void WriteUnitActivePeriodAndLogOut()
      {
         // The active period's end time is written before the logout, so the final period ends
         // before the session is closed.
         WriteUnitActivePeriod(null);
         Logout();
      }
      #endregion Public Methods

      #region Internal Methods

      /// <summary>
      /// Searches for a User with a given username in the database
      /// If multiple users with the same login name exists, prefers a user that is not inactive.
      /// </summary>
      /// <param name="pLoginName">The username or null</param>
      internal IUser GetUserByLoginName(string pLoginName)
      {
         if (!IsDatabaseConnected)
         {
            return null;
         }

         // Several accounts can share a login name. The loop prefers the first one that is not
         // inactive.
         List<IUser> possibleUsers = UserReader.ReadUsersByLoginName(pLoginName);
         if (possibleUsers == null || possibleUsers.Count == 0)
         {
            return null;
         }

         // Iterate through all users with this login name and find one that is not inactive
         IUser chosenUser = null;
         foreach (IUser possibleUser in possibleUsers)
         {
            if (possibleUser.UserStatus != UserStatus.Inactif)
            {
               if (chosenUser == null)
               {
                  chosenUser = possibleUser;
               }
               else
               {
                  MessageManager.This.PostInfo(
                     DatabaseSourceName,
                     string.Format(
                        "Multiple active users for '{0}'. Arbitrarily choosing user '{1}' ({2}) over '{3}' ({4}).",
                        pLoginName,
                        chosenUser.FullName,
                        chosenUser.UserId,
                        possibleUser.FullName,
                        possibleUser.UserId));
               }
            }
         }

         // Take the chosen user, or if none was found return the first in the list
         return chosenUser ?? possibleUsers[0];
      }
      #endregion Internal Methods

      #region Private Methods

      private void DropDatabaseIfNeeded()
      {
         if (DropDatabaseAtDispose)
         {
            try
            {
               // A failed drop is logged, but the folders below are still deleted and recreated.
               m_databaseInterop.DropDatabase();
               MessageManager.This.PostDebugInfo(DatabaseSourceName, "Database dropped.");
            }
            catch (Exception ex)
            {
               MessageManager.This.PostError(DatabaseSourceName, "Error dropping database.", ex);
            }
            // Each folder is deleted and then created again, leaving it empty but present for
            // later writers.
            FileManager.DeleteFolder(PatrollerSecurityCenterClient.SettingHitPathFolder);
            FileManager.DeleteFolder(PatrollerSecurityCenterClient.SettingVehicleFolderPath);

            FileManager.CreateFolder(PatrollerSecurityCenterClient.SettingHitPathFolder);
            FileManager.CreateFolder(PatrollerSecurityCenterClient.SettingVehicleFolderPath);
         }
      }

      /// <summary>
      /// Walks the exception chain from the outer exception inward. The first SqlException found
      /// gives its Number. Otherwise the first message that starts with the prefix and has a
      /// parsable number after it gives that number. Example: a message of "Error number: 42" gives
      /// Substring(14) = "42", so the result is 42. The result is 0 when nothing matches.
      /// </summary>
      private static int GetErrorNumber(Exception exception)
      {
         var currentException = exception;
         while (currentException != null)
         {
            string message = currentException.Message;

            if (currentException is SqlException)
            {
               var sqlException = currentException as SqlException;
               return sqlException.Number;
            }

            // Only the presence of the prefix is checked here. The Substring below assumes the
            // message begins with it, and any other layout fails to parse and moves on to the
            // inner exception.
            if (!message.Contains(ErrorNumberString))
            {
               currentException = currentException.InnerException;
               continue;
            }

            message = message.Substring(ErrorNumberString.Length, message.Length - ErrorNumberString.Length);
            int number;
            try
            {
               number = int.Parse(message);
            }
            catch
            {
               currentException = currentException.InnerException;
               continue;
            }
            return number;
         }
         return 0;
      }

      /// <summary>
      /// Close a session associated with a specific user login.
      /// </summary>
      /// <param name="userLogin">User login containing the information.</param>
      private void CloseSession(UserLogin userLogin)
      {
         // Stores the closed record as the current UserLogin, so GetCompatibleUserLogin can reuse
         // it if the same user logs back in soon.
         UserLogin = userLogin;
         if (userLogin == null)
            return;
         UpdateUserLogin();
      }

      /// <summary>
      /// Create a new user login record (open a session).
      /// This method should be called each time user login OR when a valid and new user is set by user
      /// </summary>
      private void CreateUserLoginRecord()
      {
         // Both a unit and a user are needed, because the login record refers to both.
         if (Unit == null || User == null)
            return;
         // When the same user logs in again soon after their last session, that session is reused
         // instead of a new record being opened.
         var userLogin = GetCompatibleUserLogin(User, DateTime.Now);
         if (userLogin != null)
         {
            // Merge login with previous session.
            MessageManager.This.PostInfo(
                 DatabaseSourceName,
                 "User '" + User.LoginName + "' logged in - merge login with previous session.");
            // A merged session is rewritten only when it had been closed. A session that is still
            // open is already stored as it is.
            OpenSession(userLogin, false);
         }
         else
         {
            // Create new session.
            MessageManager.This.PostInfo(
                 DatabaseSourceName,
                 "User '" + User.LoginName + "' logged in - creating a new session");
            DateTime startTime = DateTime.Now;
            // A new session has no logout time yet. OpenSession always writes it.
            OpenSession(new UserLogin(Unit, User, startTime, null), true);
         }
      }

      /// <summary>
      /// Create a new user login record (close a session).
      /// </summary>
      private void CreateUserLogoutRecord()
      {
         // close prev. user in the DB
         if (Unit != null && User != null && UserLogin != null && User.Equals(UserLogin.User))
         {
            CloseSession(
                new UserLogin(UserLogin.UserLoginId, UserLogin.Unit, UserLogin.User, UserLogin.LoginTime,
                                  DateTime.Now));
         }
      }

      /// <summary>
      /// Determine if user login record should be reused.
      /// </summary>
      /// <param name="pUser">User to check (from db or last user).</param>
      /// <param name="pDateTime">DateTime from the read being processed (local Patroller time).</param>
      /// <returns>LastUserLogin if an existing user login should be reused, null otherwise</returns>
      private UserLogin GetCompatibleUserLogin(IUser pUser, DateTime pDateTime)
      {
         // No logon yet
         var compatibleUserLogin = UserLogin ?? GetLastUserLoginRecord();
         if (compatibleUserLogin == null)
            return null;

         // Invalid data
         if (compatibleUserLogin.User == null || pUser == null)
            return null;

         // Check user ID
         if (!compatibleUserLogin.User.Equals(pUser))
            return null;

         // Check user shift end
         DateTime lastShiftEnd = (compatibleUserLogin.LogoutTime != null)
                               ? (DateTime)compatibleUserLogin.LogoutTime
                               : compatibleUserLogin.LoginTime;
         
         TimeSpan timeLapsSinceLastShift = pDateTime - lastShiftEnd;
         
         // Example: logout at 08:00, same user back at 10:00, MaxLogoutDuration 4 hours: a 2-hour
         // gap is within the limit, so the session is reused. A gap of 5 hours would start a new
         // one.
         if (timeLapsSinceLastShift > new TimeSpan(SettingsManager.SettingMaxLogoutDuration, 0, 0))
            return null;

         // Setting this flag is the method's only side effect, and it is set only when a login is
         // actually reused.
         ContinuingWorkShift = true;

         return compatibleUserLogin;
      }

      private DateInterval GetDisplayDateInterval()
      {
         // Example: login at 09:00 with a display duration of 12 hours gives an interval from
         // 21:00 the day before until one hour past now. The extra hour keeps reads stamped just
         // after now inside the interval. The result is null while no login record exists, and
         // callers treat that as "no data".
         return (UserLogin == null)
                   ? null
                   : new DateInterval(
                       UserLogin.LoginTime - new TimeSpan(SettingsManager.SettingRecordDisplayDuration, 0, 0),
                       DateTime.Now + new TimeSpan(1, 0, 0));
      }

      /// <summary>
      /// Get the record for the last user that logged in.
      /// </summary>
      /// <returns>Return the last user login record if found, null otherwise.</returns>
      private UserLogin GetLastUserLoginRecord()
      {
         UserLogin resultUserLogin = null;
         try
         {
            // Every login record is read one by one to find the one with the latest LoginTime. A
            // record that cannot be read is skipped, and an empty list gives null.
            List<Guid> userLoginGuids = m_databaseInterop.SearchAllUserLogins();
            foreach (Guid userLoginGuid in userLoginGuids)
            {
               UserLogin currentUserLogin = m_databaseInterop.ReadUserLogin(userLoginGuid);
               if (currentUserLogin == null)
                  continue;
               if (resultUserLogin == null || currentUserLogin.LoginTime > resultUserLogin.LoginTime)
                  resultUserLogin = currentUserLogin;
            }
            return resultUserLogin;
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(DatabaseSourceName, "Error reading user login from database.", ex);
            return null;
         }
      }

      /// <summary>
      /// Open a session associated with a specific user login.
      /// </summary>
      /// <param name="userLogin">User login containing the information.</param>
      /// <param name="isNewSession"></param>
      private void OpenSession(UserLogin userLogin, bool isNewSession)
      {
         UserLogin = userLogin;
         if (userLogin == null)
            return;
         // A merged session that is still open has nothing new to store. A new session, or a
         // merged one with a logout time, is written.
         if (!isNewSession && !userLogin.LogoutTime.HasValue)
            return;
         UpdateUserLogin();
      }

      /// <summary>
      /// Validates the user with the database.
      /// </summary>
      /// <param name="loginName">The given session name or null.</param>
      /// <param name="password">The given session password or null.</param>
      /// <param name="checkPassword">true if the password must be checked, false if only name validation must occur.</param>
      /// <returns>Whether the login was successful or not</returns>
      private LoginResult SecureLogin(string loginName, string password, bool checkPassword)
      {
         // NULL is a valid value, empty string is not allowed.
         if (loginName == string.Empty)
         {
            MessageManager.This.PostWarning(DatabaseSourceName,
                "Login refused: Empty user name.");
            return LoginResult.Refused;
         }

         // Name lookup comes before the status checks, and those come before any password work, so
         // inactive or locked accounts are refused without their password being checked.
         IUser user = GetUserByLoginName(loginName);
         if (user == null)
         {
            MessageManager.This.PostWarning(DatabaseSourceName,
                "Login refused: Unknown username '" + loginName + "'");
            return LoginResult.Refused;
         }

         // Check user status.
         if (user.UserStatus == UserStatus.Inactif)
         {
            MessageManager.This.PostWarning(DatabaseSourceName,
                "Login refused: Inactive user account '" + loginName + "'.");
            return LoginResult.AccountInactif;
         }

         if (user.UserStatus == UserStatus.Locked)
         {
            MessageManager.This.PostWarning(DatabaseSourceName,
                "Login refused: Locked user account '" + loginName + "'.");
            return LoginResult.AccountLocked;
         }

         // If we are not logging with name, we dont check the login name.
         if (!string.Equals(user.LoginName, loginName, StringComparison.OrdinalIgnoreCase))
         {
            MessageManager.This.PostWarning(
                DatabaseSourceName,
                "Login refused: Usernames don't match.");
            return LoginResult.Refused;
         }

         // Check password if needed.
         if (checkPassword)
         {
            //  Empty passwords are not allowed.
            if (string.IsNullOrEmpty(password))
            {
               MessageManager.This.PostWarning(DatabaseSourceName, "Login refused: Null password provided for username.");
               return LoginResult.EnterPassword;
            }

            // Validate password.
            if (user.PasswordExpiryDate < DateTime.UtcNow)
            {
                MessageManager.This.PostWarning(DatabaseSourceName, "Login refused: Password expired for user account.");
                return LoginResult.PasswordExpired;
            }

            bool passwordIsValid;
            bool retryIfWrong = true;

            // AD login need to connect to the AD server to be validated.
            if (user.UserType == UserType.ActiveDirectory && user.Password == string.Empty)
            {
               retryIfWrong = false;
               try
               {
                  var activeDirectoryResult = m_activeDirectory.Authenticate(loginName, password);
                  if (activeDirectoryResult == LoginResult.CannotContactActiveDirectory)
                  {
                     MessageManager.This.PostWarning(DatabaseSourceName, "Login refused: Impossible to validate user account '" + loginName + "' with ActiveDirectory.");
                     return LoginResult.CannotContactActiveDirectory;
                  }

                  if (activeDirectoryResult == LoginResult.AccountLocked)
                  {
                     MessageManager.This.PostWarning(DatabaseSourceName, "Login refused: Locking user account '" + loginName + "' (too many attempts).");
                     return LoginResult.AccountLocked;
                  }

                  passwordIsValid = activeDirectoryResult == LoginResult.Successful;
               }
               catch (Exception exception)
               {
                  MessageManager.This.PostError(DatabaseSourceName,
                     "Login refused: Error while validating ActiveDirectory user account '" + loginName + "' : \"" +
                         exception.Message + "\".");
                  return LoginResult.Refused;
               }
            }
            else // Patroller user authentication.
            {
               try
               {
                  // A SecurityBreachException from the check is treated as a locked account and is
                  // not counted as a wrong password.
                  passwordIsValid = CryptoHelper.IsKnownMatch(password, user.Password);
               }
               catch (SecurityBreachException)
               {
                  MessageManager.This.PostWarning(DatabaseSourceName, "Login refused: Locked user account (password must be reset in ConfigTool)");
                  return LoginResult.AccountLocked;
               }
            }
            
            // Password is incorrect
            if (!passwordIsValid)
            {
               if (retryIfWrong)
               {
                  SystemConfigurationXml systemConfiguration = QualazoServices.Get<IConfigurationService>().ServerSideSettings;
                  // A lockdown limit of zero or less turns off retry counting, so wrong passwords
                  // never lock the account.
                  if (systemConfiguration.RetryCountBeforeLockdown > 0)
                  {
                     user.RetryCount++;
                     m_databaseInterop.UpdateUserRetryCount(user.UserId, user.RetryCount);

                     // Example: with a limit of 3 and a stored count of 2, one more wrong password
                     // makes the count 3, which reaches the limit, so the account is locked and
                     // saved as Locked.
                     if (user.RetryCount >= (systemConfiguration.RetryCountBeforeLockdown))
                     {
                        user.UserStatus = UserStatus.Locked;
                        m_databaseInterop.UpdateUser(user);

                        MessageManager.This.PostWarning(DatabaseSourceName, "Login refused: Locking user account '" + loginName + "' (too many attempts).");
                        return LoginResult.AccountLocked;
                     }
                  }
               }
               MessageManager.This.PostWarning(DatabaseSourceName, "Login refused: Invalid password for user account '" + loginName + "'.");
               return LoginResult.Refused;
            }
         }

         // The retry count is reset before User is set, for every successful login, including
         // those that did not check a password.
         m_databaseInterop.UpdateUserRetryCount(user.UserId, 0);
         // Assigning User opens or merges the session and raises UserChanged before the privileges
         // below are loaded, so listeners may see the user without privileges.
         User = user;
         try
         {
            // A failure to load privileges is logged but does not refuse the login, and leaves the
            // user with whatever privileges they already had.
            User.Privileges = m_databaseInterop.GetPrivilegesFromAccessLevelType(User.AccessLevel);
         }
         catch (Exception ex)
         {
            MessageManager.This.PostError(
                  DatabaseSourceName,
                  string.Format("Error getting privileges for access level = '{0}'.", (int) User.AccessLevel),
                  ex);
         }
         // NewPassword is returned only when the password was actually checked. Name-only logins
         // never ask for a password change.
         LoginResult result = checkPassword && User.NeedChangePassword ? LoginResult.NeedToChangePassword : LoginResult.Successful;
         MessageManager.This.PostInfo(DatabaseSourceName, string.Format("Login accepted: {0}.", result));
         return result;
      }

      /// <summary>
      /// Stop the unit active period.
      /// </summary>
      private void StopUnitActivePeriod()
      {
         if (Unit != null && UnitActivePeriod != null)
         {
            // A new object with the same id, unit and start time but the end time set to now.
            // Assigning it through the property writes it, updating the existing row.
            UnitActivePeriod = new UnitActivePeriod(UnitActivePeriod.UnitActivePeriodId, UnitActivePeriod.Unit,
                                                    UnitActivePeriod.StartTime, DateTime.Now);
         }
      }

      private LoginResult UnsecureLogin()
      {
         // Fails with Unable when there is no default user, so LoginType.None still needs one
         // stored in the database.
         IUser user = DefaultUser;
         if (user == null)
         {
            return LoginResult.Refused;
         }

         User = user;
         return LoginResult.Successful;
      }

      /// <summary>
      /// Update the DB, using the class member User
      /// </summary>
      private void UpdateUserLogin()
      {
         if (IsDatabaseFull)
            return;
         try
         {
            // Writes whatever UserLogin currently holds. OpenSession and CloseSession both set it
            // just before calling this method.
            m_databaseInterop?.WriteUserLogin(UserLogin);

            WriteSuccessful();
         }
         catch (Exception ex)
         {
            MessageManager.This.PostWarning(DatabaseSourceName, "Error writing user login/logout to database.", ex);
            OnErrorCheckIfMustDisableWrites(ex);
         }
      }

      /// <summary>
      /// Lets occasional failures be cancelled out by later successes, so only failures that keep
      /// outnumbering successes reach the limit.
      /// </summary>
      private void WriteSuccessful()
      {
         // Reduce the number of failed writes.
         if (m_numberOfFailedWritesToDatabase > 0)
            m_numberOfFailedWritesToDatabase--;
      }

      /// <summary>
      /// Write a new unit active period for the current unit.
      /// </summary>
      /// <param name="state">An object containing application-specific information relevant to the method invoked by this delegate, or null.</param>
      private void WriteUnitActivePeriod(object state)
      {
         // Stop the unit active period.
         StopUnitActivePeriod();
      }
      #endregion Private Methods
      #endregion Methods
   }
}

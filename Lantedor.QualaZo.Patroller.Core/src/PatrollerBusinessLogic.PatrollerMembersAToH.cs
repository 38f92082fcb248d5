using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml;
using Lantedor.QualaZo.CurbSense;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Patroller.Core.Addins;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Patroller.Core.Diagnostics;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Patroller.Core.UI;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.QualaZo.Common.Net;
using Lantedor.Mapping.Interface;
using Lantedor.Sharp.Hal.Gpio;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Timer = System.Timers.Timer;
using Lantedor.Threading;
using Math = System.Math;
using Hit = Lantedor.QualaZo.Common.Facades.Hit;
using Message = Lantedor.QualaZo.Common.Facades.Message;
using Lantedor.QualaZo.Common.ServiceProvider;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    /// Business Logic facing part of the Service Layer of QualaZo Patroller.
    /// </summary>
    public partial class PatrollerBusinessLogic : IPatroller, IDisposable, ISupportAddress, ISupportLocation, IUnitStateListener, IListener, IHitListener, IOffloadListener, IHitProvider, IProvider<IHitListener>, IMessageListener, IVehicleListener, INewWantedEntryProvider, IProviderProvider, IService, IPlatelistManager, IUploadProgressIndicator
    {
        #region IPatroller members

        /// <summary>
        /// Accepts the hit.
        /// </summary>
        /// <param name="hit">The hit to accept.</param>
        public void AcceptHit(Hit hit)
        {
            LogHitGeneration(hit, UserActionType.Accepted);
            Lantedor.QualaZo.Common.Entities.Hit internalHit = hit.ToInternal(DatabaseProvider, UnitProvider);
            GetFormManager(internalHit.HitType).Accept(internalHit);
        }

        /// <summary>
        /// Adds the specified <see cref="IHitListener"/> to the listeners of the hit changes.
        /// </summary>
        public void Add(IHitListener listener)
        {
            if (listener is null)
            {
                return;
            }

            HitChanged += listener.HandleHitChanged;
        }

        public bool AddManualHotlistEntry(Lantedor.QualaZo.Common.Entities.ManualHotlistEntry plateListEntry)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        /// <summary>
        /// Adds a new wanted entry to the database and to the manual hotlist.
        /// </summary>
        /// <param name="newWanted">The new wanted created by CreateNewWanted.</param>
        /// <returns>True if the entry was added.</returns>
        public bool AddNewWanted(NewWanted newWanted)
        {
            HotlistRecord hotlistRecord = (HotlistRecord)newWanted.HotlistRecord;
            ManualHotlistEntry manualHotlistEntry = new ManualHotlistEntry(newWanted.HotlistEntryId, newWanted.TimeStamp, hotlistRecord, UserProvider.User) { ExpirationInDays = newWanted.ExpirationDuration };

            // As in EditNewWanted, int.MinValue marks "no expiration".
            if (manualHotlistEntry.ExpirationInDays > int.MinValue)
            {
                DateTime expiryDate = DateTime.Now.AddDays(Math.Min(manualHotlistEntry.ExpirationInDays, 2000));
                hotlistRecord.AddOrReplaceAttribute(new HotlistRecordAttribute("ExpiryDate", expiryDate.ToString("yyyy-MM-dd")));
            }

            DatabaseInterop.WriteManualHotlistEntry(manualHotlistEntry);
            return HitProvider.AddManualHotlistEntry(manualHotlistEntry);
        }

        /// <summary>
        /// Adds an object to every event hub whose provider or listener interface it implements.
        /// </summary>
        /// <param name="pObject">An object.</param>
        public void AddToEventHubs(object pObject)
        {
            if (pObject is null)
            {
                return;
            }

            AddProvider(pObject);
            if (pObject is IListener listener)
            {
                AddListener(listener);
            }
        }

        /// <summary>
        /// Notifies the listeners that a connection changed.
        /// </summary>
        public void AlertConnectionChanged()
        {
            TriggerEvent(ServerConnectionChanged);
        }

        /// <summary>
        /// Accepts the hit without the user when the settings auto-accept its type.
        /// </summary>
        /// <returns>True if the hit was auto-accepted.</returns>
        public bool AutoAcceptHit(Hit hit)
        {
            Lantedor.QualaZo.Common.Entities.Hit internalHit = hit.ToInternal(DatabaseProvider, UnitProvider);
            if (!SettingsManager.IsAutoAcceptingHit(internalHit.HitType))
            {
                return false;
            }

            LogHitGeneration(hit, UserActionType.AutoAccept);
            internalHit.UserAction = UserActionType.AutoAccept;
            GetFormManager(internalHit.HitType).Accept(internalHit);
            return true;
        }

        /// <summary>
        /// Begins to get the auto exposure of the camera of the given orientation.
        /// </summary>
        public IAsyncResult BeginGetAutoExposure(CameraOrientationType orientation, AsyncCallback callback, object asyncState)
        {
            var asyncResult = new AsyncResult<bool>(callback, asyncState);
            ThreadPool.QueueUserWorkItem(state => asyncResult.SetAsCompleted(GetAutoExposure(orientation)));
            return asyncResult;
        }

        /// <summary>
        /// Begins to get the exposure of the camera of the given orientation and type.
        /// </summary>
        public IAsyncResult BeginGetCameraExposure(CameraOrientationType orientation, PlateReaderCameraType cameraType, AsyncCallback callback, object asyncState)
        {
            var asyncResult = new AsyncResult<int>(callback, asyncState);
            ThreadPool.QueueUserWorkItem(state => asyncResult.SetAsCompleted(GetCameraExposure(orientation, cameraType)));
            return asyncResult;
        }

        /// <summary>
        /// Begins to get a snapshot of a camera; End with EndGetSnapshot.
        /// </summary>
        public IAsyncResult BeginGetSnapshot(string plateReader, string camera)
        {
            return BeginGetSnapshot(plateReader, camera, null, null);
        }

        public IAsyncResult BeginGetSnapshot(string plateReader, string camera, Size size)
        {
            return BeginGetSnapshot(plateReader, camera, size, null, null);
        }

        public IAsyncResult BeginGetSnapshot(string plateReader, string camera, AsyncCallback callback, object asyncState)
        {
            var asyncResult = new SnapshotAsyncResult(callback, asyncState);
            ThreadPool.QueueUserWorkItem(state => asyncResult.SetAsCompleted(CameraImageProvider.GetCameraImage(plateReader, camera)));
            return asyncResult;
        }

        public IAsyncResult BeginGetSnapshot(string plateReader, string camera, Size size, AsyncCallback callback, object asyncState)
        {
            var maxSize = new System.Drawing.Size((int)size.Width, (int)size.Height);
            var asyncResult = new SnapshotAsyncResult(callback, asyncState);
            ThreadPool.QueueUserWorkItem(state => asyncResult.SetAsCompleted(CameraImageProvider.GetCameraImage(plateReader, camera, maxSize)));
            return asyncResult;
        }

        public IAsyncResult BeginGetSnapshot(CameraOrientationType orientation, PlateReaderCameraType cameraType, AsyncCallback callback, object asyncState)
        {
            GetPlateReaderAndCameraFromOrientationAndCameraType(orientation, cameraType, out string plateReader, out string camera);
            return BeginGetSnapshot(plateReader, camera, callback, asyncState);
        }

        public IAsyncResult BeginGetSnapshot(CameraOrientationType orientation, PlateReaderCameraType cameraType, Size size, AsyncCallback callback, object asyncState)
        {
            GetPlateReaderAndCameraFromOrientationAndCameraType(orientation, cameraType, out string plateReader, out string camera);
            return BeginGetSnapshot(plateReader, camera, size, callback, asyncState);
        }

        /// <summary>
        /// Begins a hit query: the hits of the reads that the query's search finds.
        /// </summary>
        public IAsyncResult BeginHitQuery(IPatrollerQuery query)
        {
            return BeginHitQuery(query, null, null);
        }

        public IAsyncResult BeginHitQuery(IPatrollerQuery query, AsyncCallback callback, object asyncState)
        {
            return BeginReportQuery(query, callback, asyncState, () => DatabaseProvider.GetHitsOfVehicles(SearchReads(query)));
        }

        /// <summary>
        /// Begins a read query: the reads of the session that match the query's plate, state and camera side.
        /// </summary>
        public IAsyncResult BeginReadQuery(IPatrollerQuery query)
        {
            return BeginReadQuery(query, null, null);
        }

        public IAsyncResult BeginReadQuery(IPatrollerQuery query, AsyncCallback callback, object asyncState)
        {
            return BeginReportQuery(query, callback, asyncState, () => SearchReads(query));
        }

        /// <summary>
        /// Begins a tire image query, processed in a background task.
        /// </summary>
        public IAsyncResult BeginTireImageQuery(ITireImagesQuery query)
        {
            return BeginTireImageQuery(query, null, null);
        }

        public IAsyncResult BeginTireImageQuery(ITireImagesQuery query, AsyncCallback callback, object asyncState)
        {
            return BeginReportQuery(query, callback, asyncState, () => ExecuteTireImageQueryAsync(query).Result);
        }

        /// <summary>
        /// Resolves the hit as enforced without the user when the settings bypass enforcement for its type.
        /// </summary>
        /// <returns>True if the enforcement was bypassed.</returns>
        public bool BypassEnforcementHit(Hit hit)
        {
            Lantedor.QualaZo.Common.Entities.Hit internalHit = hit.ToInternal(DatabaseProvider, UnitProvider);
            if (!SettingsManager.IsByPassingEnforcementHit(internalHit.HitType))
            {
                return false;
            }

            LogHitGeneration(hit, UserActionType.Enforced);
            GetFormManager(internalHit.HitType).Enforce(internalHit, true);
            return true;
        }

        /// <summary>
        /// Cancels the offload in progress.
        /// </summary>
        public void CancelOffload()
        {
            OffloadProvider?.CancelOffload();
        }

        /// <summary>
        /// Changes the password of the logged user on the Security Center server.
        /// </summary>
        /// <returns>True if the server changed the password.</returns>
        public bool ChangePassword(string oldPassword, string newPassword)
        {
            var securityCenterClient = LiveAdapter?.SecurityCenterClient;
            if (securityCenterClient == null || !securityCenterClient.IsConnected)
            {
                return false;
            }

            var response = securityCenterClient.ChangePatrollerUserPassword(UserProvider.User.UserId, oldPassword, newPassword);
            if (response.IsSuccessful)
            {
                // The local users table keeps the new password for the next offline logon.
                SynchronizeUsers();
            }

            return response.IsSuccessful;
        }

        public void CheckForOvertimeAfterEdit(Vehicle vehicle, HitRecord hitRecord)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        /// <summary>
        /// Saves a vehicle information and searches / updates the platelist item if it is hit.
        /// </summary>
        /// <param name="pVehicle">The vehicle to save and check</param>
        public void CheckVehicleForHits(Vehicle pVehicle)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        /// <summary>
        /// Will retry to connect to the gateway even if it was passed the max number of retries.
        /// </summary>
        public void ConnectUnitToGateway()
        {
            // The wait-handle checks keep Set from throwing ObjectDisposedException once the event
            // has been closed during shutdown.
            if (!IsDisposing && m_reconnectionWaitEvent != null && !m_reconnectionWaitEvent.SafeWaitHandle.IsClosed)
            {
                // Setting the event wakes a reconnection loop waiting on it, so the retry happens
                // now instead of after its next wait or after the retry limit is reached.
                m_reconnectionWaitEvent.Set();
                // Unit.UnknownUnit stands in when no unit is known yet, so the gateway call always
                // receives a unit; the whole call is skipped when LiveAdapter is null.
                LiveAdapter?.ConnectUnitToGateway(Network.GetIpAddress(), UnitProvider.Unit ?? Unit.UnknownUnit, CameraImageProvider?.PlateReaderInfos);
            }
        }

        /// <summary>
        /// Returns the expected number of reads, hits and position that will contain the current offload.
        /// </summary>
        public void ContentOfNextOffload(out int nbReads, out int nbHits, out int nbPositions)
        {
            // DatabaseInterop becomes null after ScheduleDatabaseDrop, so every out value is set
            // to zero and a warning is posted instead of querying a database that will be dropped.
            if (DatabaseInterop == null)
            {
                nbReads = 0;
                nbHits = 0;
                nbPositions = 0;
                m_messageManager.PostWarning("Offload", "Database not initialized");
            }
            else
            {
                // The counts are estimates from the database layer; the info message says
                // "approximately" for that reason.
                DatabaseInterop.GetContentOfNextOffload(out nbReads, out nbHits, out nbPositions);
                m_messageManager.PostInfo("Offload", $"Expecting to offload approximately: {nbReads} read(s), {nbHits} hit(s), {nbPositions} position(s)");
            }
        }

        /// <summary>
        /// Shows a dialog to enter data for new watch. The new watch is not added yet.
        /// </summary>
        /// <returns>The watch with data entered. Null if user cancel the operation.</returns>
        public NewWanted CreateNewWanted()
        {
            // The entry is only built in memory with the current UTC time and the logged user;
            // nothing is written to the database here.
            return new NewWanted(Guids.LprNewWantedRule, DateTime.UtcNow, LoggedUserId);
        }

        /// <summary>
        /// Cycle through the available left/right camera modes.
        /// </summary>
        public void CycleThroughLeftRightCameraMode()
        {
            this.GetFormManager<LiveReadsFormManager>().CycleToNextCamera();
        }

        /// <summary>
        /// Deletes all reads and hits in database and resets used counters.
        /// </summary>
        /// <returns>True if no exception was thrown.</returns>
        public bool DeleteAllRecords(bool excludeManualHotlistEntries)
        {
            // The second argument is passed as false here; the read counters are reset only when
            // the delete reports success, so a failed delete keeps the counts consistent with the
            // rows that remain.
            bool result = DatabaseProvider.DeleteAllRecords(excludeManualHotlistEntries, false);

            if (result)
            {
                ReadsManager.Reset();
            }

            return result;
        }

        /// <summary>
        /// Delete a manual hotlist entry from database. This has no effect if restart is on.
        /// </summary>
        /// <param name="manualHotlistEntry"></param>
        public void DeleteManualHotlistEntry(Lantedor.QualaZo.Common.Entities.ManualHotlistEntry manualHotlistEntry)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        /// <summary>
        /// Remove a manual hotlist entry from database. 
        /// </summary>
        /// <param name="newWanted">The manual hotlist entry.</param>
        public bool DeleteNewWanted(NewWanted newWanted)
        {
            // The cast assumes HotlistRecord holds a HotlistRecord instance; any other type throws
            // InvalidCastException before anything is deleted.
            HotlistRecord hotlistRecord = (HotlistRecord)newWanted.HotlistRecord;
            // The entry is rebuilt from the id and timestamp of the wanted item so the existence
            // check can locate the stored row.
            ManualHotlistEntry manualHotlistEntry = new ManualHotlistEntry(newWanted.HotlistEntryId, newWanted.TimeStamp, hotlistRecord, UserProvider.User);

            // The method returns false when the entry is not stored, so neither the database nor
            // the hit provider is touched.
            var exists = DatabaseInterop.ManualHotlistEntryExists(manualHotlistEntry);

            if (!exists)
            {
                return false;
            }

            // The entry is removed from the database first and then from the hit provider, so
            // matching stops using it too.
            DatabaseInterop.DeleteManualHotlistEntry(manualHotlistEntry);
            HitProvider.DeleteManualHotlistEntry(manualHotlistEntry);

            var builder = new Dictionary<string, string>
            {
                { "PlateNumber", hotlistRecord.PlateNumber },
                { "PlateState", hotlistRecord.PlateState },
                { "Category", hotlistRecord.Category },
                { "ExpirationDuration", newWanted.ExpirationDuration.ToString(CultureInfo.InvariantCulture) }
            };

            // Adding each attribute to a Dictionary throws ArgumentException if an attribute key
            // equals PlateNumber, PlateState, Category, ExpirationDuration or an earlier key.
            foreach (HotlistRecordAttribute hotlistRecordAttribute in hotlistRecord)
            {
                builder.Add(hotlistRecordAttribute.Key, hotlistRecordAttribute.Value);
            }

            return true;
        }

        /// <summary>
        /// Cancels the plate list update process.
        /// </summary>
        /// <param name="path">The platelist archive path.</param>
        public void DeletePlateList(string path)
        {
            m_hitManager.DeletePlateList(path);
        }

        /// <summary>
        /// Deletes an existing read.
        /// </summary>
        /// <param name="read">The read to delete.</param>
        public void DeleteRead(LightRead read)
        {
            if (read == null)
            {
                return;
            }

            // Deletion runs on a thread-pool thread, so the caller returns before the row is gone
            // and ReadDeleted is raised on a worker thread.
            WaitCallback waitCallback = delegate
            {
                // With MLPI the zone/row read counter is decremented before the row is deleted,
                // which keeps GetCurrentMlpiZoneReadCount in step with the stored reads.
                if (SupportsMLPI)
                {
                    m_readCounter.StepCountDown(read.ZoneGuid, read.PolygonGuid);
                }

                DatabaseInterop.DeleteReadByGuid(read.Id);
                EventLauncher.Fire(ReadDeleted, this, new ReadDeletedEventArgs(read));
            };
            ThreadPool.QueueUserWorkItem(waitCallback);
        }

        /// <summary>
        /// Delete all the reads linked to the given read ids.
        /// </summary>
        /// <param name="readIds">The list of reads to delete.</param>
        public void DeleteReads(IEnumerable<Guid> readIds)
        {
            // All deletions run in one queued work item; readIds is enumerated on the worker
            // thread, so the caller must not change the collection after this call.
            WaitCallback waitCallback = delegate
            {
                // We want the Context instance to be of 'progress delete'.
                HandleOffloadChanged(null, new OffloadChangedEventArgs(OffloadStatusType.DataProcessing, false, OffloadExitType.None));

                // Going through all the reads.
                foreach (Guid readId in readIds)
                {
                    // Getting the read object.
                    Vehicle vehicle = DatabaseInterop.ReadVehicle(readId);

                    // Ids with no stored vehicle are skipped silently, so duplicate or
                    // already-deleted ids do not decrement the counter twice.
                    if (vehicle != null)
                    {
                        // The read is rebuilt from the stored vehicle so that its zone and polygon
                        // ids are available for the counter.
                        LightRead read = new LightRead(new PatrollerBusinessLogicRead(vehicle, m_messageManager));

                        if (SupportsMLPI)
                        {
                            m_readCounter.StepCountDown(read.ZoneGuid, read.PolygonGuid);
                        }

                        DatabaseInterop.DeleteReadByGuid(read.Id);
                        EventLauncher.Fire(ReadDeleted, this, new ReadDeletedEventArgs(read));
                    }
                }

                // We want the Context instance to be of 'idle'.
                HandleOffloadChanged(null, new OffloadChangedEventArgs(OffloadStatusType.None, false, OffloadExitType.None));
            };
            ThreadPool.QueueUserWorkItem(waitCallback);
        }

        /// <summary>
        /// Database will be dropped when application exits with part of the data offloaded. The Unit Id is reset.
        /// </summary>
        public bool ScheduleDatabaseDrop()
        {
            //Database will be dropped when exiting closint form.
            if (DatabaseProvider != null)
            {
                // The drop only happens at dispose; until then the data stays on disk.
                DatabaseProvider.DropDatabaseAtDispose = true;
            }
            m_messageManager.PostDebugInfo("Database", "Database is set to be dropped when exiting application.");

            //Stop manipulating the database now
            DatabaseInterop = null;
            return true;
        }

        /// <summary>
        /// Edit an new wanted value
        /// </summary>
        /// <param name="uneditedNewWanted">The unedited New Wanted.</param>
        /// <param name="newWanted">Value to be edit.</param>
        public bool EditNewWanted(NewWanted uneditedNewWanted, NewWanted newWanted)
        {
            HotlistRecord hotlistRecord = (HotlistRecord)newWanted.HotlistRecord;
            // The original entry keeps its id and expiration so the existence check can match the
            // stored row exactly.
            ManualHotlistEntry uneditedManualHotlistEntry = new ManualHotlistEntry(uneditedNewWanted.HotlistEntryId, uneditedNewWanted.TimeStamp, (HotlistRecord)uneditedNewWanted.HotlistRecord, UserProvider.User) { ExpirationInDays = uneditedNewWanted.ExpirationDuration };
            ManualHotlistEntry manualHotlistEntry = new ManualHotlistEntry(newWanted.HotlistEntryId, newWanted.TimeStamp, hotlistRecord, UserProvider.User) { ExpirationInDays = newWanted.ExpirationDuration };

            // int.MinValue marks "no expiration"; any other value writes an ExpiryDate attribute
            // and the MinValue case removes it.
            if (manualHotlistEntry.ExpirationInDays > int.MinValue)
            {
                // The days are capped at 2000 so a huge value cannot push AddDays past
                // DateTime.MaxValue; for example, 30 days from 2024-01-10 gives "2024-02-09". A
                // negative value gives a date in the past.
                DateTime expiryDate = DateTime.Now.AddDays(Math.Min(manualHotlistEntry.ExpirationInDays, 2000));
                hotlistRecord.AddOrReplaceAttribute(new HotlistRecordAttribute("ExpiryDate", expiryDate.ToString("yyyy-MM-dd")));
            }
            else
            {
                hotlistRecord.RemoveAttribute("ExpiryDate");
            }

            ///Restart-less: Since there is no way what SC allows to edit an existing hotlist entry.
            ///We delete the old entry while preserving its ID and then re-create it. This operation will lead in
            ///2 separate event to be emitted, One Removed and One Added.
            var exists = DatabaseInterop.ManualHotlistEntryExists(uneditedManualHotlistEntry);

            // When the unedited entry is not stored, the method returns false and makes no change.
            if (!exists)
            {
                return false;
            }

            // Delete comes before write so the new entry, which can share the same id, does not
            // collide with the old row.
            DatabaseInterop.DeleteManualHotlistEntry(uneditedManualHotlistEntry);
            DatabaseInterop.WriteManualHotlistEntry(manualHotlistEntry);

            // The hit provider is updated in the same delete-then-add order as the database, so
            // listeners see a Removed event followed by an Added event.
            HitProvider.DeleteManualHotlistEntry(uneditedManualHotlistEntry);
            HitProvider.AddManualHotlistEntry(manualHotlistEntry);


            var builder = new Dictionary<string, string>
            {
                { "PlateNumber", manualHotlistEntry.HotlistRecord.PlateNumber },
                { "PlateState", manualHotlistEntry.HotlistRecord.PlateState },
                { "Category", manualHotlistEntry.HotlistRecord.Category },
                { "ExpirationDuration", newWanted.ExpirationDuration.ToString(CultureInfo.InvariantCulture) }
            };

            // As in DeleteNewWanted, an attribute key that duplicates one already in the
            // dictionary throws ArgumentException, but only after both stores have been updated.
            foreach (HotlistRecordAttribute hotlistRecordAttribute in manualHotlistEntry.HotlistRecord)
            {
                builder.Add(hotlistRecordAttribute.Key, hotlistRecordAttribute.Value);
            }

            return true;
        }

        /// <summary>
        /// Edit a read with new plate information
        /// The read may no longer hit and may be deleted from database in future version.
        /// Any user information is lost.
        /// </summary>
        public void EditRead(Read read, string plateNumber, string plateState)
        {
            // Editing replaces the read with a new one, so its id changes and any user data
            // attached to the old read is not carried over.
            DeleteAndCreateNewRead(read, plateNumber, plateState);
        }

        /// <summary>
        /// Ends the GetAutoExposure async call. This method must be called once the <paramref name="ar"/>'s async
        /// operation is finished.
        /// </summary>
        /// <param name="ar">Async operation results.</param>
        /// <returns>The auto exposure.</returns>
        public bool EndGetAutoExposure(IAsyncResult ar)
        {
            // WaitOne blocks the caller until the operation completes, so calling this before
            // completion is safe but stalls the thread.
            ar.AsyncWaitHandle.WaitOne();
            // The cast requires the IAsyncResult to come from the matching Begin call; any other
            // type throws InvalidCastException.
            return ((AsyncResult<bool>)ar).Result;
        }

        /// <summary>
        /// Ends the GetCameraExposure async call. This method must be called once the <paramref name="ar"/>'s async
        /// operation is finished.
        /// </summary>
        /// <param name="ar">Async operation results.</param>
        /// <returns>The camera exposure setup.</returns>
        public int EndGetCameraExposure(IAsyncResult ar)
        {
            ar.AsyncWaitHandle.WaitOne();
            return ((AsyncResult<int>)ar).Result;
        }

        /// <summary>
        /// Ends the GetSnapshot async call. This method must be called once the <paramref name="ar"/>'s async
        /// operation is finished.
        /// </summary>
        /// <param name="ar">Async operation results.</param>
        /// <returns>The complete camera image.</returns>
        public CameraImage EndGetSnapshot(IAsyncResult ar)
        {
            ar.AsyncWaitHandle.WaitOne();
            // Only a SnapshotAsyncResult is accepted here.
            return ((SnapshotAsyncResult)ar).Result;
        }

        /// <summary>
        /// Ends the GetHitQuery async call. This method must be called once the <paramref name="ar"/>'s async
        /// operation is finished.
        /// </summary>
        /// <param name="ar">Async operation results.</param>
        /// <returns>The list of matching key ids.</returns>
        public IList<Guid> EndHitQuery(IAsyncResult ar)
        {
            ar.AsyncWaitHandle.WaitOne();
            // The hit, read and tire-image queries all share ReportQueryAsyncResult, so any of
            // their handles is accepted by this cast.
            return ((ReportQueryAsyncResult)ar).Results;
        }

        /// <summary>
        /// Ends the GetReadQuery async call. This method must be called once the <paramref name="ar"/>'s async
        /// operation is finished.
        /// </summary>
        /// <param name="ar">Async operation results.</param>
        /// <returns>The list of matching key ids.</returns>
        public IList<Guid> EndReadQuery(IAsyncResult ar)
        {
            ar.AsyncWaitHandle.WaitOne();
            return ((ReportQueryAsyncResult)ar).Results;
        }

        /// <summary>
        /// Ends the GetTireImageQuery async call. This method must be called once the <paramref name="ar"/>'s async
        /// operation is finished.
        /// </summary>
        /// <param name="ar">Async operation results.</param>
        /// <returns>The list of matching key ids.</returns>
        public IList<Guid> EndTireImageQuery(IAsyncResult ar)
        {
            ar.AsyncWaitHandle.WaitOne();
            return ((ReportQueryAsyncResult)ar).Results;
        }

        /// <summary>
        /// Generate hit messages, and enforce if required.
        /// </summary>
        /// <param name="hit">The hit to process.</param>
        public void EnforceHit(Hit hit)
        {
            LogHitGeneration(hit, UserActionType.Manual);
            // The hit is converted to its internal form before validation, because the manual
            // attributes are checked on the internal entity.
            Lantedor.QualaZo.Common.Entities.Hit internalHit = hit.ToInternal(DatabaseProvider, UnitProvider);
            ValidateManualAttributes(internalHit);

            // The form manager is picked from the hit type; true is passed as the second argument
            // to Enforce.
            GetFormManager(internalHit.HitType).Enforce(internalHit, true);
        }

        /// <summary>
        /// Occurs when <see cref="ExitApplication"/> is called.
        /// </summary>
        public event EventHandler ExitingApplication;

        /// <summary>
        /// Exits the application.
        /// </summary>
        public void ExitApplication()
        {
            // The null-conditional invoke makes this a no-op when no handler is attached.
            ExitingApplication?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Generates a zip file containing important diagnostic support files.
        /// </summary>
        public void GenerateDiagnosticZipFile()
        {
            // Completion is reported through OnGenerateZipFileCompleted; the handler is attached
            // before starting so a fast completion is not missed.
            DiagnosticZipFileGenerator zipFileGenerator = new DiagnosticZipFileGenerator(PatrollerInstallationType.SupportsWheelImaging(), CameraImageProvider.PlateReaderInfos);
            zipFileGenerator.GenerateZipFileCompleted += OnGenerateZipFileCompleted;
            zipFileGenerator.GenerateZipFileAsync();
        }

        /// <summary>
        /// Request data from gateway for the vehicle
        /// </summary>
        /// <param name="vehicle"></param>
        public void GetAttributesAfterEdit(Vehicle vehicle)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        /// <summary>
        /// Gets the auto exposure of the specified camera orientation.
        /// </summary>
        /// <param name="orientation">The orientation of the camera.</param>
        /// <returns>The auto exposure.</returns>
        public bool GetAutoExposure(CameraOrientationType orientation)
        {
            // The first plate reader with the orientation wins; when none matches, the result is
            // false and no reader is asked.
            foreach (var plateReaderInfo in CameraImageProvider.PlateReaderInfos)
            {
                if (plateReaderInfo.CameraOrientations.Contains(orientation))
                {
                    string name = plateReaderInfo.Name;
                    return GetAutoExposure(name);
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the auto exposure of the specified sharp.
        /// </summary>
        /// <param name="plateReader">The SHARP name.</param>
        /// <returns>The auto exposure.</returns>
        public bool GetAutoExposure(string plateReader)
        {
            return CameraImageProvider.GetAutoExposure(plateReader);
        }

        /// <summary>
        /// Gets the flag indicating whether the specified camera is enabled or not.
        /// If a <paramref name="cameraOrientationType"/> is specified rather than an actual camera, then
        /// the method return true if at least one of the camera of the corresponding <paramref name="cameraOrientationType"/> is enabled.
        /// If the camera is available but disconnected, then the method will return true even though reads will be missing.
        /// </summary>
        /// <param name="cameraOrientationType">Type of the camera orientation.</param>
        /// <returns>true if it is enabled; otherwise, false.</returns>
        public bool GetCameraEnabled(CameraOrientationType cameraOrientationType)
        {
            // GetCameraOrientations is called with true, and the result only tells whether the
            // orientation is present in that list.
            var cameraOrientations = this.GetFormManager<LiveReadsFormManager>().SelectCameraPresenter.GetCameraOrientations(true);
            return cameraOrientations.Contains(cameraOrientationType);
        }

        /// <summary>
        /// Gets the flag indicating whether the specified camera is enabled or not.
        /// If a SHARP name is specified rather than an actual camera, then
        /// the method return true if at least one of the cameras of the corresponding SHARP is enabled.
        /// If the camera is available but disconnected, then the method will 
        /// return true even though reads will be missing.
        /// </summary>
        /// <param name="pPlateReaderName"></param>
        /// <returns></returns>
        public bool GetCameraEnabled(string pPlateReaderName)
        {
            if (CameraImageProvider != null)
            {
                foreach (PlateReaderInfo plateReaderInfo in CameraImageProvider.PlateReaderInfos)
                {
                    // Readers that are not connected are skipped, so a disconnected reader reports
                    // false here, unlike the orientation overload.
                    if (plateReaderInfo.IsConnected && plateReaderInfo.Name == pPlateReaderName)
                    {
                        // A connected reader with no camera list counts as disabled.
                        if (plateReaderInfo.CameraNames == null)
                        {
                            return false;
                        }
                        foreach (string cameraName in plateReaderInfo.CameraNames)
                        {
                            bool bEnable = CameraImageProvider.GetCameraEnabled(pPlateReaderName, cameraName);
                            if (bEnable)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the flag indicating whether the specified camera is enabled or not.
        /// </summary>
        /// <param name="pPlateReaderName"></param>
        /// <param name="pCameraName"></param>
        /// <returns></returns>
        public bool GetCameraEnabled(string pPlateReaderName, string pCameraName)
        {
            return CameraImageProvider.GetCameraEnabled(pPlateReaderName, pCameraName);
        }

        /// <summary>
        /// Gets the camera exposure of the specified camera.
        /// </summary>
        /// <param name="orientation">The camera's orientation.</param>
        /// <param name="cameraType">The camera type.</param>
        /// <returns>The exposure.</returns>
        public int GetCameraExposure(CameraOrientationType orientation, PlateReaderCameraType cameraType)
        {
            GetPlateReaderAndCameraFromOrientationAndCameraType(orientation, cameraType, out string name, out string cameraName);
            return GetCameraExposure(name, cameraName);
        }

        /// <summary>
        /// Gets the camera exposure of the specified camera.
        /// </summary>
        /// <param name="plateReader">The SHARP name.</param>
        /// <param name="camera">The camera name.</param>
        /// <returns>The exposure.</returns>
        public int GetCameraExposure(string plateReader, string camera)
        {
            return CameraImageProvider.GetCameraExposure(plateReader, camera);
        }

        /// <summary>
        /// Gets the camera exposure of the specified camera.
        /// </summary>
        /// <param name="orientation">The camera's orientation.</param>
        /// <returns>The exposure. Null if error.</returns>
        public double[] GetCameraExposures(CameraOrientationType orientation)
        {
            // The first camera associated with the orientation is used; when none matches, null is
            // returned.
            foreach (PlateReaderInfo plateReaderInfo in CameraImageProvider.PlateReaderInfos)
            {
                foreach (var kvp in plateReaderInfo.CameraOrientationAssociations)
                {
                    var cameraName = kvp.Key;
                    var cameraOrientation = kvp.Value;
                    if (cameraOrientation == orientation)
                    {
                        string sharpName = plateReaderInfo.Name;
                        return GetCameraExposures(sharpName, cameraName);
                    }
                }
            }

            return default;
        }

        /// <summary>
        /// Returns the number of reads spotted in the current MLPI zone. 0 if not applicable.
        /// </summary>
        public int GetCurrentMlpiZoneReadCount()
        {
            Common.Facades.MlpiLocation loc = CurrentMLPILocation;
            // Outside an MLPI zone, or when the location has no parent zone, the count is zero
            // instead of a lookup with null ids.
            if (loc?.MlpiParent == null)
            {
                return 0;
            }
            return m_readCounter.GetCount(loc.MlpiParent.Id, loc.UniqueId);
        }

        /// <summary>
        /// Returns the default plate state identifier.
        /// </summary>
        public string GetDefaultPlateState()
        {
            return SettingsManager.SettingDefaultPlateState;
        }

        /// <summary>
        /// Gets all the read Ids that can be deleted. A deletable read does not break any business rule.
        /// This includes:
        ///     1 - Is not assessed.
        ///     2 - Is not the last seen/first seen event of a hit.
        ///     Vehicles that have no reads will not be representd in the list (i.e. Manual Hotlist Pseudo Read).
        /// </summary>
        public List<Guid> GetDeletableMlpiReads()
        {
            // Empty zone and row ids are passed to the database layer here; the single-zone
            // overload returns an empty list for an empty zone id instead of passing it on.
            return DatabaseInterop.GetDeletableMlpiReads(Guid.Empty, Guid.Empty);
        }

        /// <summary>
        /// Gets all the read Ids that can be deleted in the specified zone. A deletable read does not break any business rule.
        /// This includes:
        ///     1 - Is not assessed.
        ///     2 - Is not the last seen/first seen event of a hit.
        ///     Vehicles that have no reads will not be representd in the list (i.e. Manual Hotlist Pseudo Read).
        /// </summary>
        /// <param name="zoneId">The zone Id in which reads should be filtered.</param>
        public List<Guid> GetDeletableMlpiReads(Guid zoneId)
        {
            // The row id stays empty so the query covers every row in the zone.
            Guid rowId = Guid.Empty;

            // An empty zone id returns an empty list instead of querying, so this overload cannot
            // be used to get every zone.
            if (Guid.Empty.Equals(zoneId))
            {
                return new List<Guid>();
            }

            return DatabaseInterop.GetDeletableMlpiReads(zoneId, rowId);
        }

        /// <summary>
        /// Gets all the read Ids that can be deleted in the specified row of the specified zone. A deletable read does not break any business rule.
        /// This includes:
        ///     1 - Is not assessed.
        ///     2 - Is not the last seen/first seen event of a hit.
        ///     Vehicles that have no reads will not be representd in the list (i.e. Manual Hotlist Pseudo Read).
        /// </summary>
        /// <param name="zoneId">The zone Id in which reads should be filtered.</param>
        /// <param name="rowId">The row Id in which reads should be filtered.</param>
        public List<Guid> GetDeletableMlpiReads(Guid zoneId, Guid rowId)
        {
            // Both ids must be set; if either is empty the result is empty.
            if (Guid.Empty.Equals(zoneId) || Guid.Empty.Equals(rowId))
            {
                return new List<Guid>();
            }

            return DatabaseInterop.GetDeletableMlpiReads(zoneId, rowId);
        }

        /// <summary>
        /// Returns all diagnostics managed.
        /// </summary>
        /// <returns></returns>
        public List<Diagnostic> GetDiagnostics()
        {
            DiagnosticManager diagnosticManager = DiagnosticManager.This;
            List<Diagnostic> diagnostics = new List<Diagnostic>();

            // Returns an empty list, not null, when the diagnostic manager does not exist.
            if (diagnosticManager != null)
            {
                foreach (var message in diagnosticManager.Diagnostics)
                {
                    diagnostics.Add(message.ToExternal());
                }
            }

            return diagnostics;
        }

        /// <summary>
        /// Returns the number of cameras that are not working.
        /// </summary>
        public int GetDisconnectedCamerasCount()
        {
            // Zero is returned when there is no camera provider.
            return CameraImageProvider?.GetDisconnectedCamerasCount() ?? 0;
        }

        /// <summary>
        /// Returns the list of Due reads, based on <paramref name="timestamp"/>.
        /// </summary>
        /// <param name="timestamp">The simulation time used to evaluate due reads.</param>
        /// <param name="ct">The task cancellation source.</param>
        public IList<Guid> GetDueReads(DateTime timestamp, CancellationToken ct)
        {
            // When there is no hit provider the result is an empty list, so callers never receive
            // null.
            return HitProvider?.GetDueVehicles(timestamp, ct) ?? new List<Guid>();
        }

        /// <summary>
        /// Request for the list of vehicles that have become due so that we can emit the reminder notification messages
        /// for that vehicle.
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public List<Guid> GetDueVehicles(DateTime timestamp, CancellationToken ct)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        /// <summary>
        /// Gets the enforced hit attributes.
        /// </summary>
        /// <returns>The automatics hits attributes.</returns>
        public string[] GetEnforcedHitAttributes()
        {
            var configService = Lantedor.QualaZo.Common.ServiceProvider.QualazoServices.Get<IConfigurationService>();
            return configService.ServerSideSettings.EnforcedHitAttributes.ToArray();
        }

        /// <summary>
        /// The first matching read for a specific read.
        /// </summary>
        /// <param name="read">The read to search for.</param>
        /// <returns>The first matching read.</returns>
        public Read GetFirstMatchingRead(Read read)
        {
            // Without a hit provider there is nothing to match against, so the result is null.
            if (HitProvider == null)
            {
                return null;
            }

            Vehicle vehicle = read.ToInternal(DatabaseProvider, UnitProvider);
            Vehicle firstMatchingVehicle = HitProvider.GetFirstMatchingVehicle(vehicle);

            if (firstMatchingVehicle != null)
            {
                return new PatrollerBusinessLogicRead(firstMatchingVehicle, m_messageManager);
            }

            return null;
        }

        /// <summary>
        /// Loads the first matching vehicle for a specific vehicle, i.e. the very first time that a vehicle hit.
        /// </summary>
        /// <param name="read">The read to search for its first matching vehicle.</param>
        /// <returns>The first matching vehicle.</returns>
        public Vehicle GetFirstMatchingVehicle(Vehicle read)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        /// <summary>
        /// Gets if it uses tire camera.
        /// </summary>
        /// <param name="orientation">Specifies the orientation of the SHARP cameras.</param>
        /// <returns></returns>
        public bool GetHasAuxilliaryCamera(CameraOrientationType orientation)
        {
            if (CameraImageProvider == null)
            {
                return false;
            }

            foreach (PlateReaderInfo plateReaderInfo in CameraImageProvider.PlateReaderInfos)
            {
                // no break is need since we are returning anyway.
                if (plateReaderInfo.CameraOrientations.Contains(orientation))
                {
                    // The first reader with this orientation decides; a tire camera on another
                    // reader with the same orientation is not considered.
                    return plateReaderInfo.TireCameraNames.Count > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the hit for a specified id.
        /// </summary>
        /// <param name="id">Specified id.</param>
        /// <returns>The hit. Null if no hit exist with specified id.</returns>
        public Hit GetHit(Guid id)
        {
            return GetHit(id, true, null);
        }

        /// <summary>
        /// Gets a hit.
        /// </summary>
        /// <param name="id">The specified id.</param>
        /// <param name="getImages">Flag indicating whether to get image or not.</param>
        /// <param name="maxImageSize">Optional. The maximum size an image can have.</param>
        /// <returns></returns>
        public Hit GetHit(Guid id, bool getImages, Size? maxImageSize)
        {
            // Hits are read through DatabaseProvider, not DatabaseInterop, so they remain
            // available after ScheduleDatabaseDrop.
            var internalHit = DatabaseProvider.ReadHit(id);

            if (internalHit != null)
            {
                return new PatrollerBusinessLogicHit(internalHit, null, getImages, maxImageSize, m_messageManager);
            }

            return null;
        }

        /// <summary>
        /// Gets the hit for a specified id.
        /// </summary>
        /// <param name="id">Specified id.</param>
        /// <param name="maxImageSize">Maximum size in pixels for images.</param>
        /// <returns>The hit. Null if no hit exist with specified id.</returns>
        public Hit GetHit(Guid id, Size? maxImageSize)
        {
            return GetHit(id, true, maxImageSize);
        }

        /// <summary>
        /// Returns the IO Services Form from the Device Controller.
        /// </summary>
        public Form GetIOServicesForm()
        {
            return DevicesAdapter.GetIOServicesForm();
        }

        /// <summary>
        /// Gets a flag specifying if the SHARP used for the specified camera type is connected or not.
        /// </summary>
        /// <param name="cameraOrientationType">Specifies the camera orientation.</param>
        /// <returns>The connection state.</returns>
        public bool GetIsSharpConnected(CameraOrientationType cameraOrientationType)
        {
            IEnumerable<PlateReaderInfo> plateReaderInfos = CameraImageProvider?.PlateReaderInfos;
            if (plateReaderInfos == null)
            {
                return false;
            }

            foreach (PlateReaderInfo reader in plateReaderInfos)
            {
                // Null entries are skipped; the first reader covering the orientation decides the
                // connection state.
                if (reader != null && reader.CameraOrientations.Contains(cameraOrientationType))
                {
                    return reader.IsConnected;
                }
            }

            return false;
        }

        /// <summary>
        /// Load the last seen vehicle for a specific vehicle, i.e. the very last time that a vehicle hit.
        /// </summary>
        /// <param name="read">The read to search for its last seen vehicle.</param>
        /// <returns>The last matching read.</returns>
        public Read GetLastSeenRead(Read read)
        {
            if (HitProvider == null)
            {
                return null;
            }

            Vehicle vehicle = read.ToInternal(DatabaseProvider, UnitProvider);

            Vehicle lastMatchingVehicle = HitProvider.GetLastSeenVehicle(vehicle);

            if (lastMatchingVehicle == null)
            {
                return null;
            }

            return new PatrollerBusinessLogicRead(lastMatchingVehicle, m_messageManager);
        }

        /// <summary>
        /// Loads the last seen vehicle for a specific vehicle, i.e. the very last time that a vehicle hit.
        /// </summary>
        /// <param name="read">The read to search for its last seen vehicle.</param>
        /// <returns>The last matching vehicle.</returns>
        public Vehicle GetLastSeenVehicle(Vehicle read)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        /// <summary>
        /// Gets the number of LPR cameras with errors.
        /// </summary>
        /// <param name="connectedOnly">
        /// True to only consider LPR cameras that are connected; False if both connected and disconnected LPR cameras are to be returned.
        /// </param>
        /// <returns>The number of LPR cameras in error.</returns>
        public int GetLprCamerasCount(bool connectedOnly)
        {
            IEnumerable<PlateReaderInfo> plateReaderInfos = CameraImageProvider?.PlateReaderInfos;
            if (plateReaderInfos == null)
            {
                return 0;
            }

            int camerasCount = 0;
            foreach (PlateReaderInfo reader in plateReaderInfos)
            {
                // Only LPR-sourced readers count, and a camera whose orientation maps to Unknown
                // is not counted.
                if (reader != null && reader.Source == SourceType.LPR)
                {
                    // With connectedOnly false, disconnected readers are counted as well.
                    if (!connectedOnly || reader.IsConnected)
                    {
                        var cameraCountForReader = 0;

                        if (reader.LprCameraNames != null)
                        {
                            foreach (var cameraName in reader.LprCameraNames)
                            {
                                var orientation = reader.GetOrientationByCameraName(cameraName);

                                if (orientation != CameraOrientationType.Unknown)
                                {
                                    cameraCountForReader++;
                                }
                            }
                        }

                        camerasCount += cameraCountForReader;
                    }
                }
            }
            return camerasCount;
        }

        /// <summary>
        /// Gets the attributes that user is allowed to manually input.
        /// </summary>
        /// <returns>The attributes that user is able to input.</returns>
        public string[] GetManualEntryAttributes()
        {
            var configService = Lantedor.QualaZo.Common.ServiceProvider.QualazoServices.Get<IConfigurationService>();
            return configService.ServerSideSettings.HotlistSettings.HotlistManualEntryAttributes.ToArray();
        }

        /// <summary>
        /// Returns all manual wanted list entries
        /// </summary>
        /// <returns>List of NewWanted from the database</returns>
        public List<NewWanted> GetManualHotlistEntries()
        {
            var wanteds = new List<NewWanted>();
            // Each key triggers a separate read, so the cost grows with the number of manual
            // entries.
            var manualHotlistEntryKeys = DatabaseInterop.SearchAllManualHotlistEntries();

            foreach (var key in manualHotlistEntryKeys)
            {
                var entry = DatabaseInterop.ReadManualHotlistEntry(key);

                // The stored entry id is kept, so edits and deletes can later find the same row.
                var wanted = new NewWanted(Guids.LprNewWantedRule, entry.ManualHotlistEntryId, entry.TimeStamp, entry.User.UserId)
                {
                    ExpirationDuration = entry.ExpirationInDays,
                    HotlistRecord = entry.HotlistRecord
                };

                wanteds.Add(wanted);
            }

            return wanteds;
        }

        /// <summary>
        /// Gets messages from latest session.
        /// </summary>
        /// <returns>Messages.</returns>
        public List<Message> GetMessages()
        {
            IMessageProvider messageProvider = MessageManager.Provider;

            // The method returns null, not an empty list, when no message provider is set, so
            // callers must check for null.
            if (messageProvider != null)
            {
                List<Message> messages = new List<Message>();
                foreach (var message in messageProvider.GetMessagesFromHistory(null))
                {
                    messages.Add(message.ToExternal());
                }

                return messages;
            }

            return null;
        }

        /// <summary>
        /// Gets the PlateList properties. Includes fileHashMd5.
        /// </summary>
        /// <param name="plateListId">PlateList id.</param>
        /// <returns>PlateList properties.</returns>
        public PlateListSchema GetPlateListProperties(Guid plateListId)
        {
            return m_hitManager.GetPlateListProperties(plateListId);
        }

        /// <summary>
        /// Gets the read for a specify id.
        /// </summary>
        /// <param name="id">Specify id.</param>
        /// <returns>The read. Null if no read exist with specified id.</returns>
        public Read GetRead(Guid id)
        {
            return GetRead(id, true);
        }

        /// <summary>
        /// Gets the read for a specify id with or without image information.
        ///
        /// This is a blocking call. If images are included, you may use the BeginGetSnapshot and EndGetSnapshot methods
        /// to get this information.
        /// </summary>
        /// <param name="id">Specify id.</param>
        /// <param name="getImages">Flag indicating whether to retrieve image or not.</param>
        /// <returns>The read. Null if no read exist with specified id.</returns>
        public Read GetRead(Guid id, bool getImages)
        {
            return GetRead(id, getImages, true, false);
        }

        /// <summary>
        /// Gets the read for a specify id with or without image information.
        ///
        /// This is a blocking call. If images are included, you may use the BeginGetSnapshot and EndGetSnapshot methods
        /// to get this information.
        /// </summary>
        /// <param name="id">Specify id.</param>
        /// <param name="getImages">Flag indicating whether to retrieve image or not.</param>
        /// <param name="loadHits">Flag indicating whether to retrieve hits or not.</param>
        /// <param name="filterOutCovertHits">Flag indicating whether to retrieve covert hits or not.</param>
        /// <returns>The read.</returns>
        public Read GetRead(Guid id, bool getImages, bool loadHits, bool filterOutCovertHits)
        {
            return GetRead(id, getImages, loadHits, filterOutCovertHits, false, null);
        }

        /// <summary>
        /// Gets the read for a specify id with or without image information.
        /// This is a blocking call. If images are included, you may use the BeginGetSnapshot and EndGetSnapshot methods
        /// to get this information.
        /// </summary>
        /// <param name="id">Specify id.</param>
        /// <param name="getImages">Flag indicating whether to retrieve image or not.</param>
        /// <param name="loadHits">Flag indicating whether to retrieve hits or not.</param>
        /// <param name="filterOutCovertHits">Flag indicating whether to retrieve covert hits or not.</param>
        /// <param name="loadFirstAndLastSeend">Flag indicating whether to load the first and last seend info of the read.</param>
        /// <param name="maxImageSize">Optional. Maximum size for the vehicle images.</param>
        /// <returns>The read.</returns>
        public Read GetRead(Guid id, bool getImages, bool loadHits, bool filterOutCovertHits, bool loadFirstAndLastSeend, Size? maxImageSize)
        {
            PatrollerBusinessLogicRead read = null;
            Vehicle vehicle = DatabaseProvider.ReadVehicleWithImagesAndHits(id, getImages, loadHits, filterOutCovertHits);
            if (vehicle != null)
            {
                // The stored timestamp is marked as local time without being converted.
                vehicle.TimeStamp = DateTime.SpecifyKind(vehicle.TimeStamp, DateTimeKind.Local);

                // The first-seen vehicle is loaded only for hits and only when requested; this
                // calls HitProvider without a null check.
                if (vehicle.ReadType.HasFlag(ReadType.Hit) && loadFirstAndLastSeend)
                {
                    vehicle.FirstSeen = HitProvider.GetFirstMatchingVehicle(vehicle);
                }

                read = new PatrollerBusinessLogicRead(vehicle, null, maxImageSize, m_messageManager);
            }

            return read;
        }

        /// <summary>
        /// Gets a flag specifying if the specified SHARP is enabled or not.
        /// </summary>
        /// <param name="sharpName"></param>
        /// <returns></returns>
        public bool GetSharpEnabled(string sharpName)
        {
            if (CameraImageProvider != null)
            {
                foreach (PlateReaderInfo reader in CameraImageProvider.PlateReaderInfos)
                {
                    // A name match returns the connection state and stops the search, so the first
                    // reader with that name decides.
                    if (reader.Name == sharpName)
                    {
                        return reader.IsConnected;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the type of simulator currently in use.
        /// </summary>
        /// <returns>The <see cref="Configuration.SimulatorType"/>.</returns>
        public SimulatorType GetSimulatorType()
        {
            return SettingsManager.SettingUseSimulatorType;
        }

        /// <summary>
        /// Gets a snapshot with the given size of the current vehicle image with the specified orientation and camera.
        /// This operation is blocking.
        /// </summary>
        /// <param name="orientation">The vehicle orientation.</param>
        /// <param name="camera">The camera.</param>
        /// <param name="size">The final image size.</param>
        /// <returns>The camera image.</returns>
        public CameraImage GetSnapshot(CameraOrientationType orientation, PlateReaderCameraType camera, Size size)
        {
            GetPlateReaderAndCameraFromOrientationAndCameraType(orientation, camera, out string name, out string cameraName);
            return GetSnapshot(name, cameraName, size);
        }

        /// <summary>
        /// Gets a snapshot of the current vehicle image with the specified orientation and camera.
        /// This operation is blocking.
        /// </summary>
        /// <param name="plateReader">The plate reader identifier.</param>
        /// <param name="camera">The camera.</param>
        /// <returns>The camera image.</returns>
        public CameraImage GetSnapshot(string plateReader, string camera)
        {
            return GetSnapshot(plateReader, camera, Size.Empty);
        }

        /// <summary>
        /// Gets a snapshot with the given size of the current vehicle image with the specified orientation and camera.
        /// This operation is blocking.
        /// </summary>
        /// <param name="plateReader">The plate reader identifier.</param>
        /// <param name="camera">The camera.</param>
        /// <param name="size">The image desired size.</param>
        /// <returns>The camera image.</returns>
        public CameraImage GetSnapshot(string plateReader, string camera, Size size)
        {
            if (CameraImageProvider != null)
            {
                try
                {
                    CameraImage image;
                    // Size.Empty requests the full image; any other size is truncated to whole
                    // pixels, so for example 320.7 by 240.2 becomes 320 by 240.
                    if (size == Size.Empty)
                    {
                        image = CameraImageProvider.GetCameraImage(plateReader, camera);
                    }
                    else
                    {
                        System.Drawing.Size resizedSize = new System.Drawing.Size((int)size.Width, (int)size.Height);
                        image = CameraImageProvider.GetCameraImage(plateReader, camera, resizedSize);
                    }

                    return image;
                }
                catch (Exception ex)
                {
                    // We decided not to throw exceptions here anymore for now
                    m_messageManager.PostWarning("PatrollerBusinessLogic:GetSnapshot", ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the tire image for the specified id.
        /// </summary>
        public ImageWithId GetTireImage(Guid id)
        {
            CameraImage image = DatabaseInterop.ReadTireImage(id);
            ImageSource converted = ConvertImage(image, null, m_messageManager);

            // A null conversion result gives null.
            if (converted != null)
            {
                return new PatrollerBusinessLogicImage(id, converted, image.TimeStamp);
            }

            return null;
        }

        /// <summary>
        /// Called when a hit has changed in the HitEngineProvider.
        /// </summary>
        /// <param name="source">Source of the change.</param>
        /// <param name="e">Parameters describing the change.</param>
        public void HandleHitChanged(IHitProvider source, HitChangedEventArgs e)
        {
            var hit = new PatrollerBusinessLogicHit(e.Hit, m_messageManager);
            var args = new HitEventArgs(hit, e.UserTriggered);

            // Only covert hits can trigger I/O, and only covert hits that already have a user
            // action are raised as HitModified; all other hits are raised as HitMatched.
            if (hit.CovertType == Lantedor.Matcher.CovertType.Covert)
            {
                TriggerIoIfNecessaryAsync(hit);

                if (hit.UserAction == HitUserAction.None)
                    EventLauncher.Fire(HitMatched, this, args);
                else
                    EventLauncher.Fire(HitModified, this, args);
            }
            else
            {
                EventLauncher.Fire(HitMatched, this, args);
            }
        }

        /// <summary>
        /// Delegates the event to the Context Manager.
        /// </summary>
        public void HandleLprImageClicked(LprImageClickedEventArgs args)
        {
            m_contextManager?.HandleLprImageClicked(args);
        }

        #endregion
    }
}

/*
 * Private helpers of the Patroller controller. They run report queries on the thread pool, check
 * and synchronize the Windows clock against Security Center, and synchronize users from Security
 * Center or from a local users file. They also map a camera orientation to a plate reader and
 * camera, remove listeners and providers from the event hubs, validate hotlist hit attributes and
 * send an HTTP I/O trigger for accepted hits. Most helpers read shared settings from
 * SettingsManager and PatrollerSettings and report problems through m_messageManager rather than
 * throwing. Readiness flags call AdviseApplicationReady only when their value changes, and upload
 * progress and its event are forwarded to m_curbSense when it exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using QualaZo.Common.Settings;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using Lantedor.QualaZo.Common.Xml;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.CurbSense;
using Lantedor.QualaZo.CurbSense.Events;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.CurbSense.ValueObjects;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Patroller.Core.Properties;
using Lantedor.QualaZo.Patroller.Core.UI;
using Lantedor.LicensePlateManagement.Common.Xml;
using Lantedor.LicensePlateManagement.Sharp.ApplicationState;
using CameraOrientationType = Lantedor.QualaZo.Common.Enumerations.CameraOrientationType;
using Math = System.Math;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    /// The PatrollerBusinessLogic class is the main controller of the Patroller.
    /// </summary>
    public partial class PatrollerBusinessLogic : IPatroller
    {
        /// <summary>
        /// Runs a report query on the thread pool; EndHitQuery, EndReadQuery and EndTireImageQuery
        /// return its results.
        /// </summary>
        private IAsyncResult BeginReportQuery(IQuery query, AsyncCallback callback, object asyncState, Func<IList<Guid>> execute)
        {
            // The async result carries the caller's state and callback and is returned before the
            // work starts; the worker thread fills in Results later, and the End query methods
            // read them from this object.
            var asyncResult = new ReportQueryAsyncResult(query) { AsyncState = asyncState, Callback = callback };
            // The work runs on a thread pool thread, so BeginReportQuery returns at once and the
            // callback also runs on that pool thread.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    asyncResult.Results = execute();
                }
                catch (Exception ex)
                {
                    // A failing query is logged and turned into an empty result list, so callers
                    // always get a list instead of an exception.
                    m_messageManager.PostError(LogSource, "The query failed.", ex);
                    asyncResult.Results = new List<Guid>();
                }

                // IsCompleted is set only after Results has been assigned, so a caller that sees
                // completion also sees the results; the callback is invoked last.
                asyncResult.IsCompleted = true;
                asyncResult.InvokeCallback();
            });
            return asyncResult;
        }

        private bool CheckSystemPrerequisites()
        {
            if (SettingsManager.SettingDisableSCTimeSynchronization == false)
            {
                // The clock is set to its own current value, so the time barely moves and only the
                // returned code matters; any non-zero code is treated as a failure.
                int result = Time.SetWindowsDateTime(DateTime.Now);

                if (result != 0)
                {
                    string message = "The Patroller is unable to change Windows time. Code: " + result;
                    SystemPrerequisitesError error = SystemPrerequisitesError.SetTimeFailed;
                    if (result == 1314) // error code 1314 = Not the right privileges
                    {
                        message = "Current user doesn't have the rights to change windows time.";
                        error = SystemPrerequisitesError.InsufficientPrivileges;
                    }

                    m_messageManager.PostError(LogSource, message);

                    // The failure is raised through ErrorOnInitialization with CloseApplication
                    // set to false, so listeners are told about it without the application being
                    // asked to close.
                    var args = new PatrollerInitializationErrorEventArgs(new SystemPrerequisitesException(message, error) { CloseApplication = false });
                    EventLauncher.Fire(ErrorOnInitialization, this, args);
                }
            }

            // Returns true on every path, including a failed time change; the failure reaches
            // listeners only through the event above.
            return true;
        }

        /// <summary>
        /// Download database tire image query. The query is processed in a background task.
        /// </summary>
        /// <returns>List of GUIDs for each available tire image.</returns>
        private async Task<IList<Guid>> ExecuteTireImageQueryAsync(ITireImagesQuery query)
        {
            // A shared-read vehicle has its tire images downloaded instead of queried locally from
            // odometry.
            var vehicle = DatabaseInterop.ReadVehicle(query.VehicleId);
            if (vehicle.IsSharedRead)
            {
                return await DownloadTireImagesAsync(query.VehicleId);
            }
            // Without a zone name or a unit state there is no arc length to look up, so the result
            // is an empty list.
            if (query.ZoneName == null || vehicle.UnitState == null)
            {
                return new List<Guid>();
            }
            var arcLength = vehicle.UnitState.ArcLengthDistance;
            // ComputeOdometry turns the zone name and the vehicle's arc length into a geo zone id
            // and a vertices arc length, and the database query uses these to select tire images.
            var (geoZoneId, verticesArcLength) = ImmAdapter.TireImagingWorkflow.ComputeOdometry(query.ZoneName, arcLength);

            return DatabaseProvider.QueryTireImages(query, geoZoneId, verticesArcLength);
        }

        /// <summary>
        /// Returns the exposures of a given camera.
        /// </summary>
        /// <param name="plateReaderName">PR from which to get the camera.</param>
        /// <param name="cameraName">The camera of a PR.</param>
        /// <returns></returns>
        private double[] GetCameraExposures(string plateReaderName, string cameraName)
        {
            return CameraImageProvider.GetCameraExposures(plateReaderName, cameraName);
        }

        /// <summary>
        /// Get the Hit form manager based on the hit type
        /// </summary>
        private HitFormManager GetFormManager(HitType hitType)
        {
            // Only Overtime hits get the overtime manager; every other hit type falls back to the
            // hotlist manager.
            if (hitType == HitType.Overtime)
            {
                return GetFormManager<OvertimeHitFormManager>();
            }

            return GetFormManager<HotlistHitFormManager>();
        }

        /// <summary>
        /// Returns the specific form manager.
        /// </summary>
        private T GetFormManager<T>()
        {
            // Returns the first registered manager of type T, or null when none of that type is in
            // m_formManagers.
            return m_formManagers.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Returns the first plate reader whose orientations include the requested one, together
        /// with a camera name that depends on cameraType. For Lpr it is the reader's LPR camera for
        /// that orientation. For Context or TireOrOverview that LPR camera is used as a key into
        /// ImmAdapter.CameraNameInfos[reader], and the entry's context or tire camera name is
        /// returned. For example, with type Context, reader "A" with LPR camera "X" and
        /// CameraNameInfos["A"]["X"].ContextCameraName "Y", the method returns ("A", "Y").
        /// </summary>
        private void GetPlateReaderAndCameraFromOrientationAndCameraType(CameraOrientationType cameraOrientationType ,PlateReaderCameraType cameraType, out string plateReader, out string cameraName)
        {
            // Both out parameters must be assigned before returning, so they are set to empty
            // strings when either adapter is missing.
            if(ImmAdapter == null || CameraImageProvider == null)
            {
                plateReader = string.Empty;
                cameraName = string.Empty;
                return;
            }

            foreach (var plateReaderInfo in CameraImageProvider.PlateReaderInfos)
            {
                var cameraOrientation = cameraOrientationType;
                if (plateReaderInfo.CameraOrientations.Contains(cameraOrientation))
                {
                    plateReader = plateReaderInfo.Name;
                    cameraName = plateReaderInfo.GetLprCameraNameFromOrientation(cameraOrientation);
                    
                    // For Lpr the first matching reader is returned even when its LPR camera name
                    // is empty.
                    if(cameraType == PlateReaderCameraType.Lpr)
                    {
                        return;
                    }

                    // A reader without an LPR camera name for this orientation cannot be looked up
                    // in CameraNameInfos, so the next reader is tried.
                    if (string.IsNullOrEmpty(cameraName) || string.IsNullOrEmpty(plateReader))
                    {
                        continue;
                    }

                    // The key checks and the read of both dictionary levels happen under a single
                    // lock on CameraNameInfos.
                    lock (ImmAdapter.CameraNameInfos)
                    {
                        // If either key is missing, the loop moves on to the next reader that has
                        // the orientation.
                        if (ImmAdapter.CameraNameInfos.ContainsKey(plateReader) && ImmAdapter.CameraNameInfos[plateReader].ContainsKey(cameraName))
                        {
                            PlateReaderServiceCameraInfo camera = ImmAdapter.CameraNameInfos[plateReader][cameraName];
                            // Camera types other than Context and TireOrOverview fall through to the
                            // next plate reader.
                            switch (cameraType)
                            {
                                case PlateReaderCameraType.Context:
                                    cameraName = camera.ContextCameraName;
                                    return;
                                case PlateReaderCameraType.TireOrOverview:
                                    cameraName = camera.TireCameraName;
                                    return;
                            }
                        }
                    }
                }
            }

            // Reached when no reader produced a result; any partial values assigned inside the
            // loop are replaced by empty strings.
            plateReader = string.Empty;
            cameraName = string.Empty;
        }

        private void HandleDownloadInfoStatusChanged(object sender, DownloadInfoStatusChangedEventArgs args)
        {
            // The status change is dropped when there is no context manager.
            m_contextManager?.HandleDownloadInfoStatusChanged(args);
        }

        private void HandleGatewayProxyError(object sender, EventArgs e)
        {
            try
            {
                // Nothing is done while disposing or once the wait handle has been closed.
                if (!IsDisposing && !m_reconnectionWaitEvent.SafeWaitHandle.IsClosed)
                {
                    // Resetting before the wait stops an earlier Set from ending the wait at once;
                    // a Set during the wait cuts it short.
                    m_reconnectionWaitEvent.Reset();
                    // Wait to reconnect until the connection have been re-established.
                    m_reconnectionWaitEvent.WaitOne(LiveAdapter?.SecurityCenterClient.GetSleepTime() ?? 0);
                    if (!IsDisposing)
                    {
                        ConnectUnitToGateway();
                    }
                    else if (!m_reconnectionWaitEvent.SafeWaitHandle.IsClosed)
                    {
                        // If disposal started during the wait, the event is signalled instead of
                        // reconnecting.
                        m_reconnectionWaitEvent.Set();
                    }
                }
            }
            catch (AbandonedMutexException)
            {
                // We are closing, there is nothing more to do here.
            }
            catch (ObjectDisposedException)
            {
                // We are closing, there is nothing more to do here.
            }
        }

        private void HandlePermitFileParsed(IZoneProvider source, bool parsed)
        {
            // Both the source and the parsed flag are ignored, so PermitParsed is raised whether
            // or not the permit file parsed.
            PermitParsed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Callback raised automatically at a constant frequency between 2 fps and 5 fps to provide live video feed.
        /// Request an image from the camera image provider and notifies its observers if need be.
        /// </summary>
        /// <param name="state"></param>
        private void LiveFeedCallback(object state)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot make the call fail.
            var handler = LiveImageChanged;
            if (CameraImageProvider != null && handler != null)
            {
                // The image comes from the currently selected plate reader and camera at
                // m_sizeLive, and it is converted with ConvertImage before being passed to the
                // handler.
                var image = CameraImageProvider.GetCameraImage(LivePlateReaderSelected, LiveCameraSelected, m_sizeLive);

                handler(ConvertImage(image, null, m_messageManager));
            }
        }

        private void LogHitGeneration(Lantedor.QualaZo.Common.Facades.Hit hit, UserActionType actionType)
        {
        }

        /// <summary>
        /// Notifies the hit manager of a connectivity status change.
        /// </summary>
        /// <param name="isConnected">Indicator of the connectivity status, can be true if the unit is connected to the
        /// security center server, false otherwise.</param>
        private void NotifyHitManagerOfConnectivityChange(bool isConnected)
        {
            // Only the first entry of PatrollerSpecificSettings is used, and a null entry gives a
            // null delay; DuplicateHotlistDelay is in minutes, so 5 becomes a TimeSpan of 5
            // minutes.
            var patrollerSettings = PatrollerSettings.PatrollerSpecificSettings[0];
            var deferredHotlistDelay = patrollerSettings == null
                ? (TimeSpan?)null
                : TimeSpan.FromMinutes(patrollerSettings.DuplicateHotlistDelay);

            // Settings are pushed on every call, before the initialization check, so both the
            // first call and later connectivity changes use the current settings.
            m_hitManager.UpdatePatrollerSettings(PatrollerSettings.HotlistSettings,
                PatrollerSettings.PermitSettings,
                deferredHotlistDelay);

            // The lock ensures that only one caller runs Initialize and InitializeReadsManager.
            // For example, a first call with false initializes the hit manager, and a later call
            // with true only forwards HandleProviderConnectivityChange(true).
            lock (m_hitManagerInitializationSyncRoot)
            {
                if (!m_hitManager.IsInitialized)
                {
                    m_hitManager.Initialize(isConnected, ZoneProvider, m_zoneEventHub);

                    // The reads manager is initialized once, right after the hit manager and under
                    // the same lock.
                    InitializeReadsManager();
                }
                else
                {
                    m_hitManager.HandleProviderConnectivityChange(isConnected);
                }
            }
        }

        /// <summary>
        /// Removes the specified instance of an object implementing IListener from the appropriate event hub.
        /// </summary>
        /// <param name="listener">The IListener to remove from its associated event hub.</param>
        private void RemoveListener(IListener listener)
        {
            // The checks are independent ifs rather than else-ifs, so a listener that implements
            // several listener interfaces is removed from every matching hub.
            if (listener is IGpsListener listenerAsIGpsListener)
            {
                m_gpsEventHub.Remove(listenerAsIGpsListener);
            }

            if (listener is IHitListener listenerAsIHitListener)
            {
                m_hitEventHub.Remove(listenerAsIHitListener);
            }

            if (listener is ILicensePlateListener listenerAsILicensePlateListener)
            {
                m_licensePlateEventHub.Remove(listenerAsILicensePlateListener);
            }

            if (listener is IManualHotlistEntryListener listenerAsIManualHotlistEntryListener)
            {
                m_manualHotlistEntryEventHub.Remove(listenerAsIManualHotlistEntryListener);
            }

            if (listener is IMessageListener listenerAsIMessageListener)
            {
                m_messageEventHub.Remove(listenerAsIMessageListener);
            }

            if (listener is IOdometryListener listenerAsIOdometryListener)
            {
                m_odometryEventHub.Remove(listenerAsIOdometryListener);
            }

            if (listener is IOffloadListener listenerAsIOffloadListener)
            {
                m_offloadEventHub.Remove(listenerAsIOffloadListener);
            }

            if (listener is IUnitStateListener listenerAsIUnitStateListener)
            {
                m_unitStateEventHub.Remove(listenerAsIUnitStateListener);
            }

            if (listener is IUserListener listenerAsIUserListener)
            {
                m_userEventHub.Remove(listenerAsIUserListener);
            }

            if (listener is IVehicleListener listenerAsIVehicleListener)
            {
                m_vehicleEventHub.Remove(listenerAsIVehicleListener);
            }

            if (listener is IZoneListener listenerAsIZoneListener)
            {
                m_zoneEventHub.Remove(listenerAsIZoneListener);
            }

            if (listener is IPatrollerSettingsListener listenerAsIPatrollerSpecificSettingsListener)
            {
                m_patrollerSettingsEventHub.Remove(listenerAsIPatrollerSpecificSettingsListener);
            }
        }

        /// <summary>
        /// Removes the specified instance of an object from the appropriate event hub if it is an provider of events.
        /// </summary>
        /// <param name="provider">The Object to remove from its associated event hub.</param>
        private void RemoveProvider(object provider)
        {
            // As with RemoveListener, every matching provider interface is handled, so one object
            // can be removed from several hubs; an object that is both a provider and a listener
            // needs both calls.
            if (provider is IGpsProvider providerAsIGpsProvider)
            {
                m_gpsEventHub.Remove(providerAsIGpsProvider);
            }

            if (provider is IHitProvider providerAsIHitProvider)
            {
                m_hitEventHub.Remove(providerAsIHitProvider);
            }

            if (provider is ILicensePlateProvider providerAsILicensePlateProvider)
            {
                m_licensePlateEventHub.Remove(providerAsILicensePlateProvider);
            }

            if (provider is IManualHotlistEntryProvider providerAsIManualHotlistEntryProvider)
            {
                m_manualHotlistEntryEventHub.Remove(providerAsIManualHotlistEntryProvider);
            }

            if (provider is IMessageProvider providerAsIMessageProvider)
            {
                m_messageEventHub.Remove(providerAsIMessageProvider);
            }

            if (provider is IOdometryProvider providerAsIOdometryProvider)
            {
                m_odometryEventHub.Remove(providerAsIOdometryProvider);
            }

            if (provider is IOffloadProvider providerAsIOffloadProvider)
            {
                m_offloadEventHub.Remove(providerAsIOffloadProvider);
            }

            if (provider is IUnitStateProvider providerAsIUnitStateProvider)
            {
                m_unitStateEventHub.Remove(providerAsIUnitStateProvider);
            }

            if (provider is IUserProvider providerAsIUserProvider)
            {
                m_userEventHub.Remove(providerAsIUserProvider);
            }

            if (provider is IVehicleProvider providerAsIVehicleProvider)
            {
                m_vehicleEventHub.Remove(providerAsIVehicleProvider);
            }

            if (provider is IZoneProvider providerAsIZoneProvider)
            {
                m_zoneEventHub.Remove(providerAsIZoneProvider);
            }

            if (provider is IPatrollerSettingsProvider patrollerSettings)
            {
                m_patrollerSettingsEventHub.Remove(patrollerSettings);
            }
        }

        /// <summary>
        /// The reads of the session (ReadsManager's partial plate search) whose plate and state
        /// hold the query's and whose camera side is one of the query's (none given: any side).
        /// </summary>
        private List<Guid> SearchReads(IPatrollerQuery query)
        {
            // Each requested orientation becomes its enum name, and one ReadsManager search is run
            // per name. Left and Right give two searches, and Distinct drops reads found by both.
            // A non-null but empty orientation list runs no search and returns no reads.
            var orientations = query.CameraOrientations?.Select(o => Enum.GetName(typeof(CameraOrientationType), o)) ?? new string[] { null };
            return orientations.SelectMany(o => ReadsManager.MatchVehicleByPartialPlate(query.Plate, query.State, o)).Distinct().ToList();
        }

        private void StartTimerCheckAllHotlistsParsedStatus()
        {
            // Change(2000, 2000) sets both the due time and the period of the timer to 2000 ms.
            m_checkAllHotlistsAreParsedFirstTime.Change(2000, 2000);
        }

        /// <summary>
        ///     Synchronizes the patroller clock with the Security Center time when the drift is 100 ms or more.
        ///     If the patroller is unconnected, no such synchronization will be performed.
        /// </summary>
        private void SynchronizePatrollerClock()
        {
            try
            {
                if (LiveAdapter.SecurityCenterClient == null || LiveAdapter.SecurityCenterClient.IsConnected == false)
                {
                    m_messageManager.PostDebug("SynchronizePatrollerClock", "Time synchronization skipped because SecurityCenterClient is disconnected.");
                    return;
                }

                if (SettingsManager.SettingDisableSCTimeSynchronization == true)
                {
                    m_messageManager.PostDebug("SynchronizePatrollerClock", "Time synchronization skipped because it is disabled.");
                    return;
                }

                m_messageManager.PostDebug("SynchronizePatrollerClock", "Time synchronization started.");

                // The local time is captured just before the request, and the stopwatch measures
                // the full round trip of GetDateTimeUTC.
                DateTime patrollerTimeBefore = DateTime.Now;
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                DateTime? remoteTimeUtc = LiveAdapter.SecurityCenterClient.GetDateTimeUTC();
                stopwatch.Stop();
                // When no remote time is returned, the clock is left unchanged without any
                // message.
                if (remoteTimeUtc == null)
                {
                    return;
                }

                TimeSpan maximumSynchroTimePosting = TimeSpan.FromSeconds(1);
                // A round trip longer than one second is considered too imprecise; for example,
                // 1.2 s logs a warning and leaves the clock alone.
                if (stopwatch.Elapsed > maximumSynchroTimePosting)
                {
                    m_messageManager.PostWarning("SynchronizePatrollerClock",
                                                 "Security Center time synchronisation call took more than {0} second. " +
                                                                 "Patroller clock will not be changed. Total call time = {1} seconds.",
                                                                 maximumSynchroTimePosting.TotalSeconds, stopwatch.Elapsed.ToString(@"s\.fff"));
                    return;
                }

                // The remote UTC time is converted to local time so that it can be compared with
                // the local DateTime.Now reading.
                DateTime remoteTime = remoteTimeUtc.Value.ToLocalTime();

                // We measure the half of the round trip (network route there and back) and add it to the local time.
                // Doing so, we assume that both the patroller and the security center are under the same time zone which is the regular situation.
                DateTime normalizedPatrollerTime = patrollerTimeBefore + new TimeSpan(stopwatch.Elapsed.Ticks / 2);

                // Calculating the clock drift.
                TimeSpan systemClockAdjustmentMs = remoteTime - normalizedPatrollerTime;

                // Worked example: local time 10:00:00.000 and a 200 ms round trip give a
                // normalized time of 10:00:00.100; a remote time of 10:00:00.350 then gives an
                // adjustment of +250 ms, which is positive when Security Center is ahead.
                m_messageManager.PostInfo("SynchronizePatrollerClock", "Original patroller time: {0}, normalized patroller time {1}, ES time: {2}, clock adjustment={3}ms (request took {4}ms)",
                                          patrollerTimeBefore.TimeOfDay, normalizedPatrollerTime.TimeOfDay, remoteTime.TimeOfDay, (int)systemClockAdjustmentMs.TotalMilliseconds, stopwatch.Elapsed.TotalMilliseconds);

                // Only a drift of 100 ms or more in either direction is corrected: +250 ms is
                // applied, while -80 ms is skipped.
                if (Math.Abs(systemClockAdjustmentMs.TotalMilliseconds) < 100)
                {
                    m_messageManager.PostInfo("SynchronizePatrollerClock", $"No need to synchronize clock. Drift = {(int)systemClockAdjustmentMs.TotalMilliseconds}\r\n");
                    return;
                }

                // The signed adjustment in milliseconds (remote time minus normalized local time)
                // is passed on.
                Time.SynchronizeDateTime(systemClockAdjustmentMs.TotalMilliseconds);
            }
            catch (Exception ex)
            {
                // Any failure is logged as a warning with only the exception message and is not
                // rethrown.
                m_messageManager.PostWarning("SynchronizePatrollerClock", "SynchronizePatrollerClock", ex.Message);
            }
        }

        /// <summary>
        /// Synchronizes the users coming from Security Center with the local users.
        /// </summary>
        private void SynchronizeUsers()
        {
            // If not authenticated to a Security Center with user connection,
            // we want to keep the local users and use the last ones in DB
            if (m_usersSynchronized)
            {
                // Once true, later calls do nothing. Only the Security Center path and the
                // users-file path set the flag, so the NoLogin path runs again on every call.
                return;
            }

            // first, let's work for default user
            if (SettingsManager.SettingLogin == LoginType.NoLogin)
            {
                // In NoLogin mode the default user is forced to Actif and written back; when there
                // is no default user nothing is written.
                var defaultUser = DatabaseProvider.UserReader.ReadDefaultUser();
                if ((defaultUser != null) && defaultUser.UserStatus != UserStatus.Actif)
                {
                    defaultUser.UserStatus = UserStatus.Actif;
                }
                if (defaultUser != null)
                {
                    DatabaseProvider.UserWriter.UpdateUser(defaultUser);
                }
            }
            // it's better to have a real authentication
            else
            {
                if (LiveAdapter?.SecurityCenterClient?.IsConnected ?? false)
                {
                    // Without a unit the users cannot be requested; the flag stays false, so a
                    // later call tries again.
                    if (UnitProvider.Unit == null)
                    {
                        return;
                    }

                    IList<IUser> users = LiveAdapter.SecurityCenterClient.GetPatrollerUsers(UnitProvider.Unit.UnitId);
                    // A null or empty user list leaves the local users untouched and the flag
                    // false.
                    if (users == null || users.Count == 0)
                    {
                        return;
                    }

                    m_messageManager.PostInfo("MobileServerManager", $"Synchronizing {users.Count()} users coming from Security Center with local database.");
                    UpdateUsersInDatabase(users);
                    m_usersSynchronized = true;
                }
                else
                {
                    // check for a users file in the application folder
                    string rootPath = Path.GetDirectoryName(Product.Location);
                    try
                    {
                        // The offline fallback imports PatrollerUsers.xml from the product folder.
                        // Each entry becomes a SecurityCenterUser with Admin access and an Actif
                        // or Inactif status taken from the file.
                        if (Directory.Exists(rootPath))
                        {
                            string file = Path.Combine(rootPath, "PatrollerUsers.xml");

                            if (File.Exists(file))
                            {
                                var users = PatrollerUsersXmlFile.GetUsers(rootPath).Select(user => new SecurityCenterUser(
                                    user.Id,
                                    $"{user.FirstName} {user.LastName}",
                                    user.LoginName,
                                    user.Password,
                                    AccessLevelType.Admin,
                                    null,
                                    user.IsActif ? UserStatus.Actif : UserStatus.Inactif,
                                    user.PasswordExpirationDate,
                                    user.NeedChangePassword)).ToList<IUser>();

                                // An empty file returns before deletion, so the file is kept and
                                // the flag stays false.
                                if (users.Count == 0)
                                {
                                    return;
                                }

                                m_messageManager.PostInfo("MobileServerManager", $"Synchronizing {users.Count} users coming from file '{"PatrollerUsers.xml"}' with local database.");
                                // The file is deleted and the flag set only after the database
                                // update; if the update throws, the catch below logs the error and
                                // the file stays for the next call.
                                UpdateUsersInDatabase(users);

                                // delete the users file
                                File.Delete(file);
                                m_usersSynchronized = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged, not rethrown, and m_usersSynchronized keeps its
                        // previous value.
                        m_messageManager.PostError("MobileServerManager", "SynchronizeUsers", ex);
                    }
                }
            }
        }

        private void UpdatePatrollerNameIfChanged()
        {
            // string.Equals is ordinal and case-sensitive, so names that differ only in case count
            // as different.
            bool serverNameMatchesUnitName = string.Equals(PatrollerSettings.PatrollerSpecificSettings[0].Name, SettingsManager.SettingUnitName);

            if (!serverNameMatchesUnitName)
            {
                // The side changed most recently wins. If the server name's LastUpdatedNameUtc is
                // not earlier than the local configuration write, the local name takes the server
                // name and is saved; otherwise the server is renamed to the local name.
                DateTime lastWriteConfigurationSetting = QualazoServices.Get<IConfigurationService>().ClientSideLastWrite;

                // if the settings of the server patroller was modified before the local settings were stored, we need to rename the server patroller via web api.
                if (PatrollerSettings.PatrollerSpecificSettings[0].LastUpdatedNameUtc >= lastWriteConfigurationSetting)
                {
                    SettingsManager.SettingUnitName = PatrollerSettings.PatrollerSpecificSettings[0].Name;
                    SettingsInterop.Save();
                }
                else
                {
                    // update the server patroller's name via webApi
                    QualazoServices.Get<IConfigurationService>().UpdatePatrollerName(SettingsManager.SettingUnitName);
                }

                // After either branch SettingUnitName holds the chosen name, and it is copied to
                // the database when DatabaseProvider exists and to the in-memory unit when there
                // is one.
                DatabaseProvider?.UpdatePatrollerName(QualazoServices.Get<IConfigurationService>().ApplicationGuid, SettingsManager.SettingUnitName);

                if (UnitProvider?.Unit != null)
                {
                    UnitProvider.Unit.Name = SettingsManager.SettingUnitName;
                }
            }
        }

        /// <summary>
        /// Writes the given users to the local database, adding the new ones and updating the others.
        /// </summary>
        private void UpdateUsersInDatabase(IList<IUser> users)
        {
            foreach (var user in users)
            {
                // Each user is looked up by UserId: it is inserted when absent and updated
                // otherwise, which costs one read per user.
                if (DatabaseInterop.ReadUser(user.UserId) == null)
                {
                    DatabaseInterop.WriteUser(user);
                }
                else
                {
                    DatabaseInterop.UpdateUser(user);
                }
            }
        }

        private void ValidateManualAttributes(Lantedor.QualaZo.Common.Entities.Hit hit)
        {
            // Only hotlist hits are validated.
            if (hit.HitType != HitType.Hotlist)
            {
                return;
            }
            
            // Validation is skipped only when the hit type is both auto-accepted and bypassing
            // enforcement.
            if (SettingsManager.IsAutoAcceptingHit(hit.HitType) && SettingsManager.IsByPassingEnforcementHit(hit.HitType))
            {
                return; // no need to validate.
            }

            var configuration = QualazoServices.Get<IConfigurationService>().ServerSideSettings;
            if (configuration.AcceptReasonsSettings != null && configuration.AcceptReasonsSettings.ShowNoInfractionOption)
            {
                // Since the user can always accept without any manual attributes, we do not require it to be filled.
                return;
            }


            // When accept reasons are not displayed, no attribute is required.
            if (DisplayAcceptReasons)
            {
                //Check if all attribues are set.
                foreach (var reason in AcceptReasons)
                {
                    if (reason.IsMandatory)
                    {
                        // A mandatory attribute that is missing or empty fails the check. The
                        // first such reason is logged and thrown, and the remaining reasons are
                        // not checked; for example, a mandatory key "X" present with value ""
                        // throws with "Missing: X".
                        if (!hit.HitRecord.Attributes.GetAttributes().Exists(a => a.Key == reason.AttributeKey) || string.IsNullOrEmpty(hit.HitRecord[reason.AttributeKey]))
                        {
                            var message = "Must set all manual attributes. Missing: " + reason.AttributeKey;

                            m_messageManager.PostError(nameof(PatrollerBusinessLogic), message);
                            throw new Exception(message);
                        }
                    }
                }
            }
        }

        private async Task TriggerIoIfNecessaryAsync(Lantedor.QualaZo.Common.Facades.Hit hit)
        {
            // The pin is triggered only when the installation does not include the Trunk flag,
            // triggering on hit is enabled and the user accepted the hit.
            if (!PatrollerInstallationType.HasFlag(PatrollerInstallationType.Trunk)
                && SettingsManager.SettingEnableTriggerIOonHit
                && hit.UserAction == HitUserAction.Accepted)
            {
                // The request goes over plain HTTP to the PlateReaderHost of the first configured
                // connection. Its path is portal/outputpin.<selected output>/<pulse duration>, so
                // an output "o" with a duration of 500 ends in outputpin.o/500.
                var url = $"http://{SettingsManager.SettingConnections[0].PlateReaderHost}/portal/outputpin.{SettingsManager.SettingSelectedOutputName}/{SettingsManager.SettingIoTriggerPulseDuration}";
                m_messageManager.PostDebug("IOTrigger", "POST sent to URI {0} to trigger pin {1} for {2} ms.", url
                    , SettingsManager.SettingSelectedOutputName, SettingsManager.SettingIoTriggerPulseDuration);

                // The POST has an empty form body. A non-success status code is only logged, and
                // exceptions are logged without being rethrown, so awaiting this method does not
                // fail on I/O trigger errors.
                try
                {
                    //Send a POST request to the API to trigger the I/O pin
                    var response = await m_client.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string>()));

                    //Log the response status code
                    m_messageManager.PostDebug("IOTrigger", "Trunk unit response from IO trigger request on pin {0} is: {1}."
                        , SettingsManager.SettingSelectedOutputName, response.StatusCode);
                }
                catch (Exception ex)
                {
                    //Log the Exception if throwed.
                    m_messageManager.PostError("IOTrigger", "Trunk unit failed IO trigger request on pin {0} is: {1}."
                        , SettingsManager.SettingSelectedOutputName, ex);

                }
            }
        }

        /// <summary>
        /// The getter returns true only when the field is true. The setter calls
        /// AdviseApplicationReady only on an actual change, so setting the same value again has no
        /// effect.
        /// </summary>
        public bool ApplicationCanCommunicateWithAllCameras
        {
            get
            {
                return m_applicationCanCommunicateWithAllCameras == true;
            }
            set
            {
                if (value != m_applicationCanCommunicateWithAllCameras)
                {
                    m_applicationCanCommunicateWithAllCameras = value;
                    AdviseApplicationReady();
                }
            }
        }

        /// <summary>
        /// Follows the same rule: AdviseApplicationReady runs only when the stored value changes.
        /// </summary>
        public bool ApplicationIsReadyToProcessReads
        {
            get
            {
                return m_applicationIsReadyToProcessReads == true;
            }
            set
            {
                if (value != m_applicationIsReadyToProcessReads)
                {
                    m_applicationIsReadyToProcessReads = value;
                    AdviseApplicationReady();
                }
            }
        }

        /// <summary>
        /// When m_curbSense does not exist, a default UploadProgress is returned.
        /// </summary>
        public UploadProgress Progress => m_curbSense?.Progress ?? default(UploadProgress);

        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        public event EventHandler<EventArgs> DownloadStarted;

        public event EventHandler ExternalExitRequested;

        public event EventHandler<UploadStartedEventArgs> UploadStarted;

        public event EventHandler<UploadCompletedEventArgs> UploadCompleted;

        /// <summary>
        /// Subscriptions go straight to m_curbSense. A handler added while m_curbSense is null is
        /// dropped and is not attached later.
        /// </summary>
        public event EventHandler<UploadStatusEventArgs> ProgressChanged
        {
            add { if (m_curbSense != null) m_curbSense.ProgressChanged += value; }
            remove { if (m_curbSense != null) m_curbSense.ProgressChanged -= value; }
        }

        /// <summary>
        /// Triggers the provided event handler
        /// </summary>
        /// <param name="ev">The event handler to trigger</param>
        private void TriggerEvent(EventHandler ev)
        {
            // Raises the event with this as sender and empty arguments, doing nothing when there
            // are no subscribers.
            ev?.Invoke(this, EventArgs.Empty);
        }
    }
}

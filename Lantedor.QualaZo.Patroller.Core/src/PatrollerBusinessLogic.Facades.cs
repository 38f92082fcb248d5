/*
 * Provides the patroller's facade layer, which turns internal plate-list, zone and vehicle
 * entities into the externally exposed hotlist, zone, hit and read types. Hotlist calls find a
 * plate list by matching its identity id to the hotlist's UniqueId before acting on the hit
 * manager. Zone, permit and overtime conflict calls look the chosen facade up again in the state's
 * sorted list, so the state gets back its own entity. SetupStatesEvents clears and then
 * re-attaches the state event handlers, and pushes the current state once. The nested hit and read
 * classes copy entity data and build each other, passing themselves along so a linked hit and read
 * share one object each instead of being rebuilt.
 */
#region Using Directives

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.CurbSense;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.Mapping.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cursors = System.Windows.Input.Cursors;
using Environment = System.Environment;
using File = System.IO.File;
using Hit = Lantedor.QualaZo.Common.Facades.Hit;
using Zone = Lantedor.QualaZo.Common.Facades.Zone;
using Permit = Lantedor.QualaZo.Common.Facades.Permit;
using Size = System.Windows.Size;
using ImageSource = System.Windows.Media.ImageSource;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using Timer = System.Threading.Timer;
using Lantedor.Threading;
using WindowState = System.Windows.WindowState;
using System.Net.Http;
using Lantedor.QualaZo.Configuration;
using Lantedor.LicensePlateManagement.Sharp;
using Lantedor.QualaZo.Common.Infrastructure;

#endregion

namespace Lantedor.QualaZo.Patroller.Core
{
    public partial class PatrollerBusinessLogic : IPatroller, IDisposable, ISupportAddress, ISupportLocation, IUnitStateListener, IListener, IHitListener, IOffloadListener, IHitProvider, IProvider<IHitListener>, Common.Diagnostics.IMessageListener, IVehicleListener, INewWantedEntryProvider, IProviderProvider, Common.Infrastructure.Interfaces.IService, IPlatelistManager, IUploadProgressIndicator
    {
        #region ReportQueryAsyncResult, SnapshotAsyncResult
        /// <summary>
        /// IAsyncResult for a report query, completed from outside the class: internal code sets
        /// Results and IsCompleted and then calls InvokeCallback, which either runs the callback on
        /// the thread pool or just signals the wait handle.
        /// </summary>
        public class ReportQueryAsyncResult : IAsyncResult
        {
            /// <summary>
            /// Created only when AsyncWaitHandle is first read, so it may still be null when
            /// completion happens; every use checks for null.
            /// </summary>
            System.Threading.ManualResetEvent m_waitHandle;
            public object AsyncState { get; set; }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    if (m_waitHandle != null)
                    {
                        return m_waitHandle;
                    }
                    // Built on demand. If the query already finished before anyone asked for the
                    // handle, it is set at once so a waiter does not block on a completion that
                    // has already happened.
                    m_waitHandle = new System.Threading.ManualResetEvent(false);
                    if (IsCompleted)
                    {
                        m_waitHandle.Set();
                    }
                    return m_waitHandle;
                }
            }

            public bool CompletedSynchronously
            {
                get
                {
                    // Completion is always reported later through InvokeCallback, never inside the
                    // call that started the query.
                    return false;
                }
            }

            public bool IsCompleted { get; internal set; }

            public IQuery Query { get; private set; }

            public IList<Guid> Results { get; internal set; }

            /// <summary>
            /// Write-only from outside; only InvokeCallbackWorker reads it.
            /// </summary>
            public AsyncCallback Callback { private get; set; }

            public ReportQueryAsyncResult(IQuery query)
            {
                IsCompleted = false;
                Query = query;
            }

            /// <summary>
            /// Does not change IsCompleted. A handle first created after this call is signalled
            /// only if IsCompleted is already true, so the order of setting IsCompleted and calling
            /// this matters. With a callback, the work is queued so the caller's thread is not held
            /// up by the callback.
            /// </summary>
            public void InvokeCallback()
            {
                if (Callback != null)
                {
                    ThreadPool.QueueUserWorkItem(InvokeCallbackWorker);
                }
                else
                {
                    if (m_waitHandle != null)
                    {
                        m_waitHandle.Set();
                    }
                }
            }

            /// <summary>
            /// The handle is set before the callback runs, so callback code that waits on
            /// AsyncWaitHandle returns immediately instead of blocking.
            /// </summary>
            void InvokeCallbackWorker(object callbackState)
            {
                if (m_waitHandle != null)
                {
                    m_waitHandle.Set();
                }
                Callback(this);
            }
        }

        /// <summary>
        /// Adds no behavior; it only fixes the result type of the base AsyncResult to CameraImage.
        /// </summary>
        public sealed class SnapshotAsyncResult : AsyncResult<CameraImage>
        {
            public SnapshotAsyncResult(AsyncCallback callback, object state)
                : base(callback, state)
            {
            }
        }
        #endregion // ReportQueryAsyncResult, SnapshotAsyncResult

        #region Facades

        /// <summary>
        /// The plate list is matched by identity id. A hotlist with no matching plate list is
        /// ignored and raises no event, and SingleOrDefault throws if two plate lists share the id.
        /// The change event fires only after the hit manager has updated the selection.
        /// </summary>
        public void SelectHotlist(Hotlist hotlist)
        {
            var plateList = m_hitManager.PlateLists.SingleOrDefault(p => p.Identity.Id == hotlist.UniqueId);
            if (plateList == null)
                return;

            m_hitManager.SelectPlateList(plateList);
            TriggerEvent(UserSelectedHotlistChanged);
        }

        public void DeselectHotlist(Hotlist hotlist)
        {
            var plateList = m_hitManager.PlateLists.SingleOrDefault(p => p.Identity.Id == hotlist.UniqueId);
            if (plateList == null)
                return;

            m_hitManager.DeselectPlateList(plateList);
            TriggerEvent(UserSelectedHotlistChanged);
        }

        /// <summary>
        /// The ids are passed to the hit manager unchanged; no lookup or event happens here.
        /// </summary>
        public void MuteHotlists(List<Guid> hotlistsThatShouldBeMuted)
        {
            m_hitManager.MutePlateLists(hotlistsThatShouldBeMuted);
        }

        /// <summary>
        /// An unknown hotlist reports false instead of throwing.
        /// </summary>
        public bool IsHotListSelected(Hotlist hotlist)
        {
            var plateList = m_hitManager.PlateLists.SingleOrDefault(p => p.Identity.Id == hotlist.UniqueId);
            return plateList != null && m_hitManager.IsPlateListSelected(plateList);
        }

        /// <summary>
        /// Returns an empty list, never null, when the business logic is not initialized or the
        /// zone module is inactive; otherwise it keeps the order from GetSortedPolygons.
        /// </summary>
        public List<PatrollerNamedPolygon2D> GetSortedZones()
        {
            List<PatrollerNamedPolygon2D> patrollerZones = new List<PatrollerNamedPolygon2D>();

            if (IsInitialized && ZoneProvider.ZoneState.IsModuleActive)
            {
                patrollerZones.AddRange(ZoneProvider.ZoneState.GetSortedPolygons().Select(zone => zone.ToExternal(this)));
            }
            return patrollerZones;
        }

        /// <summary>
        /// Picks the text by zone mode. Every mode not handled below, and the not-ready or
        /// not-initialized state, yields an empty string.
        /// </summary>
        public string GetZoneString()
        {
            if (IsReady && IsInitialized)
            {
                if (ZoneProvider.ZoneMode == Common.Communication.ZoneModeType.PolygonMode)
                {
                    var currentZone = ZoneProvider.ZoneState.CurrentPolygon;
                    // In polygon mode a name is shown only while the current polygon's zone is
                    // overtime; any other polygon gives an empty string.
                    return currentZone == null || !currentZone.Zone.IsZoneOvertime ? String.Empty : currentZone.ToString();
                }
                if (ZoneProvider.ZoneMode == Common.Communication.ZoneModeType.ShortTermMode || ZoneProvider.ZoneMode == Common.Communication.ZoneModeType.OvertimeLpiMode)
                {
                    var currentZone = ZoneProvider.OvertimeState.CurrentOvertime;
                    return currentZone == null ? String.Empty : currentZone.Name;
                }
                // MLPI text is "parent - location" when a parent exists. For example, parent
                // "North" and location "Lot 3" give "North - Lot 3", a location with no parent
                // gives "Lot 3", and no selected location gives "".
                if (ZoneProvider.ZoneMode == Common.Communication.ZoneModeType.MLPI)
                {
                    var text = "";
                    var mlpiLocation = ZoneProvider.SelectedMLPILocation;
                    if (mlpiLocation != null)
                    {
                        if (mlpiLocation.MlpiParent != null)
                        {
                            text += mlpiLocation.MlpiParent.Name + " - ";
                        }

                        text += mlpiLocation.Name;
                    }

                    return text;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// A null choice, or a choice whose UniqueId is not in the sorted overtimes, passes null to
        /// ResolveConflict. The lookup hands the state its own Zone entity rather than the facade
        /// object. Nothing happens while the overtime module is inactive.
        /// </summary>
        public void ResolveConflictOvertime(Zone chosenOvertime)
        {
            if (IsInitialized && ZoneProvider.OvertimeState.IsModuleActive)
            {
                Lantedor.QualaZo.Common.Entities.Zone zone = null;
                if (chosenOvertime != null)
                {
                    zone = ZoneProvider.OvertimeState.GetSortedOvertimes().FirstOrDefault(p => p.UniqueId == chosenOvertime.UniqueId);
                }
                ZoneProvider.OvertimeState.ResolveConflict(zone);
            }
        }

        /// <summary>
        /// Same pattern as the overtime case: the chosen permit is found again by UniqueId, and
        /// null goes through when it is absent or not found.
        /// </summary>
        public void ResolveConflictPermit(Permit chosenPermit)
        {
            if (IsInitialized && ZoneProvider.PermitState.IsModuleActive)
            {
                Lantedor.QualaZo.Common.Entities.Permit permit = null;
                if (chosenPermit != null)
                {
                    permit = ZoneProvider.PermitState.GetSortedPermits().FirstOrDefault(p => p.UniqueId == chosenPermit.UniqueId);
                }
                ZoneProvider.PermitState.ResolveConflict(permit);
            }
        }

        /// <summary>
        /// Same pattern for polygons: a missing or unmatched choice resolves the conflict with
        /// null.
        /// </summary>
        public void ResolveConflictZone(PatrollerNamedPolygon2D chosenPolygon)
        {
            if (IsInitialized && ZoneProvider.ZoneState.IsModuleActive)
            {
                Lantedor.QualaZo.Common.Entities.NamedPolygon2D polygon = null;
                if (chosenPolygon != null)
                {
                    polygon = ZoneProvider.ZoneState.GetSortedPolygons().FirstOrDefault(p => p.UniqueId == chosenPolygon.UniqueId);
                }
                ZoneProvider.ZoneState.ResolveConflict(polygon);
            }
        }

        /// <summary>
        /// Unbinding first makes repeated calls safe: each handler ends up attached at most once.
        /// Each active module is subscribed separately, so inactive modules get no handlers.
        /// </summary>
        private void SetupStatesEvents()
        {
            UnboundStatesEvents();
            if (IsInitialized && ZoneProvider.PermitState.IsModuleActive)
            {
                ZoneProvider.PermitState.PermitChanged += OnPermitChanged;
                ZoneProvider.PermitState.InPermitsChanged += OnInPermitsChanged;
                ZoneProvider.PermitState.AutoSelectChanged += OnPermitsAutoSelectChanged;
                // Calling the handlers directly pushes the current permit state to listeners at
                // once instead of waiting for the first change event. The permit and overtime
                // handlers get empty lists, while the polygon handler below gets null.
                OnPermitChanged(this, new EventArgs());
                OnInPermitsChanged(ZoneProvider.PermitState, new List<Lantedor.QualaZo.Common.Entities.Permit>());
            }
            if (IsInitialized && ZoneProvider.OvertimeState.IsModuleActive)
            {
                ZoneProvider.OvertimeState.OvertimeChanged += OnOvertimeZoneChanged;
                ZoneProvider.OvertimeState.InOvertimesChanged += OnInOvertimesChanged;
                ZoneProvider.OvertimeState.AutoSelectChanged += OnOvertimesAutoSelectChanged;
                OnOvertimeZoneChanged(this, null);
                OnInOvertimesChanged(ZoneProvider.OvertimeState, new List<Lantedor.QualaZo.Common.Entities.Zone>());
            }
            if (IsInitialized && ZoneProvider.ZoneState.IsModuleActive)
            {
                ZoneProvider.ZoneState.PolygonChanged += OnPolygonChanged;
                ZoneProvider.ZoneState.InPolygonsChanged += OnInPolygonsChangedZone;
                ZoneProvider.ZoneState.AutoSelectChanged += OnZonesAutoSelectChanged;
                OnPolygonChanged(this, null);
                OnInPolygonsChangedZone(ZoneProvider.ZoneState, null);
            }
        }

        /// <summary>
        /// The AutoSelectChanged handlers are removed here too, so calling SetupStatesEvents again
        /// does not add another subscription to them.
        /// </summary>
        private void UnboundStatesEvents()
        {
            // All three states are unbound whether or not their module is active; removing a
            // handler that was never added to a C# event does nothing.
            if (IsInitialized)
            {
                ZoneProvider.PermitState.PermitChanged -= OnPermitChanged;
                ZoneProvider.PermitState.InPermitsChanged -= OnInPermitsChanged;
                ZoneProvider.PermitState.AutoSelectChanged -= OnPermitsAutoSelectChanged;
                ZoneProvider.OvertimeState.OvertimeChanged -= OnOvertimeZoneChanged;
                ZoneProvider.OvertimeState.InOvertimesChanged -= OnInOvertimesChanged;
                ZoneProvider.OvertimeState.AutoSelectChanged -= OnOvertimesAutoSelectChanged;
                ZoneProvider.ZoneState.PolygonChanged -= OnPolygonChanged;
                ZoneProvider.ZoneState.InPolygonsChanged -= OnInPolygonsChangedZone;
                ZoneProvider.ZoneState.AutoSelectChanged -= OnZonesAutoSelectChanged;
            }
        }

        #endregion

        /// <summary>
        /// Minimal camera facade carrying only a name and a camera type.
        /// </summary>
        private sealed class PatrollerBusinessLogicCamera : Camera
        {
            public PatrollerBusinessLogicCamera(string name, PlateReaderCameraType cameraType)
            {
                Name = name;
                CameraType = cameraType;
            }
        }

        /// <summary>
        /// Hit facade built from a Common.Entities.Hit. The entity is kept only for the watermark
        /// check; every other value is copied once at construction.
        /// </summary>
        private sealed class PatrollerBusinessLogicHit : Hit
        {
            readonly Lantedor.QualaZo.Common.Entities.Hit m_hit;

            /// <summary>
            /// Only a result equal to true counts as a valid watermark.
            /// </summary>
            public override bool HasValidWatermark => Lantedor.QualaZo.Common.Entities.Hit.HasValidWatermarkHash(m_hit) == true;

            public PatrollerBusinessLogicHit(Lantedor.QualaZo.Common.Entities.Hit hit, Common.Diagnostics.IMessageManager messageManager)
                : this(hit, null, true, null, messageManager)
            {
            }

            public PatrollerBusinessLogicHit(Lantedor.QualaZo.Common.Entities.Hit hit, Read read, Common.Diagnostics.IMessageManager messageManager)
                : this(hit, read, true, null, messageManager)
            {
            }

            /// <summary>
            /// Copies the hit record fields, fills the metadata, and then builds up to two reads:
            /// the overtime vehicle and the normal vehicle. A read passed in by its own constructor
            /// is reused when its Id matches, which stops a read and a hit from building each other
            /// endlessly.
            /// </summary>
            public PatrollerBusinessLogicHit(Lantedor.QualaZo.Common.Entities.Hit hit, Read read, bool getImages, Size? maxImageSize, Common.Diagnostics.IMessageManager messageManager)
            {
                m_hit = hit;

                CovertType = hit.HitRecord.CovertType;
                HitColor = hit.HitRecord.HitColor;
                Id = hit.HitId;
                MatchPlate = hit.HitRecord.MatchPlateNumber;
                FillMetadata(hit, messageManager);
                PlateState = hit.HitRecord.PlateState;
                // RejectReason stays null when the record has no such attribute.
                RejectReason = hit.HitRecord.IsAttributeKeyPresent("RejectReason") ? hit.HitRecord["RejectReason"] : null;
                Timestamp = hit.TimeStamp;
                Type = hit.HitType;
                UserAction = GetLocalHitUserAction(hit.UserAction);
                AudioPath = hit.HitRecord.AudioPath;
                Category = hit.HitRecord.Category;
                HotlistName = hit.HitRecord.HotlistName;
                MultipleHit = hit.HitRecord.MultipleHit;
                Priority = hit.HitRecord.HitPriority;
                TireImage1 = hit.HitRecord.SelectedTireImage1;
                TireImage2 = hit.HitRecord.SelectedTireImage2;
                HitIndex = m_hit.HitRecord.HitIndex;
                HitCount = m_hit.HitRecord.HitCount;
                IsMuted = m_hit.IsMuted;

                Reads = new List<Read>();

                Read overtimeRead = null;
                Read normalRead = null;
                if (hit.VehicleOvertime != null)
                {
                    if (read != null && read.Id == hit.VehicleOvertime.VehicleId)
                    {
                        overtimeRead = read;
                    }
                    else
                    {
                        // The new read receives this hit; the read constructor puts the given hit
                        // into its Hits list when the ids match, so the read points back at this
                        // object instead of a copy.
                        overtimeRead = new PatrollerBusinessLogicRead(hit.VehicleOvertime, this, getImages, maxImageSize, messageManager);
                    }
                }

                if (hit.Vehicle != null)
                {
                    if (read != null && read.Id == hit.Vehicle.VehicleId)
                    {
                        normalRead = read;
                    }
                    else
                    {
                        normalRead = new PatrollerBusinessLogicRead(hit.Vehicle, this, getImages, maxImageSize, messageManager);
                    }
                }

                if (overtimeRead != null && normalRead != null)
                {
                    // Reads are kept oldest first, and equal timestamps put the overtime read
                    // first. For example, an overtime read taken earlier than the normal read is
                    // added first.
                    if (overtimeRead.Timestamp <= normalRead.Timestamp)
                    {
                        Reads.Add(overtimeRead);
                        Reads.Add(normalRead);
                    }
                    else
                    {
                        Reads.Add(normalRead);
                        Reads.Add(overtimeRead);
                    }
                }
                else if (overtimeRead != null)
                {
                    Reads.Add(overtimeRead);
                }
                else if (normalRead != null)
                {
                    Reads.Add(normalRead);
                }

                // The location comes from the normal read when there is one, otherwise from the
                // overtime read, and is null when the hit has no vehicle.
                Location = (normalRead ?? overtimeRead)?.Location;
                AcceptedHitCanEnforce = hit.AcceptedHitCanEnforce;
                AcceptedHitCanNotEnforce = hit.AcceptedHitCanNotEnforce;
                ProcessMessage = hit.ProcessMessage;
            }

            private static HitUserAction GetLocalHitUserAction(Common.Enumerations.UserActionType actionType)
            {
                // The answers both enums hold map one to one; other action types fall back to Disabled.
                switch (actionType)
                {
                    case Common.Enumerations.UserActionType.None:
                        return HitUserAction.None;
                    case Common.Enumerations.UserActionType.Accepted:
                        return HitUserAction.Accepted;
                    case Common.Enumerations.UserActionType.Enforced:
                        return HitUserAction.Enforced;
                    case Common.Enumerations.UserActionType.NotEnforced:
                        return HitUserAction.NotEnforced;
                    // The entity enum's Reject maps to the facade's Rejected.
                    case Common.Enumerations.UserActionType.Reject:
                        return HitUserAction.Rejected;
                    default:
                        return HitUserAction.Disabled;
                }
            }

            /// <summary>
            /// Metadatas is always replaced with a new dictionary, so it is empty rather than null
            /// when the hit has no attributes. Values are formatted with the current thread's UI
            /// culture and the local time zone.
            /// </summary>
            void FillMetadata(Lantedor.QualaZo.Common.Entities.Hit hit, Common.Diagnostics.IMessageManager messageManager)
            {
                this.Metadatas = new Dictionary<string, string>();

                if (hit?.HitRecord?.Attributes == null)
                {
                    return;
                }

                var currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                var currentTimezone = TimeZoneInfo.Local;

                foreach (var attr in hit.HitRecord.Attributes)
                {
                    string key = attr.Key;
                    string value = RecordAttributeExtension.GetFormattedValue(attr, currentCulture, currentTimezone);

                    // For a repeated key the first value is kept and a warning is posted instead
                    // of throwing.
                    if (!this.Metadatas.ContainsKey(key))
                    {
                        this.Metadatas.Add(key, value);
                    }
                    else
                    {
                        messageManager.PostWarning(LogSource, $"An item with the key '{key}' already exists in Metadata.");
                    }
                }
            }
        }

        /// <summary>
        /// Image facade; the private constructor sets id and image, and the public one adds the
        /// timestamp.
        /// </summary>
        private sealed class PatrollerBusinessLogicImage : ImageWithId
        {
            public PatrollerBusinessLogicImage(Guid id, ImageSource image, DateTime timestamp)
                : this(id, image)
            {
                Timestamp = timestamp;
            }

            PatrollerBusinessLogicImage(Guid id, ImageSource image)
            {
                Id = id;
                Image = image;
            }
        }

        /// <summary>
        /// Cameras are added in a fixed order: LPR, then context, then tire or overview. A null or
        /// empty name list adds nothing for that type.
        /// </summary>
        private sealed class PatrollerBusinessLogicPlateReader : PlateReader
        {
            public PatrollerBusinessLogicPlateReader(Dictionary<string, CameraOrientationType> positions, int readCount, bool connected, List<string> lprCameras, List<string> contextCameras, List<string> tireOrOverviewCameras)
            {
                Positions = positions;
                ReadCount = readCount;
                Connected = connected;
                Cameras = new List<Camera>();
                if (lprCameras != null && lprCameras.Count > 0)
                {
                    Cameras.AddRange(from s in lprCameras
                                     select new PatrollerBusinessLogicCamera(s, Common.Enumerations.PlateReaderCameraType.Lpr));
                }
                if (contextCameras != null && contextCameras.Count > 0)
                {
                    Cameras.AddRange(from s in contextCameras
                                     select new PatrollerBusinessLogicCamera(s, Common.Enumerations.PlateReaderCameraType.Context));
                }
                if (tireOrOverviewCameras != null && tireOrOverviewCameras.Count > 0)
                {
                    Cameras.AddRange(from s in tireOrOverviewCameras
                                     select new PatrollerBusinessLogicCamera(s, Common.Enumerations.PlateReaderCameraType.TireOrOverview));
                }
            }
        }

        private sealed partial class PatrollerBusinessLogicRead : Read
        {
            /// <summary>
            /// The analytics fields that the "Analytics.VisibleFields" setting shows.
            /// </summary>
            private static readonly List<string> VisibleAnalyticsFields = new List<string>();

            /// <summary>
            /// A static constructor runs once per application domain, so the visible fields are
            /// read from settings only once. A later change to the setting is not picked up, and a
            /// null setting leaves the list empty.
            /// </summary>
            static PatrollerBusinessLogicRead()
            {
                if (SettingsManager.SettingVisibleAnalytics != null)
                {
                    var visibleFields = Lantedor.QualaZo.Common.Configuration.AnalyticsSettingsConverter.ToEnumerable(SettingsManager.SettingVisibleAnalytics);

                    foreach (var field in visibleFields)
                        VisibleAnalyticsFields.Add(field);
                }
            }

            /// <summary>
            /// Builds a read with no owning hit; images are always loaded and not size-limited.
            /// </summary>
            public PatrollerBusinessLogicRead(Lantedor.QualaZo.Common.Entities.Vehicle read, Common.Diagnostics.IMessageManager messageManager)
                : this(read, (Hit)null, messageManager)
            {
            }

            /// <summary>
            /// Main constructor. Images are converted only when getImages is true and otherwise
            /// keep their default values. The hit argument, when present, is the facade hit that is
            /// building this read, and it is reused in Hits instead of being created again.
            /// </summary>
            public PatrollerBusinessLogicRead(Lantedor.QualaZo.Common.Entities.Vehicle read, Hit hit, bool getImages, Size? maxImageSize, Common.Diagnostics.IMessageManager messageManager)
                : base(read.LifeTimeManager)
            {
                // A missing location becomes Coordinate.Empty rather than null.
                Location = read.Location != null
                               ? new Lantedor.Geometry.Coordinate(read.Location.Value.Y, read.Location.Value.X)
                               : Lantedor.Geometry.Coordinate.Empty;

                // Convert the address to a simpler human readable string
                Address = read.Address != null ? read.Address.ToString(true, false, true) : "";
                CameraOrientation = read.CameraOrientation;
                if (getImages)
                {
                    ContextImage = ConvertImage(read.ContextImage, maxImageSize, messageManager);
                }
                Id = read.VehicleId;
                IsManualEntry = read.IsManualEntry;
                UnitState = read.UnitState;
                Metadata = read.Attributes.ToDictionary();
                VideoAnalyticsMetadata = read.AnalyticsInfoAttributes.ToDictionary();

                if (getImages)
                {
                    OverviewOrTireImage = ConvertImage(read.OverviewOrTireImage, maxImageSize, messageManager);
                }

                // Heading and speed fall back to 0 when there is no unit state or position.
                PatrollerHeading = UnitState != null && UnitState.Position != null ? (float)UnitState.Position.Heading.Degree : 0F;
                PatrollerSpeed = UnitState != null ? (float)UnitState.Speed : 0F;
                PlateNumber = read.PlateNumber;
                // The hit's plate state takes priority over the read's own state, and a null
                // result is stored as an empty string.
                PlateState = hit != null ? hit.PlateState : read.State;
                PlateState = PlateState ?? String.Empty;
                if (getImages)
                {
                    PlateImage = ConvertImage(read.LprImage, maxImageSize, messageManager);
                }
                // A timestamp without a kind is marked Local without changing its clock value; Utc
                // and Local timestamps are kept as they are.
                Timestamp = read.TimeStamp.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(read.TimeStamp, DateTimeKind.Local) : read.TimeStamp;
                NumberOfViolation = read.NumberOfViolation;
                PermitGuid = read.PermitGuid;
                PermitName = read.PermitName;
                PolygonFullName = read.PolygonFullName;
                PolygonGuid = read.PolygonGuid;
                // The read type is converted by its numeric value.
                ReadType = (PatrollerReadType)read.ReadType;
                UserName = read.User != null ? read.User.LoginName : string.Empty;
                UserId = read.User != null ? read.User.UserId : Guid.Empty;
                ZoneColorWPF = read.ZoneColorWPF;
                ZoneFullname = read.ZoneFullName;
                ZoneGuid = read.ZoneGuid;
                CurbSenseCityId = read.CurbSenseCityId;

                var localHits = read.Hits.ToList();
                List<Hit> hits;
                // Without an owning hit, each hit is created with this read. The hit constructor
                // then reuses this read for the matching vehicle, so no second copy of this read
                // is built.
                if (hit == null)
                {
                    hits = localHits
                           .Select(h => new PatrollerBusinessLogicHit(h, this, messageManager))
                           .Cast<Hit>()
                           .ToList();
                }
                else
                {
                    hits = new List<Hit>();
                    foreach (var localHit in localHits)
                    {
                        // The owning hit is reused by id, so the hit and read reference each other
                        // directly.
                        if (localHit.HitId == hit.Id)
                        {
                            hits.Add(hit);
                        }
                        else
                        {
                            hits.Add(new PatrollerBusinessLogicHit(localHit, this, messageManager));
                        }
                    }
                }
                Hits = hits;

                // Plate position in the context image, when available
                if (read.IsAttributeKeyPresent("PlateInContext"))
                {
                    // The attribute holds left, top, right and bottom as comma-separated integers.
                    // For example, "120,340,260,380" sets Left 120, Top 340, Right 260 and Bottom
                    // 380. Empty entries are dropped, so "120,,340,260,380" still gives four
                    // values.
                    string[] plateInContext = read.Attributes["PlateInContext"].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (plateInContext.Length == 4)
                    {
                        bool haveAllValues = true;
                        // The non-short-circuit &= runs all four parses. If any one fails, or the
                        // count is not four, the position properties stay untouched.
                        haveAllValues &= Int32.TryParse(plateInContext[0], out var left);
                        haveAllValues &= Int32.TryParse(plateInContext[1], out var top);
                        haveAllValues &= Int32.TryParse(plateInContext[2], out var right);
                        haveAllValues &= Int32.TryParse(plateInContext[3], out var bottom);

                        if (haveAllValues)
                        {
                            PlatePositionInContextImageLeft = left;
                            PlatePositionInContextImageTop = top;
                            PlatePositionInContextImageRight = right;
                            PlatePositionInContextImageBottom = bottom;
                        }
                    }
                }

                if (read.FirstSeen != null)
                {
                    // When the first sighting is this same vehicle, FirstSeen points back at this
                    // object instead of building a copy of it.
                    if (read.VehicleId == read.FirstSeen.VehicleId)
                    {
                        FirstSeen = this;
                    }
                    else
                    {
                        // An earlier sighting is built as a separate read with no owning hit and
                        // with images loaded.
                        FirstSeen = new PatrollerBusinessLogicRead(read.FirstSeen, messageManager);
                    }
                }
            }

            /// <summary>
            /// Same as the main constructor with images always loaded, limited to maxImageSize.
            /// </summary>
            public PatrollerBusinessLogicRead(Lantedor.QualaZo.Common.Entities.Vehicle read, Hit hit, Size? maxImageSize, Common.Diagnostics.IMessageManager messageManager)
                : this(read, hit, true, maxImageSize, messageManager)
            {
            }

            /// <summary>
            /// Used by the hit-less public constructor; images are loaded with no size limit.
            /// </summary>
            private PatrollerBusinessLogicRead(Lantedor.QualaZo.Common.Entities.Vehicle read, Hit hit, Common.Diagnostics.IMessageManager messageManager)
                : this(read, hit, true, null, messageManager)
            {
            }
        }
    }
}

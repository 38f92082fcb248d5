/*
 * Rematches existing hotlist hits against a new set of hotlists, applies plate edits to hits, and
 * exposes the zone, overtime and permit state held by the zone provider. RematchAsync suspends the
 * patroller and zeroes the ack-buffer reject count around the hit manager's rematch, then puts
 * both back. EditHit loads the internal hit, gives its images fresh ids, and branches on hit type;
 * each branch routes through UpdateRead, UpdateReads or DeleteAndCreateNewRead. Those helpers
 * remove the old read from the hit provider before the vehicle provider applies the new plate. The
 * zone members return nothing useful until the class is initialized and the matching module is
 * active, and the private On* handlers re-raise the provider's change events as this class's
 * events.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.LifeCycle;
using System.Xml;
using Lantedor.QualaZo.Common.Matching;
using Lantedor.QualaZo.Matching;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.QualaZo.Patroller.Core.UI;
using Lantedor.LicensePlateManagement.Common.Xml;
using Lantedor.QualaZo.CurbSense.Interfaces;

using Lantedor.QualaZo.CurbSense.ValueObjects;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Configuration;
using Hit = Lantedor.QualaZo.Common.Entities.Hit;
using Vehicle = Lantedor.QualaZo.Common.Entities.Vehicle;
using Read = Lantedor.QualaZo.Common.Facades.Read;
using Zone = Lantedor.QualaZo.Common.Facades.Zone;
using Permit = Lantedor.QualaZo.Common.Facades.Permit;
using DownloadInfo = Lantedor.QualaZo.Common.Facades.DownloadInfo;
using PlatelistsUpdateCompletedEventArgs = Lantedor.QualaZo.Common.Facades.PlatelistsUpdateCompletedEventArgs;

namespace Lantedor.QualaZo.Patroller.Core
{
    public partial class PatrollerBusinessLogic : IPatroller, IDisposable, ISupportAddress, ISupportLocation, IUnitStateListener, IListener, IHitListener, IOffloadListener, IHitProvider, IProvider<IHitListener>, IMessageListener, IVehicleListener, INewWantedEntryProvider, IProviderProvider, IService, IPlatelistManager, IUploadProgressIndicator
    {
        /// <summary>
        /// Rematch against new hotlists. Automatically suspends and resumes patroller, but will not resume hotlist processing if restarted in the middle.
        /// </summary>
        /// <param name="hotlists">Hotlist to match against.</param>
        /// <param name="matchingProgress">The progress monitor of the rematch</param>
        /// <param name="ct">token to cancel the task</param>
        /// <remarks>Since cancellation happens at the start of the loop, the state progress should indicate zero match.</remarks>
        /// <returns>A <see cref="Task"/>.</returns>
        public async Task RematchAsync(IList<Guid> hotlists, IProgress<MatchingProgressEventArgs> matchingProgress, CancellationToken ct)
        {
            // Reset reject count while running rematch as rematch is relying on ack buffer to monitor progress.
            var patrollerSettings = QualazoServices.Get<IConfigurationService>().ServerSideSettings.PatrollerSpecificSettings[0];
            // The configured count is captured before it is zeroed so the finally block can write
            // it back. The settings object is the first entry of the patroller-specific list and
            // is changed in place for the length of the rematch.
            var lastAckBufferRejectCount = patrollerSettings.AckBufferRejectCount;
            // If the rematch throws or is cancelled, the finally block below still puts the
            // reject count back and resumes the patroller.
            patrollerSettings.AckBufferRejectCount = 0;
            // Suspension is only toggled when the patroller was running on entry, so a patroller
            // that the caller had already suspended stays suspended afterwards.
            var wasSuspended = IsSuspended;
            try
            {
                if (!wasSuspended)
                    await SetIsSuspendedAsync(true);
                // The hits currently held by the hotlist hit form manager are read once, before
                // matching starts, and are handed to the hit manager together with the hotlists.
                var currentHits = GetFormManager<HotlistHitFormManager>().GetHotlistHits();
                // Because of ConfigureAwait(false), the finally block may resume on a thread-pool
                // thread instead of the caller's context.
                await m_hitManager.RematchAsync(hotlists, currentHits, matchingProgress, ct).ConfigureAwait(false);
            }
            finally
            {
                if (!wasSuspended)
                    await SetIsSuspendedAsync(false);
                patrollerSettings.AckBufferRejectCount = lastAckBufferRejectCount;
            }
        }

        /// <summary>
        /// Unlike RematchAsync, this does not suspend the patroller, does not touch the reject
        /// count and cannot be cancelled. Progress goes to a Progress instance with no handler, so
        /// it is discarded, and the hit manager's task is returned without awaiting it.
        /// </summary>
        public Task RematchCovertAsync(IList<Guid> hotlists)
        {
            var currentHits = GetFormManager<HotlistHitFormManager>().GetHotlistHits();
            return m_hitManager.RematchAsync(hotlists, currentHits, new Progress<MatchingProgressEventArgs>(), CancellationToken.None);
        }

        #region IHitProvider

        /// <summary>
        /// Copies the start and end times unchanged and converts each download info of the matching
        /// layer to its facade form with ToExternal, keeping their order.
        /// </summary>
        private PlatelistsUpdateCompletedEventArgs BuildPlatelistsUpdateCompletedEventArgs(Common.Matching.PlatelistsUpdateCompletedEventArgs e)
        {
            var facadeInfos = new List<DownloadInfo>();
            e.DownloadInfos.ToList().ForEach(di => facadeInfos.Add(di.ToExternal()));
            return new PlatelistsUpdateCompletedEventArgs(e.StartDateTime, e.EndDateTime, facadeInfos);
        }

        /// <summary>
        /// With no subscriber attached, the event args are queued in
        /// m_platelistsUpdateCompletedCache instead of being dropped.
        /// </summary>
        private void RaiseOrCachePlateListsUpdateCompleted(PlatelistsUpdateCompletedEventArgs eventArgs)
        {
            if (PlateListsUpdateCompleted != null)
            {
                PlateListsUpdateCompleted(this, eventArgs);
            }
            else
            {
                m_platelistsUpdateCompletedCache.Enqueue(eventArgs);
            }
        }

        #endregion

        #region IHitProvider

        /// <summary>
        /// Returns without doing anything when there is no database provider. It throws when the
        /// hit cannot be loaded or has an unexpected type, posting the error to the message manager
        /// first. read2 values are only used for overtime and permit hits.
        /// </summary>
        public void EditHit(Common.Facades.Hit hit, string read1PlateNumber, string read1PlateState, string read2PlateNumber, string read2PlateState)
        {
            if (DatabaseProvider == null)
                return;
            // ToInternal resolves the facade hit through the database and unit providers; a null
            // result means the hit could not be loaded, which is reported and thrown.
            var internalHit = hit.ToInternal(DatabaseProvider, UnitProvider);
            if (internalHit == null)
            {
                string error = "Could not load hit with id = " + hit.Id;
                m_messageManager.PostError("PatrollerBusinessLogic::EditHitPlate", error);
                throw new Exception(error);
            }

            // Both vehicles get new image ids before any branch runs. UpdateVehicleImages ignores
            // a null vehicle, so a hotlist hit without an overtime vehicle passes through here.
            UpdateVehicleImages(internalHit.Vehicle);
            UpdateVehicleImages(internalHit.VehicleOvertime);

            switch (internalHit.HitType)
            {
                case HitType.Hotlist:
                // Falls through to the hotlist handling, so a vehicle description hit is edited
                // exactly like a plate hit.
                case HitType.VehicleDescription: // hit type can be updated from description to plate

                    // if match is plate or mmi read, update read plate number and plate state
                    if (SupportsMLPI)
                    {
                        // Only the first read of the facade hit is edited; when it is null, the
                        // multi-plate branch changes nothing.
                        if (hit.Reads[0] != null)
                        {
                            // DeleteAndCreateNewRead and the hit deletion below are each queued
                            // separately on the thread pool, so this code does not fix the order
                            // in which they run relative to each other or to ResolveHit.
                            DeleteAndCreateNewRead(hit.Reads[0], read1PlateNumber, read1PlateState);

                            void deleteHit(object a) => DatabaseInterop.DeleteHitByGuid(hit.Id);
                            ThreadPool.QueueUserWorkItem(deleteHit);

                            m_messageManager.PostInfo("Mlpi", $"A hit has been deleted following a plate editing. Hit id : {hit.Id}, Plate number : {hit.Reads[0].PlateNumber}, Plate state : {hit.PlateState}");
                            GetFormManager<HotlistHitFormManager>().ResolveHit(internalHit, UserActionType.PlateEdited);
                        }
                    }
                    else
                    {
                        // For single-plate units, the hit is not deleted; the edit is logged,
                        // recorded as a reject reason and applied to the primary vehicle's read.
                        LogHitGeneration(hit, UserActionType.PlateEdited);

                        // Example: "ABC123" and "QC" give the reason "ABC123 (QC)". With only
                        // "ABC123" the reason is "ABC123", and with an empty number it is the
                        // state on its own.
                        if (!string.IsNullOrEmpty(read1PlateNumber) && !string.IsNullOrEmpty(read1PlateState))
                        {
                            GetFormManager<HotlistHitFormManager>().AddRejectReasonPlateEditedAttribute(internalHit, $"{read1PlateNumber} ({read1PlateState})");
                        }
                        else
                        {
                            GetFormManager<HotlistHitFormManager>().AddRejectReasonPlateEditedAttribute(internalHit, string.IsNullOrEmpty(read1PlateNumber) ? read1PlateState : read1PlateNumber);
                        }

                        // Only the primary vehicle is updated for these hit types;
                        // read2PlateNumber and read2PlateState are ignored.
                        UpdateRead(internalHit.Vehicle, read1PlateNumber, read1PlateState);
                        Log(internalHit.Vehicle, read1PlateNumber, read1PlateState);
                    }
                    break;

                case HitType.Overtime:
                    // Throws unless both the overtime vehicle and the primary vehicle are present,
                    // since read 1 maps to VehicleOvertime and read 2 maps to Vehicle.
                    MakeSureHitHas2Vehicles(internalHit);
                    
                    // Example: with VehicleOvertime at "ABC123"/"QC", the arguments ("", null)
                    // give false, while ("", "ON") give true because of the state alone.
                    var updateReadOne = HasChanged(internalHit.VehicleOvertime, read1PlateNumber, read1PlateState);
                    var updateReadTwo = HasChanged(internalHit.Vehicle, read2PlateNumber, read2PlateState);

                    // The reject reason is added even when neither read has changed.
                    GetFormManager<HotlistHitFormManager>().AddRejectReasonAttribute(internalHit, "Plate edited");

                    // When both reads change, UpdateReads removes both from the hit provider
                    // before updating either vehicle.
                    if (updateReadOne && updateReadTwo)
                    {
                        UpdateReads(internalHit.VehicleOvertime, read1PlateNumber, read1PlateState, internalHit.Vehicle, read2PlateNumber, read2PlateState);
                    }
                    else if (updateReadOne)
                    {
                        UpdateRead(internalHit.VehicleOvertime, read1PlateNumber, read1PlateState);
                    }
                    else if (updateReadTwo)
                    {
                        UpdateRead(internalHit.Vehicle, read2PlateNumber, read2PlateState);
                    }
                    break;

                case HitType.Permit:
                    MakeSureHitHas2Vehicles(internalHit);
                    var updateReadOnePermit = HasChanged(internalHit.VehicleOvertime, read1PlateNumber, read1PlateState);
                    var updateReadTwoPermit = HasChanged(internalHit.Vehicle, read2PlateNumber, read2PlateState);

                    GetFormManager<HotlistHitFormManager>().AddRejectReasonAttribute(internalHit, "Plate edited");

                    // Each changed read is updated on its own, and that vehicle's permit id
                    // attribute is deleted after its plate is updated.
                    if (updateReadOnePermit)
                    {
                        UpdateRead(internalHit.VehicleOvertime, read1PlateNumber, read1PlateState);

                        // remove permit ID from the vehicle attribute if it exists.  
                        DatabaseProvider?.DeletePermitIdAttribute(internalHit.VehicleOvertime);
                    }

                    if (updateReadTwoPermit)
                    {
                        UpdateRead(internalHit.Vehicle, read2PlateNumber, read2PlateState);
                        DatabaseProvider?.DeletePermitIdAttribute(internalHit.Vehicle);
                    }
                    break;    
                // Any other hit type is reported and thrown. By this point the vehicle images have
                // already been given new ids.
                default:
                    string error = "Unexpected hit type = " + internalHit.HitType;
                    m_messageManager.PostError("PatrollerBusinessLogic::EditHitPlate", error);
                    throw new Exception(error);
            }
        }

        #region IHitProvider

        /// <summary>
        /// This method and UpdatePlateState throw on every call; plate changes go through EditHit
        /// instead.
        /// </summary>
        public void UpdatePlateNumber(Guid readId, string plateNumber)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        public void UpdatePlateState(Guid readId, string plateState)
        {
            throw new Exception("Implementation needed for IHitProvider. Should not be used.");
        }

        #endregion

        /// <summary>
        /// An empty or null plate number counts as no requested change to the number. A state is
        /// compared whenever it is not null, so an empty state differs from a stored "QC". Both
        /// comparisons use string.Equals, which is ordinal and case-sensitive.
        /// </summary>
        private static bool HasChanged(Vehicle vehicle, string plateNumber, string plateState)
        {
            return (!string.IsNullOrEmpty(plateNumber) && !vehicle.PlateNumber.Equals(plateNumber)) || (plateState != null && !vehicle.State.Equals(plateState));
        }

        /// <summary>
        /// The checks run in order (hit, then overtime vehicle, then vehicle), and each failure is
        /// posted to the message manager before the exception is thrown.
        /// </summary>
        private void MakeSureHitHas2Vehicles(Hit hit)
        {
            if (hit == null)
            {
                m_messageManager.PostError("PatrollerBusinessLogic::MakeSureHitHas2Vehicles()", "Hit is null");
                throw new Exception("Hit is null");
            }

            if (hit.VehicleOvertime == null)
            {
                m_messageManager.PostError("PatrollerBusinessLogic::MakeSureHitHas2Vehicles()", "Hit overtime vehicle is null");
                throw new Exception("Hit overtime vehicle is null");
            }

            if (hit.Vehicle == null)
            {
                m_messageManager.PostError("PatrollerBusinessLogic::MakeSureHitHas2Vehicles()", "Hit vehicle is null");
                throw new Exception("Hit vehicle is null");
            }
        }

        /// <summary>
        /// Returns early when there is no vehicle provider or the vehicle cannot be resolved. A
        /// read with the default LifeStatus is converted from the facade; any other read is loaded
        /// from the database by its id.
        /// </summary>
        private void DeleteAndCreateNewRead(Read read, string plateNumber, string plateState)
        {
            if (VehicleProvider == null)
                return;
            var vehicle = read.LifeStatus == default(LifeStatus) ? read.ToInternal(DatabaseProvider, UnitProvider) : DatabaseProvider.ReadVehicle(read.Id);
            if (vehicle == null)
                return;
            // Runs on a thread-pool thread. It removes the read from the hit provider, adjusts the
            // read counter, deletes the read from the database and from ReadsManager, fires
            // ReadDeleted, and only then hands the vehicle and the new plate to the vehicle
            // provider.
            void deleteReadAndCreateNewRead(object a)
            {
                HitProvider.RemoveRead(vehicle.VehicleId);

                //NOTE: Remove counter for multiplate only since other plate directly has a reference to the zone. 
                if (SupportsMLPI && !string.IsNullOrEmpty(vehicle.PolygonFullName) && !string.IsNullOrEmpty(vehicle.ZoneFullName))
                {
                    m_readCounter.StepCountDown(vehicle.ZoneGuid, vehicle.PolygonGuid);
                }

                DatabaseInterop.DeleteReadByGuid(read.Id);
                ReadsManager.RemoveRead(read.Id);
                EventLauncher.Fire(ReadDeleted, this,
                                       new ReadDeletedEventArgs(new LightRead(new PatrollerBusinessLogicRead(vehicle, m_messageManager))));
                VehicleProvider.UpdateVehicle(vehicle, plateNumber, plateState);
            }
            ThreadPool.QueueUserWorkItem(deleteReadAndCreateNewRead);
        }

        /// <summary>
        /// Collects old/new pairs only for the fields that differ. The comparison uses !=, so a
        /// null value and an empty string count as different.
        /// </summary>
        private void Log(Vehicle vehicle, string plateNumber, string plateState)
        {
            var parms = new Dictionary<string, string>();
            if (vehicle.PlateNumber != plateNumber)
            {
                parms.Add("OldPlateNumber", vehicle.PlateNumber);
                parms.Add("NewPlateNumber", plateNumber);
            }

            if (vehicle.State != plateState)
            {
                parms.Add("OldPlateState", vehicle.State);
                parms.Add("NewPlateState", plateState);
            }
        }

        /// <summary>
        /// Updates the read's plate number and plate state.
        /// </summary>
        /// <param name="vehicle"> The read.</param>
        /// <param name="plateNumber"> The plate number.</param>
        /// <param name="plateState"> The plate state.</param>
        private void UpdateRead(Vehicle vehicle, string plateNumber, string plateState)
        {
            // Checks for a shared read and removes the read from the hit provider before the
            // vehicle provider applies the new plate number and state.
            if (VehicleProvider == null)
                return;
            vehicle.CheckForSharedRead();
            HitProvider.RemoveRead(vehicle.VehicleId);
            VehicleProvider.UpdateVehicle(vehicle, plateNumber, plateState);
        }

        /// <summary>
        /// Updates the reads' plate numbers and plate states.
        /// </summary>
        /// <param name="vehicle1"> Read 1.</param>
        /// <param name="plateNumber1"> Read 1 plate number.</param>
        /// <param name="plateState1"> Read 1 plate state.</param>
        /// <param name="vehicle2"> Read 2.</param>
        /// <param name="plateNumber2"> Read 2 plate number.</param>
        /// <param name="plateState2"> Read 2 plate state.</param>
        private void UpdateReads(Vehicle vehicle1, string plateNumber1, string plateState1, Vehicle vehicle2, string plateNumber2, string plateState2)
        {
            // Both shared-read checks and both hit-provider removals happen before either vehicle
            // is updated.
            if (VehicleProvider == null)
                return;
            vehicle1.CheckForSharedRead();
            vehicle2.CheckForSharedRead();
            HitProvider.RemoveRead(vehicle1.VehicleId);
            HitProvider.RemoveRead(vehicle2.VehicleId);
            VehicleProvider.UpdateVehicle(vehicle1, plateNumber1, plateState1);
            VehicleProvider.UpdateVehicle(vehicle2, plateNumber2, plateState2);
        }

        /// <summary>
        /// Updates the reads images.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <remarks>
        /// This code is called because, in multi-plate scenarios, it's possible
        /// that the client context image and the Plate reader camera view image have the same GUID.
        /// Because we need these to be unique, we generate a new GUID.
        /// </remarks>
        private void UpdateVehicleImages(Vehicle vehicle)
        {
            if (vehicle == null || DatabaseProvider == null)
                return;
            //Load image, if needed.
            if (vehicle.LprImage == null)
            {
                vehicle.LprImage = DatabaseProvider.ReadVehicleImage(vehicle.VehicleId, ImagePurposeType.LPR);
            }
            if (vehicle.LprImage != null)
            {
                vehicle.LprImage.ImageId = Guid.NewGuid();
            }

            if (vehicle.ContextImage == null)
            {
                vehicle.ContextImage = DatabaseProvider.ReadVehicleImage(vehicle.VehicleId, ImagePurposeType.Context);
            }
            if (vehicle.ContextImage != null)
            {
                vehicle.ContextImage.ImageId = Guid.NewGuid();
            }
            // The unit state attached to the vehicle also gets a fresh id, alongside the two
            // images.
            if (vehicle.UnitState != null)
            {
                vehicle.UnitState.UnitStateId = Guid.NewGuid();
            }
        }

        #endregion

        #region Overtime Zone Helpers

        /// <summary>
        /// All three autoselect getters return false before initialization. Their setters do
        /// nothing unless the class is initialized and that module is active, so setting the value
        /// on an inactive module is silently ignored.
        /// </summary>
        public bool AutoselectEnabledOvertime
        {
            get => IsInitialized && ZoneProvider.OvertimeState.IsAutoselectActive;
            set
            {
                if (IsInitialized && ZoneProvider.OvertimeState.IsModuleActive)
                {
                    ZoneProvider.OvertimeState.IsAutoselectActive = value;
                }
            }
        }

        public bool AutoselectEnabledPermit
        {
            get => IsInitialized && ZoneProvider.PermitState.IsAutoselectActive;
            set
            {
                if (IsInitialized && ZoneProvider.PermitState.IsModuleActive)
                {
                    ZoneProvider.PermitState.IsAutoselectActive = value;
                }
            }
        }

        public bool AutoselectEnabledZone
        {
            get => IsInitialized && ZoneProvider.ZoneState.IsAutoselectActive;
            set
            {
                if (IsInitialized && ZoneProvider.ZoneState.IsModuleActive)
                {
                    ZoneProvider.ZoneState.IsAutoselectActive = value;
                }
            }
        }

        /// <summary>
        /// The setter looks up the zone whose UniqueId matches among ZoneProvider.Zones. A null
        /// value or an unknown id forces the current overtime to null rather than leaving it
        /// unchanged.
        /// </summary>
        public Zone CurrentOvertime
        {
            get => IsInitialized ? ZoneProvider.OvertimeState.CurrentOvertime.ToExternal() : null;
            set
            {
                if (!IsInitialized)
                    return;
                Common.Entities.Zone overtime = null;
                if (ZoneProvider != null && ZoneProvider.Zones != null && value != null)
                {
                    overtime = ZoneProvider.Zones.Where(z => z.UniqueId == value.UniqueId).FirstOrDefault();
                }
                ZoneProvider.OvertimeState.ForceCurrentOvertime(overtime);
            }
        }

        /// <summary>
        /// Unlike CurrentOvertime, the setter does not look up an existing permit; it builds a new
        /// entity carrying only the name and unique id of the value, or forces null.
        /// </summary>
        public Permit CurrentPermit
        {
            get => IsInitialized ? ZoneProvider.PermitState.CurrentPermit.ToExternal(this) : null;
            set
            {
                if (!IsInitialized)
                    return;
                ZoneProvider.PermitState.ForceCurrentPermit(value != null ? new Common.Entities.Permit() { Name = value.Name, UniqueId = value.UniqueId } : (Common.Entities.Permit)null);
            }
        }

        /// <summary>
        /// Both hotlist properties return null rather than an empty sequence before initialization,
        /// and the conversion to the facade type runs lazily each time the result is enumerated.
        /// </summary>
        public IEnumerable<Hotlist> SelectableHotlists => IsInitialized ? m_hitManager.FindSelectableHotList().Select(hotlist => hotlist.ToExternal(this)) : null;

        public IEnumerable<Hotlist> SelectedHotlists => IsInitialized ? m_hitManager.FindSelectedHotList().Select(hotlist => hotlist.ToExternal(this)) : null;

        /// <summary>
        /// Gated on ZoneProvider being present rather than on IsInitialized. The setter matches by
        /// UniqueId among the sorted polygons, and a null or unmatched value forces the current
        /// polygon to null.
        /// </summary>
        public PatrollerNamedPolygon2D CurrentZone
        {
            get
            {
                if (ZoneProvider == null)
                    return null;
                return ZoneProvider.ZoneState.CurrentPolygon.ToExternal(this);
            }
            set
            {
                if (ZoneProvider == null)
                    return;
                NamedPolygon2D poly = null;
                if (value != null)
                {
                    poly = ZoneProvider.ZoneState.GetSortedPolygons().FirstOrDefault(p => p.UniqueId == value.UniqueId);
                }
                ZoneProvider.ZoneState.ForceCurrentPolygon(poly);
            }
        }

        public event EventHandler InOvertimesChanged;

        public event EventHandler InPermitsChanged;

        public event EventHandler InZonesChanged;

        public event Action<bool> OvertimesAutoSelectChanged;

        public event EventHandler OvertimeZoneChanged;

        public event EventHandler PermitChanged;

        public event Action<bool> PermitsAutoSelectChanged;

        public event EventHandler PolygonChanged;

        public event Action<bool> ZonesAutoSelectChanged;

        /// <summary>
        /// Each handler copies the event to a local before invoking it and drops the provider's
        /// arguments, raising its event with this as sender and EventArgs.Empty; the
        /// Action&lt;bool&gt; events pass only the autoselect flag.
        /// </summary>
        private void OnInOvertimesChanged(IOvertimeState overtimeState, IEnumerable<Common.Entities.Zone> enumerable)
        {
            var eventHandler = InOvertimesChanged;
            eventHandler?.Invoke(this, EventArgs.Empty);
        }

        private void OnInPermitsChanged(IPermitState permitState, IEnumerable<Common.Entities.Permit> enumerable)
        {
            var eventHandler = InPermitsChanged;
            eventHandler?.Invoke(this, EventArgs.Empty);
        }

        private void OnInPolygonsChangedZone(IZoneState zoneState, IEnumerable<NamedPolygon2D> namedPolygon2Ds)
        {
            var eventHandler = InZonesChanged;
            eventHandler?.Invoke(this, EventArgs.Empty);
        }

        private void OnOvertimesAutoSelectChanged(bool isAutoselectActive)
        {
            Action<bool> eventHandler = OvertimesAutoSelectChanged;
            eventHandler?.Invoke(isAutoselectActive);
        }

        private void OnOvertimeZoneChanged(object sender, ZoneChangedEventArgs zoneChangedEventArgs)
        {
            EventHandler zoneChanged = OvertimeZoneChanged;
            zoneChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnPermitChanged(object sender, EventArgs e)
        {
            var eventHandler = PermitChanged;
            eventHandler?.Invoke(this, EventArgs.Empty);
        }

        private void OnPermitsAutoSelectChanged(bool isAutoselectActive)
        {
            Action<bool> eventHandler = PermitsAutoSelectChanged;
            eventHandler?.Invoke(isAutoselectActive);
        }

        private void OnPolygonChanged(object sender, PolygonChangedEventArgs polygonChangedEventArgs)
        {
            var eventHandler = PolygonChanged;
            eventHandler?.Invoke(this, EventArgs.Empty);
        }

        private void OnZonesAutoSelectChanged(bool isAutoselectActive)
        {
            Action<bool> eventHandler = ZonesAutoSelectChanged;
            eventHandler?.Invoke(isAutoselectActive);
        }

        /// <summary>
        /// Concatenates zone, then overtime, then permit polygons, including each group only when
        /// its module is active. Before initialization it returns an empty list, never null.
        /// </summary>
        public List<PatrollerNamedPolygon2D> GetAllPolygons()
        {
            var result = new List<PatrollerNamedPolygon2D>();
            if (IsInitialized && ZoneProvider.ZoneState.IsModuleActive)
            {
                result.AddRange(ZoneProvider.ZoneState.GetPolygons().Select(poly => poly.ToExternal(this)));
            }
            if (IsInitialized && ZoneProvider.OvertimeState.IsModuleActive)
            {
                result.AddRange(ZoneProvider.OvertimeState.GetPolygons().Select(poly => poly.ToExternal(this)));
            }
            if (IsInitialized && ZoneProvider.PermitState.IsModuleActive)
            {
                result.AddRange(ZoneProvider.PermitState.GetPolygons().Select(poly => poly.ToExternal(this)));
            }
            return result;
        }

        /// <summary>
        /// Like the other GetIn* and GetSorted* methods, this returns an empty list, not null, when
        /// the class is not initialized or the module is inactive.
        /// </summary>
        public List<Zone> GetInOvertimes()
        {
            var result = new List<Zone>();
            if (IsInitialized && ZoneProvider.OvertimeState.IsModuleActive)
                result.AddRange(ZoneProvider.OvertimeState.InOvertimes.Select(overtime => overtime.ToExternal()));
            return result;
        }

        public List<Permit> GetInPermits()
        {
            var result = new List<Permit>();
            if (IsInitialized && ZoneProvider.PermitState.IsModuleActive)
                result.AddRange(ZoneProvider.PermitState.InPermits.Select(permit => permit.ToExternal(this))
                    );
            return result;
        }

        public List<PatrollerNamedPolygon2D> GetInZones()
        {
            var result = new List<PatrollerNamedPolygon2D>();
            if (IsInitialized && ZoneProvider.ZoneState.IsModuleActive)
                result.AddRange(ZoneProvider.ZoneState.InPolygons.Select(zone => zone.ToExternal(this))
                    );
            return result;
        }

        public List<Zone> GetSortedOvertimeZones()
        {
            var sortedOvertimes = new List<Zone>();
            if (IsInitialized && ZoneProvider.OvertimeState.IsModuleActive)
            {
                // The sorted overtimes are materialized with ToList before projection, and the
                // provider's sort order is kept in the result.
                var sortedVector = ZoneProvider.OvertimeState.GetSortedOvertimes().ToList();
                sortedOvertimes.AddRange(sortedVector.Select(overtime => overtime.ToExternal()));
            }
            return sortedOvertimes;
        }

        /// <summary>
        /// Keeps the provider's sort order and converts each permit with ToExternal(this).
        /// </summary>
        public List<Permit> GetSortedPermits()
        {
            var sortedPermits = new List<Permit>();
            if (IsInitialized && ZoneProvider.PermitState.IsModuleActive)
                sortedPermits.AddRange(ZoneProvider.PermitState.GetSortedPermits().Select(permit => permit.ToExternal(this))
                    );
            return sortedPermits;
        }
        #endregion
    }
}

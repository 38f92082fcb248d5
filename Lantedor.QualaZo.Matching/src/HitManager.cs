using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.LicensePlateManagement.Common.Xml;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Matching;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Matchers;
using Lantedor.QualaZo.Matching.Matchers.Overtime;
using Lantedor.QualaZo.Matching.Net;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.QualaZo.Matching.Timers;
using Hit = Lantedor.QualaZo.Matching.Entities.Hit;
using DownloadInfo = Lantedor.QualaZo.Common.Entities.DownloadInfo;
using LegacyHit = Lantedor.QualaZo.Common.Entities.Hit;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// The front of the matching engine. It keeps the plate lists (downloaded hotlists and permit
    /// lists, and the new wanted list of manual entries) up to date, matches each read against them
    /// through the matching handlers (hotlist, permit restriction, shared permit, overtime), orders
    /// the hits and hands them to its listeners as legacy hits.
    /// </summary>
    public sealed class HitManager : IHitManager, ISystemInfoProvider, IVehicleListener, IDisposable
    {
        private static readonly TimeSpan PartialTransferPeriod = TimeSpan.FromMinutes(1);

        private readonly HitManagerContext m_context;
        private readonly List<IHitListener> m_listeners = new List<IHitListener>();
        private readonly object m_listenersSyncRoot = new object();
        private readonly object m_updateSyncRoot = new object();
        private readonly PlateListManager m_plateListManager;
        private readonly UpdateController m_updateController;
        private readonly MatchersSettingsDownloader m_matchersSettingsDownloader;
        private readonly OvertimeMatcher m_overtimeMatcher;
        private readonly OvertimeManager m_overtimeManager;
        private MatchingHandlers m_matchingHandlers;
        private readonly NewWantedPlateList m_newWantedPlateList;
        private readonly TransferManager m_transferManager;
        private bool m_disposed;

        public HitManager(HitManagerContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (context.MatchingOptions == null)
            {
                throw new ArgumentException("No matching options have been specified in the HitManagerContext.", "context");
            }

            m_context = context;
            HotlistMatcherBuilder.UseSimpleMatcher = context.UseSimpleMatcher;
            if (context.FuzzyMatcherThreshold > 0)
            {
                HotlistMatcherBuilder.FuzzyMatcherThreshold = context.FuzzyMatcherThreshold;
            }

            m_matchersSettingsDownloader = new MatchersSettingsDownloader(context.PlateListDataProvider, context.UnitId);
            m_matchersSettingsDownloader.MatchersSettingsChanged += OnMatchersSettingsChanged;
            InitMatchersSettings(m_matchersSettingsDownloader.MatchersSettings);

            m_plateListManager = new PlateListManager();
            m_updateController = new UpdateController();

            m_overtimeMatcher = new OvertimeMatcher(context.ZoneManager, context.DatabaseProvider, context.MatchingOptions);
            m_overtimeManager = new OvertimeManager(context, m_overtimeMatcher, m_matchersSettingsDownloader.MatchersSettings.OvertimeMatcher);
            m_matchingHandlers = (context.MatcherHandlersBuilder ?? new MatcherHandlersBuilder(context.DatabaseProvider)).Build(context.MatchingOptions, m_overtimeMatcher);
            Add(m_matchingHandlers);

            m_newWantedPlateList = CreateNewWantedPlateList();
            m_plateListManager.Add(m_newWantedPlateList);

            m_transferManager = new TransferManager(context.PeriodicTransfer, PartialTransferPeriod);
            m_transferManager.Elapsed += OnTransferElapsed;
        }

        #region Events

        public event ProviderEventArgsDelegate<IHitProvider, HitChangedEventArgs> HitChanged;

        public event PermitFileParsedDelegate PermitFileParsed;

        public event EventHandler<VehicleProcessedEventArgs> ReadProcessed;

        /// <summary>Raised when the patroller's hotlist or permit settings change the matching.</summary>
        public event EventHandler HitSettingsChanged;

        public event EventHandler<DownloadInfoStatusChangedEventArgs> DownloadInfoChanged;

        /// <summary>Raised when plate-list files start being downloaded and parsed.</summary>
        public event EventHandler FileParsingStarted;

        public event EventHandler NewWantedAdded;

        /// <summary>Raised once the local plate lists have been loaded.</summary>
        public event EventHandler PlateListsPropertiesLoaded;

        public event EventHandler<Lantedor.QualaZo.Common.Matching.PlatelistsUpdateCompletedEventArgs> PlateListsUpdateCompleted;

        #endregion

        #region Properties

        public LegacyHit Hit { get; private set; }

        public bool AllowMultipleHitsInARow
        {
            get { return m_context.MatchingOptions.AllowConsecutiveHotlistHits; }
        }

        public bool UseOvertime
        {
            get { return m_context.MatchingOptions.UseOvertime; }
        }

        public bool UsePermit
        {
            get { return m_context.MatchingOptions.UsePermits; }
        }

        public bool FirstFileTransferSinceLogon { get; set; }

        public bool IsInitialized { get; private set; }

        /// <summary>True once every downloaded list has a matcher ready.</summary>
        public bool ArePlateListsLoaded
        {
            get { return IsInitialized && m_plateListManager.PlateLists.All(pl => pl.HasMatcher || pl.LastParsingSucceeded == false); }
        }

        public IEnumerable<PlateList> PlateLists
        {
            get { return m_plateListManager.PlateLists; }
        }

        public Guid NewWantedPlateListGuid
        {
            get { return Constants.NewWantedPlateListGuid; }
        }

        #endregion

        #region Lifecycle

        public void Add(IHitListener listener)
        {
            lock (m_listenersSyncRoot)
            {
                if (!m_listeners.Contains(listener))
                {
                    m_listeners.Add(listener);
                }
            }
        }

        public void Remove(IHitListener listener)
        {
            lock (m_listenersSyncRoot)
            {
                m_listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Loads the manual entries and the plate lists found on disk, joins the overtime manager to
        /// the zones, then starts the periodic transfers (and a first one when connected).
        /// </summary>
        public void Initialize(bool isConnected, IZoneProvider zoneProvider, EventHub<IZoneProvider, IZoneListener> zoneHub)
        {
            if (IsInitialized)
            {
                return;
            }

            LoadManualHotlistEntries();

            if (UseOvertime && zoneProvider != null && zoneHub != null)
            {
                m_overtimeManager.SetZoneProvider(zoneProvider, zoneHub);
            }

            var localVersions = new LocalPlateListFinder(LocalFilePathBuilder.LocalDirectory).FindLocalPlateListsVersions(m_context.MatchingOptions).ToList();
            UpdatePlateLists(localVersions, true);
            IsInitialized = true;
            RaiseEvent(PlateListsPropertiesLoaded);

            FirstFileTransferSinceLogon = true;
            m_transferManager.Start();
            if (isConnected || m_context.IsStandalone)
            {
                TriggerPlateListDiscovery();
            }
        }

        public void HandleProviderConnectivityChange(bool isConnected)
        {
            if (isConnected)
            {
                m_transferManager.Resume();
                TriggerPlateListDiscovery();
            }
            else
            {
                m_transferManager.Pause();
            }
        }

        /// <summary>Asks the plate-list provider for new versions, in the background.</summary>
        public void TriggerPlateListDiscovery()
        {
            Task.Run(() => DiscoverPlateLists(false));
        }

        public void UpdatePatrollerSettings(HotlistSettingsXml hotlistSettings, PermitSettingsXml permitSettings, TimeSpan? duplicateHotlistDelay)
        {
            if (hotlistSettings != null)
            {
                m_context.HotlistSettings = hotlistSettings;
                m_newWantedPlateList.RemoveUnusedAttributes(hotlistSettings);
            }

            var builder = m_context.MatcherHandlersBuilder;
            if (duplicateHotlistDelay.HasValue && builder != null && builder.DuplicateHitDelay != duplicateHotlistDelay.Value)
            {
                // The delay is given to the duplicate filters when they are built, so the handlers are rebuilt.
                builder.DuplicateHitDelay = duplicateHotlistDelay.Value;
                var previousHandlers = m_matchingHandlers;
                m_matchingHandlers = builder.Build(m_context.MatchingOptions, m_overtimeMatcher);
                Add(m_matchingHandlers);
                Remove(previousHandlers);
                previousHandlers.Dispose();
            }

            RaiseEvent(HitSettingsChanged);
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;
            m_transferManager.Elapsed -= OnTransferElapsed;
            m_transferManager.Dispose();
            m_matchersSettingsDownloader.MatchersSettingsChanged -= OnMatchersSettingsChanged;
            m_matchersSettingsDownloader.Dispose();
            m_matchingHandlers.Dispose();
            m_plateListManager.Dispose();
        }

        #endregion

        #region Matching

        /// <summary>
        /// Matches the read against the selected lists and raises each resulting hit, most relevant
        /// first, then ReadProcessed with the first hit (or none).
        /// </summary>
        public void CheckVehicleForHits(Vehicle pVehicle)
        {
            if (pVehicle == null)
            {
                return;
            }

            var plateLists = PlateListSelector.Find(m_plateListManager, pVehicle);
            var hits = HitScheduler.FilterAndOrderHits(m_matchingHandlers.FindHits(plateLists, pVehicle), pVehicle).ToList();

            LegacyHit firstHit = null;
            foreach (var hit in hits)
            {
                var legacyHit = hit.ToLegacyHit();
                if (legacyHit == null)
                {
                    continue;
                }

                firstHit = firstHit ?? legacyHit;
                RaiseHit(legacyHit);
            }

            if (m_context.EnableMatchingInfoLogs)
            {
                Logger.Matching.TraceEvent(TraceEventType.Information, 0, "Read {0} ({1}) matched {2} hit(s).", pVehicle.PlateNumber, pVehicle.VehicleId, hits.Count);
            }

            var handler = ReadProcessed;
            if (handler != null)
            {
                handler(this, new VehicleProcessedEventArgs(pVehicle, firstHit));
            }
        }

        /// <summary>
        /// Matches the reads of the look-back period again against the given hotlists, and raises the
        /// hits that are not among the current ones.
        /// </summary>
        public Task RematchAsync(IList<Guid> hotlists, IList<LegacyHit> currentHits, IProgress<MatchingProgressEventArgs> matchingProgress, CancellationToken ct)
        {
            return Task.Run(() =>
            {
                var options = m_context.MatchingOptions;
                var now = DateTime.Now;
                var readIds = m_context.DatabaseProvider.SearchVehicles(m_context.UnitId, false, now - options.PastReadMatchingMaxLookBack, now, null, null) ?? new List<Guid>();
                var plateLists = PlateListSelector.FindHotlists(m_plateListManager, hotlists);
                var reads = readIds.Select(id => m_context.DatabaseProvider.ReadVehicle(id)).Where(v => v != null).ToList();
                var knownHits = new HashSet<Tuple<Guid, string>>((currentHits ?? new List<LegacyHit>()).Select(h => Tuple.Create(h.Vehicle == null ? Guid.Empty : h.Vehicle.VehicleId, h.Vehicle == null ? null : h.Vehicle.PlateNumber)));

                var processed = 0;
                matchingProgress?.Report(new MatchingProgressEventArgs(processed, reads.Count));
                foreach (var hits in m_matchingHandlers.FindPastHits(plateLists, reads))
                {
                    ct.ThrowIfCancellationRequested();
                    var read = reads[processed];
                    foreach (var hit in HitScheduler.FilterAndOrderHits(hits, read))
                    {
                        var legacyHit = hit.ToLegacyHit();
                        if (legacyHit != null && !knownHits.Contains(Tuple.Create(read.VehicleId, read.PlateNumber)))
                        {
                            RaiseHit(legacyHit);
                        }
                    }

                    processed++;
                    matchingProgress?.Report(new MatchingProgressEventArgs(processed, reads.Count));
                }
            }, ct);
        }

        /// <summary>A read from the vehicle hub (the IMM adapter's reads, joined by the patroller) is matched.</summary>
        public void HandleVehicleChanged(IVehicleProvider source, VehicleChangedEventArgs e)
        {
            CheckVehicleForHits(e.Vehicle);
        }

        public void RegisterHit(LegacyHit legacyHit)
        {
            RaiseHit(legacyHit);
        }

        public void HandleVehicleFromDataSharing(Vehicle vehicle)
        {
            if (UseOvertime && vehicle != null)
            {
                m_overtimeManager.AddReadWithoutMatching(vehicle);
            }
        }

        /// <summary>After a plate edit, copies the attributes of the matching permit to the read.</summary>
        public void GetAttributesAfterEdit(Vehicle vehicle)
        {
            var plateLists = PlateListSelector.Find(m_plateListManager, vehicle);
            foreach (var plateList in plateLists.ActivePlateLists.Where(pl => pl.Identity.Type == PlateListType.PermitList))
            {
                var matchedPlate = plateList.FindPlate(vehicle).FirstOrDefault(mp => !(mp is NullMatchedPlate));
                if (matchedPlate != null && MatchedPlate.CopyAttributesToRead(matchedPlate, vehicle))
                {
                    return;
                }
            }
        }

        public void CheckForOvertimeAfterEdit(Vehicle vehicle, HitRecord hitRecord)
        {
            var hit = m_overtimeManager.CheckForOvertimeAfterEdit(vehicle, hitRecord);
            if (hit != null)
            {
                RaiseHit(hit);
            }
        }

        public void RejectViolation(Vehicle initialVehicle, Vehicle currentVehicle)
        {
            m_overtimeManager.RejectViolation(initialVehicle, currentVehicle);
        }

        public List<Guid> GetDueVehicles(DateTime timestamp, CancellationToken ct)
        {
            return m_overtimeManager.GetDueVehicles(timestamp, ct);
        }

        public Vehicle GetFirstMatchingVehicle(Vehicle read)
        {
            return m_overtimeManager.GetFirstMatchingVehicle(read);
        }

        public Vehicle GetLastSeenVehicle(Vehicle read)
        {
            return m_overtimeManager.GetLastSeenVehicle(read);
        }

        public void RemoveRead(Guid readId)
        {
            m_overtimeManager.RemoveRead(readId);
        }

        #endregion

        #region Plate lists

        public bool AddManualHotlistEntry(ManualHotlistEntry plateListEntry)
        {
            if (plateListEntry == null || plateListEntry.HotlistRecord == null)
            {
                return false;
            }

            if (!m_newWantedPlateList.AddPlateListRecord(plateListEntry.HotlistRecord))
            {
                return false;
            }

            RaiseEvent(NewWantedAdded);
            return true;
        }

        public void DeleteManualHotlistEntry(ManualHotlistEntry manualHotlistEntry)
        {
            if (manualHotlistEntry != null && manualHotlistEntry.HotlistRecord != null)
            {
                m_newWantedPlateList.DeletePlateListRecord(manualHotlistEntry.HotlistRecord);
            }
        }

        public List<DownloadInfo> DownloadInfo(bool includeCovert)
        {
            return m_plateListManager.PlateLists
                .Where(pl => pl.DownloadInfo != null && (includeCovert || !pl.DownloadInfo.IsCovert))
                .Select(pl => pl.DownloadInfo)
                .ToList();
        }

        public void SelectPlateList(PlateList plateList)
        {
            if (plateList != null)
            {
                m_plateListManager.Select(plateList);
            }
        }

        public void DeselectPlateList(PlateList plateList)
        {
            if (plateList != null)
            {
                m_plateListManager.Deselect(plateList);
            }
        }

        public bool IsPlateListSelected(PlateList plateList)
        {
            return m_plateListManager.IsPlateListActive(plateList);
        }

        /// <summary>The hotlists the user may select or deselect (all but the new wanted list).</summary>
        public IEnumerable<PlateList> FindSelectableHotList()
        {
            if (!m_context.MatchingOptions.IsUserSelectableHotlistEnabled)
            {
                return new List<PlateList>();
            }

            return PlateListSelector.FindHotlists(m_plateListManager).Where(pl => pl.Identity.Id != Constants.NewWantedPlateListGuid).ToList();
        }

        public IEnumerable<PlateList> FindSelectedHotList()
        {
            return PlateListSelector.FindActiveHotlists(m_plateListManager).Where(pl => pl.Identity.Id != Constants.NewWantedPlateListGuid).ToList();
        }

        public PlateListSchema GetPlateListProperties(Guid plateListId)
        {
            var plateList = m_plateListManager.Find(plateListId);
            return plateList == null ? null : plateList.Schema;
        }

        /// <summary>Mutes the given hotlists and unmutes the others.</summary>
        public void MutePlateLists(List<Guid> plateListIds)
        {
            foreach (var plateList in m_plateListManager.GetPlateLists(pl => pl.Identity.Type == PlateListType.HotList))
            {
                plateList.IsMuted = plateListIds != null && plateListIds.Contains(plateList.Identity.Id);
            }
        }

        /// <summary>Drops the plate list whose data file is at this path, and its files.</summary>
        public void DeletePlateList(string path)
        {
            var plateList = m_plateListManager.GetPlateLists(pl => string.Equals(LocalFilePathBuilder.BuildPlateListTextFilePath(pl.Version), path, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (plateList == null)
            {
                return;
            }

            m_plateListManager.Remove(plateList);
            plateList.DownloadInfoChanged -= OnPlateListDownloadInfoChanged;
            LocalFilePathBuilder.DeleteFiles(plateList.Version);
            var downloadInfo = plateList.DownloadInfo;
            plateList.Dispose();
            if (downloadInfo != null)
            {
                var handler = DownloadInfoChanged;
                if (handler != null)
                {
                    handler(this, new DownloadInfoStatusChangedEventArgs(ToFacade(downloadInfo)) { IsDeleted = true });
                }
            }
        }

        #endregion

        #region Private methods

        private NewWantedPlateList CreateNewWantedPlateList()
        {
            var version = new PlateListVersion(PlateListType.HotList, Constants.NewWantedPlateListGuid);
            var plateList = new NewWantedPlateList(version) { UnitId = m_context.UnitId };
            plateList.SetPlateListMatcher(PlateListMatcherBuilder.New(version, false), null);
            return plateList;
        }

        private void DiscoverPlateLists(bool includeOnlyModifiedLists)
        {
            try
            {
                if (m_context.PlateListProvider == null)
                {
                    return;
                }

                var versions = m_context.PlateListProvider.GetLatestPlateListVersions(includeOnlyModifiedLists, m_context.MatchingOptions);
                if (versions == null)
                {
                    return;
                }

                RaiseEvent(FileParsingStarted);
                UpdatePlateLists(versions, m_context.IsStandalone);
                FirstFileTransferSinceLogon = false;
            }
            catch (Exception e)
            {
                Logger.Matching.TraceEvent(TraceEventType.Error, 0, "Unable to update the plate lists: {0}", e.Message);
            }
        }

        /// <summary>
        /// Runs the update of each given version (download, parse, load) on its plate list, creating
        /// the lists not known yet.
        /// </summary>
        private void UpdatePlateLists(IList<PlateListVersion> versions, bool isLocalUpdate)
        {
            lock (m_updateSyncRoot)
            {
                var start = DateTime.Now;
                var updateContexts = new List<UpdateContext>();
                foreach (var version in versions)
                {
                    var plateList = m_plateListManager.Find(version.Id);
                    if (plateList == null)
                    {
                        plateList = new PlateList(version)
                        {
                            UnitId = m_context.UnitId,
                            MustSaveDecryptedPlateList = m_context.MustDecryptFile
                        };
                        plateList.DownloadInfoChanged += OnPlateListDownloadInfoChanged;
                        m_plateListManager.Add(plateList);
                    }

                    updateContexts.Add(new UpdateContext(plateList, version, isLocalUpdate)
                    {
                        DataProvider = m_context.PlateListDataProvider,
                        PlateListProvider = m_context.PlateListProvider
                    });
                }

                m_updateController.Update(updateContexts);

                var permitsUpdated = updateContexts.Any(c => c.LatestVersion.PlateListType == PlateListType.PermitList);
                var permitHandler = PermitFileParsed;
                if (permitsUpdated && permitHandler != null)
                {
                    permitHandler(null, true);
                }

                var completedHandler = PlateListsUpdateCompleted;
                if (completedHandler != null)
                {
                    completedHandler(this, new Lantedor.QualaZo.Common.Matching.PlatelistsUpdateCompletedEventArgs(start, DateTime.Now, DownloadInfo(true)));
                }
            }
        }

        private void LoadManualHotlistEntries()
        {
            var reader = m_context.ManualHotlistEntryReader;
            if (reader == null)
            {
                return;
            }

            foreach (var entryId in reader.SearchAllManualHotlistEntries() ?? new List<Guid>())
            {
                var entry = reader.ReadManualHotlistEntry(entryId);
                if (entry != null && entry.HotlistRecord != null)
                {
                    m_newWantedPlateList.AddPlateListRecord(entry.HotlistRecord);
                }
            }
        }

        private static void InitMatchersSettings(Lantedor.Matcher.Strategies.Simple.MatchersSettings settings)
        {
            PlateListMatcherBuilder.InitMatchersSettings(PlateListMatcherSettings.BuildHotListMatcherSettings(
                settings.HotlistMatcher.OcrEquivalences, settings.HotlistMatcher.PerLengthSimplifiedSettings));
            PlateListMatcherBuilder.InitMatchersSettings(PlateListMatcherSettings.BuildPermitListMatcherSettings(
                settings.PermitMatcher.OcrEquivalences, settings.PermitMatcher.PerLengthSimplifiedSettings));
            PlateListMatcherBuilder.InitMatchersSettings(PlateListMatcherSettings.BuildSearchListMatcherSettings(
                settings.VehicleMatcher.OcrEquivalences, settings.VehicleMatcher.PerLengthSimplifiedSettings));
            PlateListMatcherBuilder.InitMatchersSettings(PlateListMatcherSettings.BuildSharedPermitSearchListMatcherSettings(
                settings.SharedPermitMatcher.OcrEquivalences, settings.SharedPermitMatcher.PerLengthSimplifiedSettings));
        }

        private void OnMatchersSettingsChanged(object sender, EventArgs e)
        {
            // New settings are saved by the downloader and take effect at the next start.
            RaiseEvent(HitSettingsChanged);
        }

        private void OnPlateListDownloadInfoChanged(object sender, EventArgs e)
        {
            var plateList = (PlateList)sender;
            var handler = DownloadInfoChanged;
            if (handler != null && plateList.DownloadInfo != null)
            {
                handler(this, new DownloadInfoStatusChangedEventArgs(ToFacade(plateList.DownloadInfo)));
            }
        }

        private void OnTransferElapsed(object sender, ElapsedEventArgs e)
        {
            DiscoverPlateLists(e.IsPartial);
        }

        private void RaiseHit(LegacyHit legacyHit)
        {
            Hit = legacyHit;
            var e = new HitChangedEventArgs(legacyHit);
            var handler = HitChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            List<IHitListener> listeners;
            lock (m_listenersSyncRoot)
            {
                listeners = m_listeners.ToList();
            }

            foreach (var listener in listeners)
            {
                listener.HandleHitChanged(this, e);
            }
        }

        private static Lantedor.QualaZo.Common.Facades.DownloadInfo ToFacade(DownloadInfo downloadInfo)
        {
            return new Lantedor.QualaZo.Common.Facades.DownloadInfo
            {
                Category = downloadInfo.Category,
                Count = downloadInfo.Count,
                DeltaCounters = downloadInfo.DeltaCounters,
                PlateListId = downloadInfo.PlateListId,
                PlateListName = downloadInfo.PlateListName,
                LocalFilePath = downloadInfo.FilePath,
                HitType = downloadInfo.HitType,
                LastWriteTime = downloadInfo.LastWriteTime,
                SchemaFilePath = downloadInfo.SchemaFilePath,
                SourceLastModified = downloadInfo.SourceLastModified,
                Status = downloadInfo.Status,
                IsSimpleMatcherForced = downloadInfo.IsSimpleMatcherForced,
                PlateListUpdateType = downloadInfo.PlateListUpdateType,
                IsCovert = downloadInfo.IsCovert
            };
        }

        private void RaiseEvent(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}

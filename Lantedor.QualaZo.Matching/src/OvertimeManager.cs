using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Matchers.Overtime;
using Lantedor.Matcher.Strategies.Simple;
using Hit = Lantedor.QualaZo.Matching.Entities.Hit;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// Manages IZoneProvider and ReadsManager.
    /// </summary>
    internal sealed class OvertimeManager : IZoneListener
    {
        private readonly object m_overtimeReadsLoadedSyncRoot = new object();
        private readonly IDatabaseProvider m_databaseProvider;
        private readonly MatchingOptions m_matchingOptions;
        private readonly IOvertimeMatcher m_overtimeMatcher;

        private bool m_overtimeReadsLoaded;
        private IZoneProvider m_zoneProvider;

        /// <summary>
        /// All four dependencies are checked before any field is set, so a failed check leaves
        /// nothing half built.
        /// </summary>
        public OvertimeManager(HitManagerContext ctx, IOvertimeMatcher overtimeMatcher, ExtendedMatcherSettings matcherSettings)
        {
            if(overtimeMatcher == null)
                throw new NullReferenceException("overtimeMatcher");
            if(ctx.MatchingOptions == null)
                throw new NullReferenceException("No matching options have been specified in the HitManagerContext.");
            if(ctx.DatabaseProvider == null)
                throw new NullReferenceException("No database provider have been specified in the HitManagerContext.");
            if (matcherSettings == null)
                throw new NullReferenceException("No matcher settings have been specified.");

            m_overtimeMatcher = overtimeMatcher;
            m_matchingOptions = ctx.MatchingOptions;
            m_databaseProvider = ctx.DatabaseProvider;

            InitializeOvertimeMatcher(matcherSettings);
        }

        /// <summary>
        /// Check whether a modified (edited) read can be considered as a re-sighting.
        /// </summary>
        /// <param name="read">The initial vehicle read.</param>
        /// <param name="hitRecord">The hit record used to build the hit.</param>
        public Common.Entities.Hit CheckForOvertimeAfterEdit(Vehicle read, HitRecord hitRecord)
        {
            if (read == null)
                return null;

            // The lookup runs before the read is flagged as edited, so it uses the read as it was
            // before the flag changed.
            OvertimeHit overtimeHit = m_overtimeMatcher.FindOvertimeHit(read.VehicleId);
            
            read.IsEdited = true;
            
            // Returns null when the matcher has no overtime hit for this vehicle id.
            return overtimeHit?.ToLegacyHit(hitRecord);
        }

        public List<Guid> GetDueVehicles(DateTime timestamp, CancellationToken ct)
        {
            // With overtime off, an empty list is returned rather than null, so callers can
            // iterate without a check.
            if(m_matchingOptions.UseOvertime == false)
                return new List<Guid>();

            // Use the current overtime zone, otherwise the current polygon.
            var zone = new Guid();
            // With no provider, or with neither module active, the empty Guid is passed on as the
            // zone.
            if(m_zoneProvider != null)
            {
                // The overtime zone takes priority over the polygon; the polygon is used only when
                // no current overtime is set.
                if(m_zoneProvider.OvertimeState.IsModuleActive && m_zoneProvider.OvertimeState.CurrentOvertime != null)
                    zone = m_zoneProvider.OvertimeState.CurrentOvertime.UniqueId;
                else if(m_zoneProvider.ZoneState.IsModuleActive && m_zoneProvider.ZoneState.CurrentPolygon!=null)
                    zone = m_zoneProvider.ZoneState.CurrentPolygon.UniqueId;
            }

            return m_overtimeMatcher.GetDueVehicles(timestamp, zone, ct);
        }


        /// <summary>
        /// Looks for any instance of the read in the overtime matcher
        /// that would occur before the current read.
        /// </summary>
        /// <param name="read">The read.</param>
        /// <returns></returns>
        public Vehicle GetFirstMatchingVehicle(Vehicle read)
        {
            return m_matchingOptions.UseOvertime == false ? null : m_overtimeMatcher.GetFirstMatchingRead(read);
        }

        /// <summary>
        /// Looks for any instance of the read in the overtime matcher
        /// that would occur after the current read.
        /// </summary>
        /// <param name="read">The read.</param>
        /// <returns></returns>
        public Vehicle GetLastSeenVehicle(Vehicle read)
        {
            return m_matchingOptions.UseOvertime == false ? null : m_overtimeMatcher.GetLastSeenRead(read);
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public void HandlePermitChanged(object source, PermitChangedEventArgs e)
        {
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public void HandlePermitFileParsed(IZoneProvider source, bool isChanged)
        {
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public void HandlePolygonChanged(object source, PolygonChangedEventArgs e)
        {
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public void HandleZoneChanged(object source, ZoneChangedEventArgs e)
        {
        }

        /// <summary>
        /// Requests the reads from DB.
        /// </summary>
        public void HandleZoneFileParsed(object source, EventArgs e)
        {
            LoadReadsForOvertime();
        }

        /// <summary>
        /// Rejects a violation reusing the overtime dues and scanOriginalTimestamp on currentVehicle.
        /// </summary>
        /// <remarks>
        /// initialVehicle and currentVehicle are the same object unless the read was edited.
        /// </remarks>
        /// <param name="initialVehicle">The original read.</param>
        /// <param name="currentVehicle">The edited read.</param>
        public void RejectViolation(Vehicle initialVehicle, Vehicle currentVehicle)
        {
            m_overtimeMatcher.RejectViolation(initialVehicle, currentVehicle);
        }

        public void RemoveRead(Guid readId)
        {
            m_overtimeMatcher.RemoveRead(readId);
        }

        /// <summary>
        /// The listener is added to the hub only on the first call, so replacing the provider does
        /// not register twice.
        /// </summary>
        public void SetZoneProvider(IZoneProvider zoneProvider, EventHub<IZoneProvider, IZoneListener> zoneHub)
        {
            if(m_zoneProvider == null)
                zoneHub.Add(this);

            m_zoneProvider = zoneProvider;

            // Reads are loaded here only when zones are enabled; otherwise loading waits for
            // HandleZoneFileParsed.
            if(m_zoneProvider.ZoneEnabled)
                LoadReadsForOvertime();
        }

        private void InitializeOvertimeMatcher(ExtendedMatcherSettings matcherSettings)
        {
            m_overtimeMatcher.SetMatcherSettings(
                matcherSettings.OcrEquivalences, 
                matcherSettings.PerLengthSimplifiedSettings, 
                matcherSettings.NbCommonLength,
                matcherSettings.NbContiguousLength);
        }

        /// <summary>
        /// If overtimes are handled, retrieve the information from Overtime module
        /// and requests the reads from DB with the number of hours to retrieve the reads in.
        ///
        /// If normal scenario, load all the reads without overtime on.
        /// </summary>
        private void LoadReadsForOvertime()
        {
            // The flag and this lock make loading run at most once, even if zone parsing and
            // SetZoneProvider race.
            lock(m_overtimeReadsLoadedSyncRoot)
            {
                if(m_overtimeReadsLoaded)
                    return;
                if(m_zoneProvider == null)
                    return;

                var longTermZone = m_zoneProvider.GetPreferredLongTermOvertimeZone();

                if(longTermZone != null)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Information, 0,
                        "Loading Long Term Overtime reads (if any) into the matcher for zone '" +
                                                longTermZone.Name + "'.");

                    // The extra day covers the partial current day. For example, with 3 days at
                    // 14:00 the start is midnight four days back, so the window is 110 hours.
                    var loadReadFromDate = DateTime.Today.AddDays(-(longTermZone.LongTermOvertimeInDays + 1));
                    int loadWindowHours = (int)(DateTime.Now - loadReadFromDate).TotalHours;
                    
                    // Long Term Overtime is only supporting a certain number of hours. We will load only those.
                    m_overtimeMatcher.LoadReadsFromLongTermZone(loadWindowHours, longTermZone.Name);
            
                    // Long Term Overtime already loaded the reads. We also need to load any non Long Term overtime reads.
                    m_overtimeMatcher.LoadReads((int)m_matchingOptions.OvertimePersistence.TotalHours, true);
                }
                else
                {
                    // No Long Term Overtime. We can load all the reads.
                    m_overtimeMatcher.LoadReads((int)m_matchingOptions.OvertimePersistence.TotalHours, false);
                }

                // Set only after both loads return; if a load throws, a later call tries again.
                m_overtimeReadsLoaded = true;
            }
        }

        /// <summary>
        /// Adds a read for overtime matching, without finding any match
        /// </summary>
        /// <param name="vehicle">read to add</param>
        public void AddReadWithoutMatching(Vehicle vehicle)
        {
            Guard.ArgumentNotNull(vehicle, "currentVehicle");
            m_overtimeMatcher.AddReadWithoutMatching(vehicle);
        }
    }
}

/*
 * Checks pay-by-plate permits and hits against a plugin reached through a WCF proxy. When a permit
 * or a permit-restricted zone becomes current, it asks the plugin whether that permit uses
 * pay-by-plate and can request a plate data update, tracking in the current LicensePlateContainer
 * the lists still waiting to download. When a hit is accepted under such a permit,
 * ConfirmHitValidity makes a last chance lookup, stores the outcome per plate key and per hit id,
 * and drives popups. OnHitStatusDisplayed later reads that plate status and m_enforceEnabled to
 * set the hit's message and whether it can be enforced. The hit and event handlers that do work
 * return early when pay-by-plate is off, and proxy calls block until they return.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Documents;

using QualaZo.Mobile.ServerContext;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.PayByPlateService;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.Diagnostics.Logging;

using DownloadInfoStatusChangedEventArgs = Lantedor.QualaZo.Common.Facades.DownloadInfoStatusChangedEventArgs;
using HitType = Lantedor.QualaZo.Common.Entities.HitType;
using LastChanceLookupResult = Lantedor.QualaZo.Patroller.Core.PayByPlateService.LastChanceLookupResult;
using PlateStatus = Lantedor.QualaZo.Common.Enumerations.PlateStatus;

#endregion Using Directives

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    /// <summary>
    /// Implementation of PBP client logic. This assumes that patroller is a client of
    /// a PBP plugin hosted in MobileServer over a WCF endpoint.
    /// </summary>
    public class PayByPlateInternalContext : BaseContext, IPayByPlateService
    {
        #region Fields

        /// <summary>
        /// Created per instance in the constructor and disposed in Dispose(bool), after which it
        /// must not be used.
        /// </summary>
        private readonly ILogger m_logger;

        /// <summary>
        /// Lists plate keys and associated status. This is used to filter out repeat hits.
        /// HitValidationCache provides the source of truth for the process to follow.
        /// </summary>
        private readonly PlateStatusCache m_plateStatusCache = new PlateStatusCache();

        /// <summary>
        /// Lists hit IDs and known validity. This is used to avoid lookup-lookup-blow.
        /// </summary>
        private readonly HitValidationCache m_hitValidationCache = new HitValidationCache();

        /// <summary>
        /// Container for the current permit or permit-restricted zone. It is replaced on each
        /// permit or restricting zone change and is null when no permit is selected. Its
        /// PermitsWaitingOnUpdate holds the plate list names that a sync scheduled and that have
        /// not yet been reported as downloaded.
        /// </summary>
        private LicensePlateContainer m_currentPlateContainer;
        /// <summary>
        /// m_enforceEnabled is reset to true on each accepted hit and may be cleared by the lookup.
        /// m_isHitValid starts true and is cleared only by a HitInvalid lookup result.
        /// m_isUsingPayByPlatePermit is cleared on each permit or zone change and set again by
        /// verification or sync.
        /// </summary>
        private bool m_enforceEnabled, m_isDisposed,  m_isHitValid = true, m_isUsingPayByPlatePermit;

        /// <summary>
        /// Null when pay-by-plate is off or no service URI is configured at construction. In that
        /// case only Dispose checks it for null.
        /// </summary>
        private PayByPlateServerPluginProxy m_pluginProxy;
        /// <summary>
        /// Shows and closes the info, wait and error popups for validation and sync. Its dispatcher
        /// is also handed to FlowDocumentBuilder in the constructor.
        /// </summary>
        private InformationPopupManager m_popupManager;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Read from the setting on each access, so it follows configuration changes without
        /// recreating the context.
        /// </summary>
        public override bool IsActive
        {
            get { return PayByPlateSettings.UsePayByPlate; }
        }

        public override bool DisplayHitAcceptReasons
        {
            get { return true; } // Always in PBP mode.
        }

        /// <summary>
        /// Whether the last displayed hit is valid for enforcing, according to PBP.
        /// </summary>
        public override bool IsHitValid
        {
            get { return m_isHitValid; }
        }

        /// <summary>
        /// Indicates if the currently selected permit has PBP activated. (We are using PBP permit)
        /// </summary>
        public bool IsPayByPlatePermitSelected
        {
            get { return m_isUsingPayByPlatePermit; }
        }

        /// <summary>
        /// True only when a container exists and at least one of its plate lists is still waiting
        /// for download. HandleDownloadInfoStatusChanged relies on this to know the container is
        /// non-null.
        /// </summary>
        private bool UpdatePending
        {
            get
            {
                return m_currentPlateContainer != null && m_currentPlateContainer.PermitsWaitingOnUpdate.Count > 0;
            }
        }

        #endregion Properties

        #region Construction & startup

        /// <summary>
        /// Initializes a new instance of the <see cref="PayByPlateInternalContext"/> class.
        /// </summary>
        public PayByPlateInternalContext()
        {
            m_logger = GlobalLogManager.CreateInstanceLogger(this);
            m_popupManager = new InformationPopupManager();
            // Set before any popup content is built, so flow documents are created on the popup
            // manager's dispatcher.
            FlowDocumentBuilder.Dispatcher = m_popupManager.Dispatcher;
            m_enforceEnabled = true;

            if (PayByPlateSettings.UsePayByPlate)
            {
                // The proxy is created only when this list is non-null and non-empty. Each URI
                // becomes one endpoint address handed to the proxy.
                var urilist = PayByPlateSettings.GetServiceUris();

                if (urilist != null && urilist.Count > 0)
                {
                    var endpoints = urilist.Select(uri => new EndpointAddress(uri)).ToList();
                    m_pluginProxy = new PayByPlateServerPluginProxy(endpoints);
                    // Handlers are attached before Open so that connection events raised while
                    // opening reach them.
                    SubscribeProxy();
                    m_pluginProxy.Open();
                }
            }
            
            // Registered whether or not the proxy was created, so the service lookups
            // GetPlateStatus and IsValidHit work even with pay-by-plate off.
            Common.ServiceProvider.QualazoServices.Register(this);
        }

        #endregion Construction & startup

        #region Shutdown & disposal

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public override void Dispose()
        {
            // Dispose(true) does this class's cleanup after the base class. The m_isDisposed guard
            // makes repeat calls do nothing.
            base.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        /// <param name="disposing">Indicates if the function is called from Dispose or finalizers</param>
        protected virtual void Dispose(bool disposing)
        {
            if (m_isDisposed)
                return;

            if (disposing)
            {
                if (m_pluginProxy != null)
                {
                    // Unsubscribed before disposing, so OnProxyDisconnected, which reopens the
                    // proxy, can no longer run against a disposed proxy.
                    UnsubscribeProxy();
                    m_pluginProxy.Dispose();
                    m_pluginProxy = null;
                }

                if (m_popupManager != null)
                {
                    m_popupManager.Dispose();
                    m_popupManager = null;
                }

            }

            ((IDisposable)m_logger).Dispose();

            m_isDisposed = true;
        }

        #endregion Shutdown & disposal

        #region Context methods

        /// <summary>
        /// Called when the user accepts or rejects a hit. A lookup is made only when the hit type
        /// needs one, the current permit is pay-by-plate, and the hit was accepted. Otherwise the
        /// plate is marked InternalProviderError.
        /// </summary>
        public override void OnHitAccept(Hit hit, bool isAccepted)
        {
            if (!PayByPlateSettings.UsePayByPlate)
                return;

            m_logger.TraceInformation("{0} hit on '{1}' is {2}accepted", hit.HitType, hit.Vehicle.PlateNumber,
                isAccepted ? "" : "NOT ");

            // Reset on each accept, so an enforcement block left by a previous invalid or failed
            // lookup does not carry over to this hit.
            m_enforceEnabled = true;

            bool requiresLookup = 
                RequiresLastChanceLookup(hit);

            if (requiresLookup && m_isUsingPayByPlatePermit && isAccepted)
            {
                // Marked as a failed lookup until a lookup result replaces it, so a lookup that
                // is not made (service not connected) or throws leaves no stale status.
                m_plateStatusCache[hit.Vehicle.PlateKey()] = PlateStatus.InternalProviderError;
                ConfirmHitValidity(hit);
            }
            else
            {
                m_logger.TraceDebug(
                    "Not requesting Lcl for {0} hit on '{1}'. RequireLcl={2} IsPbpPermit={3} IsAccepted={4}", 
                    hit.HitType, hit.Vehicle.PlateNumber, requiresLookup, m_isUsingPayByPlatePermit, isAccepted);

                m_plateStatusCache[hit.Vehicle.PlateKey()] = PlateStatus.InternalProviderError;
            }
        }

        public override void OnHitEnforced(Hit hit, bool isEnforced)
        {
            // Intentionally left empty
        }

        /// <summary>
        /// Sets the message shown with a hit from the plate status stored by the last lookup for
        /// that plate key. If no pay-by-plate permit is in use or the hit needs no lookup, the
        /// message is cleared and AcceptedHitCanEnforce is left untouched.
        /// </summary>
        public override void OnHitStatusDisplayed(Hit hit)
        {
            if (!PayByPlateSettings.UsePayByPlate)
                return;

            if (!m_isUsingPayByPlatePermit || !RequiresLastChanceLookup(hit))
            {
                hit.ProcessMessage = string.Empty;
                return;
            }

            // Only three statuses are handled here. Any other status leaves ProcessMessage as it
            // was.
            switch (m_plateStatusCache[hit.Vehicle.PlateKey()])
            {
                case PlateStatus.Valid:
                    hit.ProcessMessage = Language.STE_LABEL_PLATE_IN_INFRACTION;
                    break;
                case PlateStatus.InfractionError:
                    hit.ProcessMessage = Language.STE_LABEL_PLATE_VALID;
                    break;
                case PlateStatus.InternalProviderError:
                    hit.ProcessMessage = Language.STE_MESSAGE_CANNOT_VALIDATE_HIT;
                    break;
            }

            // Reflects the outcome of the most recent ConfirmHitValidity, or true when no lookup
            // was made since the last accept.
            hit.AcceptedHitCanEnforce = m_enforceEnabled;

            m_logger.TraceDebug(
                "Displaying status of {0} hit on '{1}' as \"{2}\". CanEnforce={3}.",
                hit.HitType, hit.Vehicle.PlateNumber, hit.ProcessMessage, m_enforceEnabled);
        }

        #endregion Context methods

        #region Event handlers

        private void OnProxyConnected(object sender, EventArgs e)
        {
            m_logger.TraceInformation("Service Proxy connected.");
        }

        /// <summary>
        /// Reconnects at once on each disconnection while pay-by-plate is enabled. The proxy's own
        /// state then moves toward connected again.
        /// </summary>
        private void OnProxyDisconnected(object sender, EventArgs e)
        {
            if (!PayByPlateSettings.UsePayByPlate)
                return;
            m_logger.TraceInformation("Service Proxy disconnected. Reconnecting...");
            m_pluginProxy.Open();
        }

        private void OnProxyStateChanged(object sender, EventArgs e)
        {
            m_logger.TraceDebug("Service proxy state change: " + m_pluginProxy.State);
        }

        /// <summary>
        /// Shared by the zone and polygon handlers. A null zone, or one without permit
        /// restrictions, only logs, and keeps the current container and permit flag unchanged. A
        /// restricting zone starts a new container and repeats the verify-then-sync sequence of
        /// HandlePermitChanged.
        /// </summary>
        private void OnZoneChanged(Zone zone)
        {
            if (!PayByPlateSettings.UsePayByPlate)
                return;

            if (zone != null && zone.IsZonePermitRestrictions)
            {
                m_logger.TraceInformation("Zone (permit restriction) changed to: '" + zone.Name + "'");
                m_isUsingPayByPlatePermit = false;
                m_currentPlateContainer = new LicensePlateContainer(zone);
                // Note - VerifyContainerRelatedToPBP stops DownloadInfoStatusChanged from doing anything when using the non-PBP permit,
                // so we need to call it prior to SynchronizeCurrentPlateContainer.
                VerifyContainerRelatedToPBP();

                if (PayByPlateSettings.RequestPermitUpdate)
                {
                    SynchronizeCurrentPlateContainer();
                }
            }
            else
            {
                m_logger.TraceDebug("Zone changed to: '" + zone?.Name + "', but null or not a permit restriction");
            }
        }

        #endregion Event handlers

        #region IService implementation

        /// <summary>
        /// The key is the vehicle's PlateKey(), as the writes use it.
        /// </summary>
        public PlateStatus GetPlateStatus(string plateNumber)
        {
            return m_plateStatusCache[plateNumber];
        }


        /// <summary>
        /// Counts down the plate lists a sync scheduled. Each permit download reported for a
        /// pending list removes its name. When the last one is removed, the wait popup closes with
        /// the success message. Downloads arriving when nothing is pending, or when the permit is
        /// not pay-by-plate, are ignored.
        /// </summary>
        public override void HandleDownloadInfoStatusChanged(DownloadInfoStatusChangedEventArgs e)
        {
            if (!PayByPlateSettings.UsePayByPlate)
                return;

            m_logger.TraceDebug(string.Format("HandleDownloadInfoStatusChanged Status={0} HitType={1} FileName={2}",
                e.DownloadInfo.Status.ToString(),
                e.DownloadInfo.HitType,
                e.DownloadInfo.PlateListName));

            // If UpdatePending then m_currentPlateContainer exists and is not null, so we won't have a null reference exception

            if (e.DownloadInfo.HitType == HitType.Permit && m_isUsingPayByPlatePermit && UpdatePending)
            {
                m_currentPlateContainer.PermitsWaitingOnUpdate.Remove(e.DownloadInfo.PlateListName);

                // Checked again after the removal. For example, with two lists pending, the first
                // report leaves one and keeps the popup open, and the second empties the set and
                // closes it.
                if (!UpdatePending)
                {
                    m_popupManager.ClosePopup(Language.STE_MESSAGE_PERMIT_SYNC_SUCCESS, false, false);
                }
            }
        }

        public override void HandleLprImageClicked(LprImageClickedEventArgs e)
        {
            // Intentionally empty
        }

        /// <summary>
        /// A change to a null permit leaves both the container and the pay-by-plate flag cleared.
        /// UpdatePending is then false, and OnHitAccept and OnHitStatusDisplayed treat hits as not
        /// needing a lookup.
        /// </summary>
        public override void HandlePermitChanged(object source, PermitChangedEventArgs e)
        {
            if (!PayByPlateSettings.UsePayByPlate)
                return;

            m_logger.TraceInformation("HandlePermitChanged Original='{0}' New='{1}'",
                e.OriginalPermit?.Name, e.NewPermit?.Name);

            // Start with noop assumption.
            m_isUsingPayByPlatePermit = false;
            m_currentPlateContainer = null;

            if (e.NewPermit != null)
            {
                m_currentPlateContainer = new LicensePlateContainer(e.NewPermit);

                // Note - VerifyContainerRelatedToPBP stops DownloadInfoStatusChanged from doing anything when using the non-PBP permit,
                // so we need to call it prior to SynchronizeCurrentPlateContainer.
                VerifyContainerRelatedToPBP();

                if (PayByPlateSettings.RequestPermitUpdate)
                {
                    SynchronizeCurrentPlateContainer();
                }
            }
        }

        public override void HandlePolygonChanged(object source, PolygonChangedEventArgs e)
        {
            if (!PayByPlateSettings.UsePayByPlate)
                return;

            m_logger.TraceDebug("HandlePolygonChanged Original='{0}' New='{1}'",
                e.OriginalPolygon?.Name, e.NewPolygon?.Name);

            // A null polygon passes a null zone, which OnZoneChanged only logs.
            OnZoneChanged(e.NewPolygon?.Zone);
        }

        public override void HandleZoneChanged(object source, ZoneChangedEventArgs e)
        {
            if (!PayByPlateSettings.UsePayByPlate)
                return;

            m_logger.TraceDebug("HandleZoneChanged Original='{0}' New='{1}'",
                e.OriginalZone?.Name, e.NewZone?.Name);

            OnZoneChanged(e.NewZone);
        }

        public void Initialized()
        {
            // Intentionally empty
        }

        public void Initializing()
        {
            // Intentionally empty
        }

        /// <summary>
        /// Returns the value ConfirmHitValidity stored for this hit, which is m_enforceEnabled as
        /// it stood at the end of that hit's validation.
        /// </summary>
        public bool IsValidHit(Guid hitId)
        {
            return m_hitValidationCache[hitId];
        }

        #endregion IService implementation

        #region Private methods

        /// <summary>
        /// Parses the shared reads attribute as entries separated by ';', each being
        /// "plate,region". For example "ABC1,QC;XYZ9,ON;ABC1,QC;bad" yields two plates. The repeat
        /// is dropped, and "bad" is skipped because it does not split into exactly two parts. A
        /// missing attribute yields an empty list.
        /// </summary>
        private List<Plate> ExtractSharedPermitsFromHit(Hit hit)
        {
            var platelist = new List<Plate>();


            string attribute = hit.HitRecord.Attributes["hide_transient_sharedpermitreads"];

            if (attribute != null)
            {
                m_logger.TraceDebug("ExtractSharedPermitsFromHit parsing non-empty attribute: \"" + attribute + "\"");

                //Reading was shared on same plate
                foreach (var permit in attribute.Split(';'))
                {
                    var permitPlate = permit.Split(',');

                    if (permitPlate.Length == 2)
                    {
                        var plate = new Plate { PlateNumber = permitPlate[0], RegionName = permitPlate[1] };

                        if (!platelist.Any(p =>
                                p.PlateNumber == plate.PlateNumber && p.RegionName == plate.RegionName))
                        {
                            platelist.Add(plate);
                        }
                    }
                }
            }
            m_logger.TraceDebug(
                $"ExtractSharedPermitsFromHit returned {platelist.Count} shared hits for hit '{hit.HitRecord.DisplayPlateNumber}'");
            return platelist;
        }

        /// <summary>
        /// Prefers the permit GUID carried on the vehicle and otherwise falls back to the current
        /// container's id. A malformed value makes Guid.Parse throw, which the general catch in
        /// ConfirmHitValidity logs before closing the popup.
        /// </summary>
        private Guid ExtractPermitIdFromHit(Hit hit)
        {
            string attribute = hit.Vehicle.Attributes["PermitGuid"];

            return attribute != null ? Guid.Parse(attribute) : m_currentPlateContainer.Id;
        }

        /// <summary>
        /// Builds the failure text from the failure type. With isSyncCall it adds the "cannot sync
        /// permit" sentence, for example the timeout text followed by a space and that sentence.
        /// When the permit is not pay-by-plate, the content is flagged as an error and gets a
        /// second paragraph saying hits will not be validated. The same flag is passed to
        /// ClosePopup.
        /// </summary>
        private void ClosePopupWithSyncFailedMessage(SyncFailureType type, bool isSyncCall = true)
        {
            // Extract the error message
            string errorMessage = "";
            switch (type)
            {
                case SyncFailureType.Timeout:
                    errorMessage += Language.STE_MESSAGE_SYNC_RESULT_TIMEOUT;
                    break;
                case SyncFailureType.ConnectionError:
                    errorMessage += Language.STE_MESSAGE_SERVICE_NOT_CONNECTED;
                    break;
                case SyncFailureType.Other:
                    errorMessage += Language.STE_MESSAGE_SYNC_RESULT_UNEXPECTED_ERROR;
                    break;
            }

            if (isSyncCall)
            {
                errorMessage += " " + Language.STE_MESSAGE_CANNOT_SYNC_PERMIT;
            }

            // Build a flow document for the message
            var content = FlowDocumentBuilder.ToFlowDocument(errorMessage, isError: !m_isUsingPayByPlatePermit);

            if (!m_isUsingPayByPlatePermit)
            {
                FlowDocumentBuilder.AppendContent(
                    content,
                    FlowDocumentBuilder.ToFlowDocument(Language.STE_MESSAGE_SYNC_FAILED_NO_VALIDATION, false));
            }

            m_popupManager.ClosePopup(content, !m_isUsingPayByPlatePermit, false);
        }

        /// <summary>
        /// Performs the last chance lookup for an accepted hit and turns the plugin's answer into a
        /// plate status, popups and the enforce flag. The plate key was set to
        /// InternalProviderError by OnHitAccept beforehand. That status therefore survives when the
        /// proxy is disconnected or the call throws before a result is stored.
        /// </summary>
        private void ConfirmHitValidity(Hit pHit)
        {

            // When auto-accepting is on for this hit type, no validation popup is shown. Only the
            // valid case then closes the popup, without a message.
            if (m_pluginProxy.IsConnected)
            {
                if (!SettingsManager.IsAutoAcceptingHit(pHit.HitType))
                {
                    m_popupManager.ShowInfoPopup(Language.STE_MESSAGE_HIT_VALIDATION, false);
                }

                try
                {
                    var sharedPermits = ExtractSharedPermitsFromHit(pHit);
                    var plate = new Plate { PlateNumber = pHit.Vehicle.PlateNumber, RegionName = pHit.Vehicle.State };
                    var permitId = ExtractPermitIdFromHit(pHit);

                    // Synchronous call that blocks until the plugin answers or the channel raises.
                    // The shared plates let the plugin consider reads shared with the same plate.
                    var result = m_pluginProxy.Client.IsPermitHitValid(permitId, plate, sharedPermits.ToArray());

                    m_logger.TraceInformation($"IsPermitHitValid({permitId}, {plate.PlateNumber}) returned {result}");
                    // Reset only after a successful call. When disconnected or on an exception,
                    // IsHitValid keeps the value from the previous validation.
                    m_isHitValid = true;

                    switch (result)
                    {
                        case LastChanceLookupResult.HitInvalid:
                            m_isHitValid = false;
                            // An invalid hit marks the plate as InfractionError. Enforcement is
                            // disabled only when DisableEnforceOnFalseHits is set.
                            m_plateStatusCache[pHit.Vehicle.PlateKey()] = PlateStatus.InfractionError;
                            if (PayByPlateSettings.DisableEnforceOnFalseHits)
                                m_enforceEnabled = false;
                            if (!SettingsManager.IsAutoAcceptingHit(pHit.HitType))
                            {
                                m_popupManager.ClosePopup(Language.STE_LABEL_HIT_NOT_VALID, false, false);
                            }
                            // Force update of information panel: it's likely the app thinks the vehicle is overtimed
                            if (PayByPlateSettings.ForceUpdateOnFalseHit)
                            {
                                // Resynchronizes the current container so its plate data reflects
                                // the payment the plugin reported.
                                SynchronizeCurrentPlateContainer();
                            }
                            break;

                        case LastChanceLookupResult.HitValid:
                        // A permit the plugin cannot find is treated the same as a valid hit.
                        case LastChanceLookupResult.PermitNotFoundError:
                            m_plateStatusCache[pHit.Vehicle.PlateKey()] = PlateStatus.Valid;
                            if (SettingsManager.IsAutoAcceptingHit(pHit.HitType))
                            {
                                m_popupManager.ClosePopup();
                            }
                            else
                            {
                                m_popupManager.ClosePopup(Language.STE_LABEL_HIT_VALID, false, true);
                            }
                            break;

                        // Each error result marks the plate InternalProviderError and closes the
                        // popup with a specific reason followed by the "cannot validate" text. The
                        // final check below may then disable enforcement.
                        case LastChanceLookupResult.PayProviderError:
                            m_plateStatusCache[pHit.Vehicle.PlateKey()] = PlateStatus.InternalProviderError;
                            m_popupManager.ClosePopup(
                                Language.STE_MESSAGE_PROVIDER_COMMUNICATION_ERROR + " " + Language.STE_MESSAGE_CANNOT_VALIDATE_HIT,
                                false, false);
                            break;
                        case LastChanceLookupResult.PermitNotConfigured:
                            m_plateStatusCache[pHit.Vehicle.PlateKey()] = PlateStatus.InternalProviderError;
                            m_popupManager.ClosePopup(
                                Language.STE_MESSAGE_SYNC_RESULT_NOT_CONFIGURED + " " + Language.STE_MESSAGE_CANNOT_VALIDATE_HIT,
                                false, false);
                            break;
                        case LastChanceLookupResult.RequestTimeout:
                            m_plateStatusCache[pHit.Vehicle.PlateKey()] = PlateStatus.InternalProviderError;
                            m_popupManager.ClosePopup(
                                Language.STE_MESSAGE_TIMEOUT_ERROR + " " + Language.STE_MESSAGE_CANNOT_VALIDATE_HIT,
                                false, false);
                            break;
                        case LastChanceLookupResult.UnexpectedError:
                            m_plateStatusCache[pHit.Vehicle.PlateKey()] = PlateStatus.InternalProviderError;
                            m_popupManager.ClosePopup(
                                Language.STE_MESSAGE_VALIDATION_ERROR + " " + Language.STE_MESSAGE_CANNOT_VALIDATE_HIT,
                                false, false);
                            break;
                    }
                }
                catch (EndpointNotFoundException)
                {
                    // Closing the proxy after an unreachable endpoint or a timeout leaves
                    // reconnection to the proxy's own reopen behavior.
                    m_pluginProxy.Close();
                    m_popupManager.ClosePopup(
                        Language.STE_MESSAGE_SERVICE_NOT_CONNECTED + " " + Language.STE_MESSAGE_CANNOT_VALIDATE_HIT,
                        false, false);
                    //implicit: proxy will retry to open, and will shortly leave Unavailable state
                }
                catch (TimeoutException)
                {
                    m_pluginProxy.Close();
                    m_popupManager.ClosePopup(Language.STE_MESSAGE_SERVER_TIMEOUT, false, false);
                }
                catch (Exception ex)
                {
                    m_logger.TraceWarning(ex, "Exception during hit validation.");
                    m_popupManager.ClosePopup();
                }
            }
            else
            {
                m_popupManager.ShowServiceNotConnectedMessage(Language.STE_MESSAGE_CANNOT_VALIDATE_HIT);
                // Opens only if the proxy is not already connecting, so repeated accepts while
                // offline do not stack Open calls.
                if (!m_pluginProxy.IsConnectedOrConnecting)
                {
                    m_pluginProxy.Open();
                }
            }

            // Applies to every path that left the status as InternalProviderError, including
            // disconnection and exceptions. Example: with DisableEnforceOnFailedLookup set, a
            // RequestTimeout result makes m_enforceEnabled false.
            if (m_plateStatusCache[pHit.Vehicle.PlateKey()] == PlateStatus.InternalProviderError &&
                PayByPlateSettings.DisableEnforceOnFailedLookup)
            {
                m_enforceEnabled = false;
            }
            // Stored per hit id, so IsValidHit can answer later for this hit even after other hits
            // have changed m_enforceEnabled.
            m_hitValidationCache[pHit.HitId] = m_enforceEnabled;
        }

        /// <summary>
        /// Used to determine if this hit requires process using command <see cref="PayByPlateInternalContext.m_pluginProxy"/>.
        /// </summary>
        /// <param name="hit">Hit</param>
        /// <returns>An indication of <see cref="Hit"/> requirement.</returns>
        private static bool RequiresLastChanceLookup(Hit hit)
        {
            // Permit and overtime hits always need the lookup. Any other type returns false except
            // an over-limit plate hit.
            if (hit.HitType == HitType.Permit || hit.HitType == HitType.Overtime)
            {
                return true;
            }

            // An over-limit plate hit needs the lookup only when time-limit permitted parking is
            // disabled and its overtime read carries the Violation flag. Short-circuiting means
            // VehicleOvertime is read only for that hit type with the setting off.
            return !SettingsManager.IsTimeLimitPermittedParkingEnabled
                   && hit.HitType == HitType.OverLimitNumberPlate
                   && (hit.VehicleOvertime.ReadType).HasFlag(ReadType.Violation);
        }

        private void SubscribeProxy()
        {
            m_pluginProxy.Connected += OnProxyConnected;
            m_pluginProxy.Disconnected += OnProxyDisconnected;
            m_pluginProxy.StateChanged += OnProxyStateChanged;
        }

        /// <summary>
        /// Asks the plugin to refresh plate data for the current container. It recomputes whether
        /// the permit is pay-by-plate and queues the Scheduled plate lists so
        /// HandleDownloadInfoStatusChanged can close the wait popup when they arrive. Failures
        /// close any popup with a reason and, for connection or timeout errors, close the proxy.
        /// </summary>
        private void SynchronizeCurrentPlateContainer()
        {
            if (m_currentPlateContainer == null)
            {
                return;
            }
            
            if (!m_pluginProxy.IsConnected)
            {
                // An empty info popup is shown first and then closed with the connection failure
                // message, as ReportVerificationFailure also does.
                m_popupManager.ShowInfoPopup("", true);
                ClosePopupWithSyncFailedMessage(SyncFailureType.ConnectionError);
                if (!m_pluginProxy.IsConnectedOrConnecting)
                {
                    m_pluginProxy.Open();
                }
                return;
            }

            if (PayByPlateSettings.ShowWaitMessage)
            {
                m_popupManager.ShowWaitPopup(Language.STE_MESSAGE_PATROLLER_WAITING_SYNC);
            }

            try
            {
                m_logger.TraceDebug("Use web service to request plate data update. ({0})", m_currentPlateContainer?.Name);
                // Blocks on the async request's Result until the plugin replies.
                var result = m_pluginProxy.Client.RequestPlateDataUpdateAsync(m_currentPlateContainer.Id).Result;
                try
                {
                    if (result.CouldNotLocateEntity)
                    {
                        m_logger.TraceDebug("Could not find permit.");

                        if (PayByPlateSettings.ShowWaitMessage)
                        {
                            m_popupManager.ClosePopup(FlowDocumentBuilder.Build(result), false, false);
                        }
                    }

                    // Only update if a permit was found
                    else
                    {
                        // True if any permit result is something other than CouldNotFindPermit or
                        // PermitNotConfigured. For example {A: Scheduled, B: CouldNotFindPermit}
                        // gives true and queues A. This is set before queueing, because
                        // HandleDownloadInfoStatusChanged ignores downloads unless the flag is
                        // true.
                        m_isUsingPayByPlatePermit = result.PermitSyncResults.Values.Any(v => v != PermitSyncResult.CouldNotFindPermit && v != PermitSyncResult.PermitNotConfigured);
                        m_logger.TraceInformation("PermitSyncResults : ");
                        foreach (var pair in result.PermitSyncResults)
                        {
                            m_logger.TraceInformation("PermitSync PermitName={0} Value={1}",pair.Key.PermitName, pair.Value);

                            if (pair.Value == PermitSyncResult.Scheduled)
                            {
                                m_currentPlateContainer.PermitsWaitingOnUpdate.Add(pair.Key.PermitName);
                            }
                        }

                        if (UpdatePending)
                        {
                            m_logger.TraceDebug("Update pending = true");

                            if (PayByPlateSettings.ShowWaitMessage)
                            {
                                //Start timeout (in case the server does not send a message), for this, the timeout has to be slightly higher than the server's.
                                m_popupManager.StartTimeout(TimeSpan.FromMinutes(1.05));

                                // Details are shown only when some results were not Scheduled. For
                                // example, 1 pending out of 2 results shows them, and 2 out of 2
                                // does not.
                                bool showDetails = m_currentPlateContainer.PermitsWaitingOnUpdate.Count < result.PermitSyncResults.Count;
                                var message = FlowDocumentBuilder.Build(Language.STE_MESSAGE_PATROLLER_WAITING_DOWNLOAD,
                                    showDetails ? result : null);

                                m_popupManager.UpdateMessage(message, userCanClose: true);
                            }
                        }
                        else if (PayByPlateSettings.ShowWaitMessage)
                        {
                            // Nothing was scheduled, so the popup closes at once with the
                            // per-permit results.
                            var message = FlowDocumentBuilder.Build(Language.STE_LABEL_NO_UPDATES, result);
                            m_popupManager.ClosePopup(message, false, false);
                        }
                    }
                }
                catch (EndpointNotFoundException)
                {
                    m_pluginProxy.Close();
                    ClosePopupWithSyncFailedMessage(SyncFailureType.ConnectionError);
                }
                catch (TimeoutException)
                {
                    m_pluginProxy.Close();
                    ClosePopupWithSyncFailedMessage(SyncFailureType.Timeout);
                }
                catch (Exception ex)
                {
                    m_logger.TraceError(ex, "Exception during Synchronize Current Plate Container.");
                    ClosePopupWithSyncFailedMessage(SyncFailureType.Other);
                }
            }
            catch (EndpointNotFoundException ex)
            {
                m_logger.TraceError(ex, "Endpoint not found");
                m_pluginProxy.Close();
                ClosePopupWithSyncFailedMessage(SyncFailureType.ConnectionError);

                //implicit: proxy will retry to open, and will shortly leave Unavailable state
            }
            catch (TimeoutException ex)
            {
                m_pluginProxy.Close();
                m_logger.TraceError(ex, "Timeout");
                ClosePopupWithSyncFailedMessage(SyncFailureType.Timeout);
            }
            catch (Exception ex)
            {
                m_logger.TraceError(ex, "Exception during Synchronize Current Plate Container.");
                ClosePopupWithSyncFailedMessage(SyncFailureType.Other);
            }
        }

        /// <summary>
        /// Detaches the same three handlers SubscribeProxy attached. The proxy must still be
        /// non-null when this is called.
        /// </summary>
        private void UnsubscribeProxy()
        {
            m_pluginProxy.Connected -= OnProxyConnected;
            m_pluginProxy.Disconnected -= OnProxyDisconnected;
            m_pluginProxy.StateChanged -= OnProxyStateChanged;
        }


        /// <summary>
        /// Verifies that the current <see cref="PlateDataContainer"/>  is related to the PBP plugin.
        /// </summary>
        private void VerifyContainerRelatedToPBP()
        {
            if (m_currentPlateContainer == null)
            {
                return;
            }

            if (!m_pluginProxy.IsConnected)
            {
                ReportVerificationFailure(SyncFailureType.ConnectionError);
                if (!m_pluginProxy.IsConnectedOrConnecting)
                {
                    m_pluginProxy.Open();
                }
                return;
            }

            try
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                var resultTask = m_pluginProxy.Client.IsPermitConfiguredWithPluginAsync(m_currentPlateContainer.Id);
                try
                {
                    // Blocks until the answer arrives. The stopwatch only measures the wait for
                    // the log line.
                    m_isUsingPayByPlatePermit = resultTask.Result;
                    m_logger.TraceInformation($"VerifyContainerRelatedToPBP Result={m_isUsingPayByPlatePermit}, elapsed={stopwatch.ElapsedMilliseconds}ms");
                }
                catch (EndpointNotFoundException)
                {
                    ReportVerificationFailure(SyncFailureType.ConnectionError, m_pluginProxy);
                }
                catch (TimeoutException)
                {
                    ReportVerificationFailure(SyncFailureType.Timeout, m_pluginProxy);
                }
                catch (Exception ex)
                {
                    m_logger.TraceError(ex, "Exception during VerifyContainerRelatedToPBP.");
                    ReportVerificationFailure(SyncFailureType.Other);
                }
                finally
                {
                    stopwatch.Stop();
                }
            }
            catch (EndpointNotFoundException ex)
            {
                m_logger.TraceError(ex, "Endpoint not found");
                ReportVerificationFailure(SyncFailureType.ConnectionError, m_pluginProxy);
            }
            catch (TimeoutException ex)
            {
                m_logger.TraceError(ex, "Timeout");
                ReportVerificationFailure(SyncFailureType.Timeout, m_pluginProxy);
            }
            catch (Exception ex)
            {
                m_logger.TraceError(ex, "Exception during VerifyContainerRelatedToPBP.");
                ReportVerificationFailure(SyncFailureType.Other);
            }
        }

        /// <summary>
        /// Closes the proxy only when one is passed, which callers do for connection and timeout
        /// errors but not for other exceptions. isSyncCall is false, so the "cannot sync permit"
        /// sentence is left out of the message.
        /// </summary>
        private void ReportVerificationFailure(SyncFailureType failure, PayByPlateServerPluginProxy proxyToClose = null)
        {
            if (proxyToClose != null)
            {
                proxyToClose.Close();
            }

            m_popupManager.ShowInfoPopup("", true);
            ClosePopupWithSyncFailedMessage(failure, false);
        }

        #endregion Private methods

        /// <summary>
        /// Chooses the reason text in ClosePopupWithSyncFailedMessage. All three values have a
        /// message there.
        /// </summary>
        private enum SyncFailureType
        {
            Timeout,
            ConnectionError,
            Other
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Text;
using Lantedor.QualaZo.Common.Win32;

namespace Lantedor.QualaZo.Patroller.Core.UI
{
    /// <summary>
    /// This class implements the interface by which the Main Panel communicates with the hit providers. <br/>
    /// It forwards requests to the hit provider and hit validator and raises hit changes to its listeners.
    /// </summary>
    public abstract class HitFormManager : IDisposable, IHitProvider, IHitListener
    {
        #region Variables
        protected HitType m_currentlyDisplayedHitType;
        protected bool m_keepCurrentHitIndex;

        /// <summary>
        /// The last hit that passed the Hit setter, which the repeat filter compares each new hit
        /// against. It always has a record and a vehicle, because the setter returns early on
        /// anything IsNull rejects.
        /// </summary>
        Hit m_resolvedHit;
        #endregion

        #region Properties
        protected static IProviderProvider Provider
        {
            // Looked up on every use rather than cached, which is why each member checks the
            // provider it needs for null before calling it.
            get { return QualazoServices.Get<IProviderProvider>(); }
        }

        /// <summary>
        /// Gets a value indicating whether to allow multiple hits in a row.
        /// </summary>
        /// <value><c>true</c> if allow multiple hit in a row; otherwise, <c>false</c>.</value>
        public bool AllowMultipleHitsInARow
        {
            // Like UseOvertime and UsePermit, this reads false whenever no hit provider is
            // registered.
            get { return Provider.HitProvider != null && Provider.HitProvider.AllowMultipleHitsInARow; }
        }

        /// <summary>
        /// Determines if a context is existing.
        /// </summary>
        public bool ExistsHitContext
        {
            // True only when a server context exists and a hit validator is also registered; if
            // either is missing it is false.
            get { return Provider.ServerContextValidator != null && Provider.ServerContextValidator.ExistsServerContext && Provider.HitValidator != null; }
        }

        /// <summary>
        /// Gets or sets whether this is the first file transfer since logon.
        /// </summary>
        public bool FirstFileTransferSinceLogon
        {
            get { return Provider.HitProvider != null && Provider.HitProvider.FirstFileTransferSinceLogon; }

            set
            {
                if (Provider.HitProvider != null)
                {
                    // Without a hit provider the assignment is silently ignored, and the getter
                    // keeps returning false.
                    Provider.HitProvider.FirstFileTransferSinceLogon = value;
                }
            }
        }

        /// <summary>
        /// Gets a list of all Hits that have been processed.
        /// </summary>
        public List<Hit> Hits { get; set; } = new List<Hit>();

        /// <summary>
        /// Gets the Hit that was, is, or will be selected.
        /// </summary>
        public Hit Hit
        {
            get { return m_resolvedHit; }

            set
            {
                // A null hit, or one without a record or vehicle, is dropped silently, with no
                // state change and no HitChanged.
                if (IsNull(value))
                {
                    return;
                }

                // The repeat filter applies only when all four hold: repeats in a row are not
                // allowed, the incoming hit is not a rule hit, a hit has already been resolved,
                // and that resolved hit's record has no MultipleHit attribute. If any one fails,
                // the hit goes straight through.
                bool filteredHit = (AllowMultipleHitsInARow == false) &&
                    (value.HitType != HitType.RuleHit) &&
                    (m_resolvedHit != null) &&
                    (m_resolvedHit.HitRecord.IsAttributeKeyPresent("MultipleHit") == false);

                if (filteredHit)
                {
                    // The condition doesn't seem obvious. There is a subtlety here : Hit == HitRecord. If hotlist name is null, both are equal (No hit). If hotlist not null, then both not equal, also no-hit.
                    bool null_equals_null = value.HitRecord == null && m_resolvedHit.HitRecord == null;
                    bool null_different_than_not_null = value.HitRecord != null && m_resolvedHit.HitRecord != null;
                    bool stringsAreEqual = null_different_than_not_null && string.Equals(value.HitRecord.HotlistName, m_resolvedHit.HitRecord.HotlistName);
                    bool sameHotlistName = null_equals_null || stringsAreEqual;

                    // Each flag from here builds on the previous one, so sameHitType is true only
                    // when the hotlist name, the plate and the hit type all match.
                    bool samePlate = sameHotlistName && value.Vehicle.PlateNumber.Equals(m_resolvedHit.Vehicle.PlateNumber);
                    bool sameHitType = samePlate && (m_resolvedHit.HitType == value.HitType);

                    // The condition doesn't seem obvious. There is a subtlety here : Hit == HitRecord. If vehicle overtime is null, both are equal (No hit). If overtime not null, then both should be not equal, also no hit.
                    bool overtimeisnull_equals_overtimeisnull = value.VehicleOvertime == null && m_resolvedHit.VehicleOvertime == null;
                    bool overtimeisnull_different_than_overtimeisnotnull = value.VehicleOvertime != null && m_resolvedHit.VehicleOvertime != null;
                    bool overtimeStringsAreEqual = sameHitType && overtimeisnull_different_than_overtimeisnotnull && value.VehicleOvertime.PlateNumber.Equals(m_resolvedHit.VehicleOvertime.PlateNumber);
                    // Overtime details match when neither hit has an overtime vehicle, or when
                    // both do and their plate numbers are equal. Example: the previous resolved
                    // hit is ABC123 on hotlist X with no overtime. A new HotlistHit for ABC123 on
                    // X with the same process message is dropped, while the same plate on hotlist
                    // Y passes.
                    bool sameOvertimeDetails = overtimeisnull_equals_overtimeisnull || overtimeStringsAreEqual;

                    // A different process message alone is enough to let an otherwise identical
                    // hit through.
                    bool sameProcessMessage = (m_resolvedHit.ProcessMessage == value.ProcessMessage);

                    // The condition is not obvious. Here we try to find exactly the same hit as the one for which we have a decision (m_resolvedHit) and we filter it out. 
                    // The condition is not obvious because of the overtime (when overtime is enable and equal to a real hit, the overtimeHit (which is type NoHit) shouldn't pop up in the hit UI dialog box. 
                    if (sameHitType && sameOvertimeDetails && sameProcessMessage)
                    {
                        MessageManager.This.PostInfo(nameof(HitFormManager), string.Format("Rejecting hit. Plate={0}, HotlistName={1}", value.Vehicle.PlateNumber, value.HitRecord.HotlistName));
                        // A dropped hit leaves m_resolvedHit unchanged and raises no event, so
                        // listeners never see it.
                        return;
                    }
                }

                // The hit is stored before the event is raised, so handlers that read Hit already
                // see the new value.
                m_resolvedHit = value;
                OnHitChanged(new HitChangedEventArgs(m_resolvedHit));
            }
        }

        /// <summary>
        /// Flag to indicate whether the dialog box is <see cref="Show"/>n or not.
        /// </summary>
        public bool ProcessingHits { get; set; }

        /// <summary>
        /// Should use over-time rule calculations?
        /// </summary>
        public bool UseOvertime
        {
            get { return Provider.HitProvider != null && Provider.HitProvider.UseOvertime; }
        }

        /// <summary>
        /// Determines if we should run permit checks.
        /// </summary>
        public bool UsePermit
        {
            get { return Provider.HitProvider != null && Provider.HitProvider.UsePermit; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Hit changed.
        /// </summary>
        public event ProviderEventArgsDelegate<IHitProvider, HitChangedEventArgs> HitChanged;

        /// <summary>
        /// Permit file was parsed.
        /// </summary>
        public event PermitFileParsedDelegate PermitFileParsed;
        #endregion

        #region Methods
        /// <summary>
        /// Clears all data in memory.
        /// </summary>
        public abstract void Reset();

        /// <summary>
        /// Dispose cleanup functionality for this instance and all initialized Data Sources.
        /// </summary>
        public virtual void Dispose()
        {
            DisposeProviders();
        }

        /// <summary>
        /// Raises the HitChanged event.
        /// </summary>
        protected void OnHitChanged(HitChangedEventArgs e)
        {
            // We have to cancel the lifetime timer if the user enforces a vehicle
            if (e.Hit.UserAction == UserActionType.Enforced)
                e.Hit.Vehicle.LifeTimeManager.CancelExpiration();

            // Handlers run synchronously on the caller's thread; with no subscribers nothing more
            // happens.
            if (HitChanged != null)
            {
                HitChanged(this, e);
            }
        }

        /// <summary>
        /// Invoked when the user is accepting this Hit.
        /// </summary>
        /// <param name="hit">Accepted Hit.</param>
        public void Accept(Hit hit)
        {
            bool isAcceptValid = true;

            if (Provider.HitValidator != null)
            {
                // The validator is called before UserAction is overwritten below, so it receives
                // the hit with its original action.
                Provider.HitValidator.OnHitAccept(hit, true);
                isAcceptValid = Provider.HitValidator.IsHitValid;
            }

            if (Provider.HitValidator != null)
            {
                Provider.HitValidator.OnHitStatusDisplayed(hit);
            }

            // We only set the Hit for events other then AUTO_ACCEPT - i.e. a new Hit.
            if (hit.UserAction != UserActionType.AutoAccept)
            {
                // This assignment goes through the repeat filter. If the hit passes, HitChanged is
                // raised synchronously while UserAction still holds its previous value.
                Hit = hit;
            }

            // The hit is changed in place, so any list or listener holding this same Hit object
            // now sees Accept.
            hit.UserAction = UserActionType.Accepted;

            // A second HitChanged, now carrying Accept, is raised on a thread-pool thread.
            // Listeners must therefore cope with being called off the calling thread, possibly
            // after Accept has returned.
            ThreadPool.QueueUserWorkItem(a => OnHitChanged(new HitChangedEventArgs(hit)));

            // Set on every accept; nothing in this class clears it.
            m_keepCurrentHitIndex = true;
        }

        /// <summary>
        /// Adds the specified <see cref="IHitListener"/> to all the data sources attached to this instance of the HoltlistReader.
        /// </summary>
        /// <param name="listener"><see cref="IHitListener"/> to add.</param>
        /// <remarks>Please use this method instead of directly adding an event to the various readers or to this class.
        /// This will be helpful in the process of converting Verify to use an asynchronous call mechanism.</remarks>
        public void Add(IHitListener listener)
        {
            // A null listener is ignored. Adding the same listener twice subscribes it twice,
            // because delegate combination allows duplicates.
            if (listener != null)
                HitChanged += listener.HandleHitChanged;
        }

        /// <summary>
        /// Adds the given plate to the list of manual hotlists.
        /// </summary>
        /// <remarks>This is *NOT* thread safe - synchronize your code accordingly.</remarks>
        public bool AddManualHotlistEntry(ManualHotlistEntry plateListEntry)
        {
            return false;
        }

        /// <summary>
        /// Adds a 'RejectReason' attribute to the <see cref="HitRecord"/> for the given <see cref="Hit"/> and rejects it.
        /// </summary>
        public void AddRejectReasonAttribute(Hit hit, string pRejectReason)
        {
            // Only the exact empty string skips the attribute. The hit is resolved as rejected in
            // every case, with or without a reason.
            if (pRejectReason != string.Empty)
            {
                hit.HitRecord.AddAttribute(new RecordAttribute("RejectReason", pRejectReason));
            }
            ResolveHit(hit, UserActionType.Reject);
        }

        /// <summary>
        /// Adds a 'UserEditedPlate' attribute to the <see cref="HitRecord"/> for the given <see cref="Hit"/> and rejects it.
        /// </summary>
        public void AddRejectReasonPlateEditedAttribute(Hit hit, string plate)
        {
            AddRejectReasonPlatesEditedAttribute(hit, plate, null);
        }

        /// <summary>
        /// Adds plate attribute with 1 or more plates
        /// </summary>
        public void AddRejectReasonPlatesEditedAttribute(Hit hit, string plate1, string plate2)
        {
            // Plates stay readable unless the server-side privacy setting for plate numbers is on.
            // When it is on, only a hotlist hit whose hide_OverridePrivacy attribute parses as
            // true keeps its plates readable.
            if (QualazoServices.Get<IConfigurationService>().ServerSideSettings.PrivacyDataSettings.LicensePlateNumber)
            {
                bool obfuscate = true;
                if (hit.HitRecord.HitType == HitType.Hotlist)
                {
                    string overridePrivacy = hit.HitRecord.Attributes["hide_OverridePrivacy"];
                    obfuscate = string.IsNullOrEmpty(overridePrivacy) || !bool.Parse(overridePrivacy);
                }

                if (obfuscate)
                {
                    plate1 = Common.Text.Obfuscation.ObfuscateString(plate1);
                    // plate2 is null when the call comes through
                    // AddRejectReasonPlateEditedAttribute, so it is left as is.
                    if (plate2 != null)
                        plate2 = Common.Text.Obfuscation.ObfuscateString(plate2);
                }
            }

            // Format data
            var userEditedPlate = string.IsNullOrEmpty(plate2) ? plate1 : string.Format("{0}, {1}", plate1, plate2);
            
            // Set data
            hit.HitRecord.AddAttribute(new RecordAttribute("UserEditedPlate", userEditedPlate));
            AddRejectReasonAttribute(hit, "Plate edited");
        }

        /// <summary>
        /// Updates the plate user interface with information retrieved from the vehicle passed in.
        /// The vehicle passed in is updated with overtime information.
        /// </summary>
        /// <remarks>The primary vehicle of the hit needs to be already updated.</remarks>
        public void CheckForOvertimeAfterEdit(Vehicle vehicle, HitRecord hitRecord)
        {
            if (Provider.HitProvider != null)
            {
                // Without a hit provider nothing is updated, and the vehicle keeps whatever
                // overtime details it already has.
                Provider.HitProvider.CheckForOvertimeAfterEdit(vehicle, hitRecord);
            }
        }

        /// <summary>
        /// Updates flags on the vehicle object to indicate hits for zones and permit and/or hotlist.
        /// </summary>
        /// <remarks>This method should only be used for PatrollerService usage.</remarks>
        public void CheckVehicleForHits(Vehicle pVehicle)
        {
            if (Provider.HitProvider != null)
            {
                Provider.HitProvider.CheckVehicleForHits(pVehicle);
            }
        }

        /// <summary>
        /// Deletes a hotlist entry if one exists matching the filter on the passed in hotlist entry.
        /// </summary>
        /// <remarks>This is *NOT* thread safe - synchronize your code accordingly.</remarks>
        public void DeleteManualHotlistEntry(ManualHotlistEntry manualHotlistEntry)
        {
        }

        /// <summary>
        /// Displays a Hit indicating details about a vehicle plate/permit. It should be a preemptive version of Show(HitType).
        /// </summary>
        public virtual void DisplayHit(Hit pHit)
        {
        }

        /// <summary>
        /// Resolves the given hit as enforced or not enforced.
        /// </summary>
        public void Enforce(Hit hit, bool enforced)
        {
            if (Provider.HitValidator != null)
            {
                Provider.HitValidator.OnHitEnforced(hit, enforced);
            }

            // The validator is told first. The hit is then resolved through ResolveHit, whose Hit
            // assignment can still drop it as a repeat.
            ResolveHit(hit, enforced ? UserActionType.Enforced : UserActionType.NotEnforced);
        }

        /// <summary>
        /// Gets the attributes of the given vehicle after user editing.
        /// </summary>
        public void GetAttributesAfterEdit(Vehicle vehicle)
        {
            if (Provider.HitProvider != null)
            {
                Provider.HitProvider.GetAttributesAfterEdit(vehicle);
            }
        }

        /// <summary>
        /// Passes the request to the hit provider.
        /// </summary>
        public List<Guid> GetDueVehicles(DateTime timestamp, CancellationToken ct)
        {
            // Returns null, not an empty list, when no hit provider is registered.
            return Provider.HitProvider?.GetDueVehicles(timestamp, ct);
        }

        /// <summary>
        /// Finds the first vehicle in the list which matches the read.
        /// </summary>
        public Vehicle GetFirstMatchingVehicle(Vehicle read)
        {
            if (Provider.HitProvider != null)
            {
                return Provider.HitProvider.GetFirstMatchingVehicle(read);
            }

            // A null result means either that no provider is registered or that nothing matched.
            return null;
        }

        /// <summary>
        /// Find the matching vehicle by Plate and AreaName.
        /// </summary>
        public Vehicle GetLastSeenVehicle(Vehicle read)
        {
            if (Provider.HitProvider != null) 
            {
                return Provider.HitProvider.GetLastSeenVehicle(read);
            }

            return null;
        }

        /// <summary>
        /// Event implementation to listen to the provider's event.
        /// </summary>
        /// <param name="source"><see cref="IHitProvider"/> that raised the event. Can be either hotlist or permit.</param>
        /// <param name="e"><see cref="HitChangedEventArgs"/> that contains the details about the event.</param>
        public virtual void HandleHitChanged(IHitProvider source, HitChangedEventArgs e)
        {
        }

        /// <summary>
        /// Starts all the data sources.
        /// </summary>
        public void InitializeAll()
        {
            InitializeProviders();
        }

        /// <summary>
        /// Pauses reads if the paused flag is set
        /// </summary>
        /// <param name="pPaused">If reads should be paused</param>
        public void PauseReads(bool pPaused)
        {   
            if (Provider.CameraImageProvider != null)
            {
                // Reads stay paused only while hits are being processed. Passing false, or
                // ProcessingHits being false, always resumes them.
                Provider.CameraImageProvider.IsLprPaused = pPaused && ProcessingHits;
            }
        }

        /// <summary>
        /// Invoked when the user is rejecting this Hit.
        /// </summary>
        /// <param name="hit">Rejected Hit.</param>
        public void Reject(Hit hit, string rejectReason = null)
        {
            var rejectReasons = QualazoServices.Get<IConfigurationService>().ServerSideSettings.GetRejectReasons(hit.HitType);
            // When exactly one reject reason is configured for this hit type, it is used whatever
            // the argument says. With none or several, the caller's reason is used, and it may be
            // null. Example: with two configured reasons and rejectReason "Wrong state", "Wrong
            // state" is stored.
            var reason = rejectReasons.Length == 1 ? rejectReasons[0] : rejectReason;
            AddRejectReasonAttribute(hit, reason);
        }

        /// <summary>
        /// Updates the reference of the last seen vehicle with the current vehicle read.
        /// This should be called when the notion of what vehicle is the last seen vehicle is changed.
        /// e.g. : Removing the overtime of a vehicle because you decide that the vehicle isn't in overstay anymore. We remove the overtime and the current vehicle read become the last seen vehicle.
        /// </summary>
        public void RejectViolation(Vehicle initialVehicle, Vehicle currentVehicle)
        {
            if (Provider.HitProvider == null) return;

            Provider.HitProvider.RejectViolation(initialVehicle, currentVehicle);
        }

        /// <summary>
        /// Removes the specified <see cref="IHitListener"/> from all the data sources attached to this instance of the HoltlistReader.
        /// </summary>
        /// <param name="listener"><see cref="IHitListener"/> to remove.</param>
        public void Remove(IHitListener listener)
        {
            if (listener != null)
                HitChanged -= listener.HandleHitChanged;
        }

        /// <summary>
        /// Removes all the objects associated with the given read
        /// </summary>
        public void RemoveRead(Guid readId)
        {
            if (Provider.HitProvider != null)
            {
                Provider.HitProvider.RemoveRead(readId);
            }
        }

        /// <summary>
        /// Invoked when the user is resolving this Hit.
        /// </summary>
        /// <param name="hit">Hit to resolve.</param>
        /// <param name="userAction">Type of User Action taken.</param>
        public void ResolveHit(Hit hit, UserActionType userAction)
        {
            if (IsNull(hit))
            {
                // Unlike the Hit setter, which drops a missing hit silently, this path reports it
                // as an error before returning.
                MessageManager.This.PostError(nameof(HitFormManager), string.Format("ResolveHit(pUserAction={0})", userAction));
                return;
            }

            // Hit is rejected and is an overtime hit, lets update the partner vehicle
            if (userAction == UserActionType.Reject && hit.HitType == HitType.RuleHit)
                RejectViolation(hit.VehicleOvertime, hit.Vehicle);

            // Removes every entry with this HitId, duplicates included. When Hits refers to a
            // derived class's buffer, the removal happens in that buffer itself. A new Hit built
            // from this one, with the action and the current time, then goes through the Hit
            // setter. The setter can still drop it as a repeat, and in that case no HitChanged is
            // raised.
            Hits.RemoveAll(h => h.HitId.Equals(hit.HitId));

            // HitChanged will fire in 'OnHitChanged'.
            Hit = new Hit(hit, userAction, DateTime.Now);
        }

        /// <summary>
        /// Method by which external callers can signal that the HitFormManager should display the top hit of the given hit type.<br/>
        /// This method is called by events that are listened to by the ReaderProvider or the HotlistProvider.
        /// </summary>
        /// <param name="pHitType"><see cref="HitType"/> to show. Can be either plate hit or overtime hit.</param>
        public virtual void Show(HitType pHitType)
        {
            // Implemented by each concrete class.
        }

        /// <summary>
        /// Determines whether the given hit, its record or its vehicle is missing.
        /// </summary>
        protected bool IsNull(Hit pHit)
        {
            // Guards both the setter and ResolveHit; if any one of the three is missing, the hit
            // counts as null.
            return pHit == null || pHit.HitRecord == null || pHit.Vehicle == null;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Remove resources from various sources.
        /// </summary>
        private void DisposeProviders()
        {
            // Undoes the registration made by InitializeProviders.
            Provider.RemoveFromEventHubs(this);
        }

        /// <summary>
        /// Initialize various sources.
        /// </summary>
        private void InitializeProviders()
        {
            // Registers this instance with the provider's event hubs. A derived constructor
            // reaches this through InitializeAll, as HotlistHitFormManager does.
            Provider.AddToEventHubs(this);
        }
        #endregion

        #region To be removed
        // This is a non used method so that the warning that there is non-invoked event is not displayed. 
        private void UselessMethod()
        {
            if (PermitFileParsed != null)
            {
                PermitFileParsed(null, false);
            }
        }
        #endregion
    }
}

/*
 * Exposes the patroller to outside clients as a single-instance WCF service. Clients can add new
 * wanted plates, raise hits on stored reads, query hits and reads as XML strings, and ask the
 * application to exit. Hits reported by the hit manager and the optional form managers are
 * collected by one HitCachingListener registered in the constructor, and GetLastPendingHits reads
 * back from that cache. Every query builds a QualaZoReturn XML document through a private builder
 * that logs and returns null on any exception, and the public method turns that null into an empty
 * string. The two mutating methods log each failure and rethrow it as a FaultException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Xml;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;

using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Patroller.Core.Communication;
using Lantedor.Utils;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.LicensePlateManagement.Common.Xml;
using Newtonsoft.Json;
using Hit = Lantedor.QualaZo.Common.Entities.Hit;

namespace Lantedor.QualaZo.Patroller.Core.Sdk
{
    /// <summary>
    /// InstanceContextMode.Single makes one object serve every client call, so the hit cache filled
    /// since construction stays the same across requests.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, Namespace = "Qualazo.com")]
    internal class SimpleHostService : ISimpleHostContract
    {
        private static readonly Regex AlphaNumericPattern = new Regex("^[A-Za-z0-9]", RegexOptions.Compiled);
        private static readonly Regex LowerAlphaPattern = new Regex(@"[^a-z]", RegexOptions.Compiled);

        #region Fields

        private readonly IDatabaseInterop m_databaseInterop;

        /// <summary>
        /// This field is shared by all callers. The hit providers feed it after
        /// RegisterHitListener, and GetLastPendingHits only reads from it.
        /// </summary>
        private readonly HitCachingListener m_pendingHitCachingListener;
        private readonly IHitManager m_hitManager;
        private readonly INewWantedEntryProvider m_newWantedProvider;
        /// <summary>
        /// Taken from the configuration service's ApplicationGuid, it limits GetReadIds to reads
        /// belonging to this patroller.
        /// </summary>
        private readonly Guid m_patrollerId;
        #endregion

        #region Events

        /// <summary>
        /// Raised by ExitPatroller with null event args, and only if something has subscribed.
        /// </summary>
        public event EventHandler ExternalExitRequested;

        #endregion

        #region Constructor

        /// <summary>
        /// dbInterop and newWantedProvider may be null: the read queries then return empty results
        /// and AddNewWanted faults. hitManager must not be null, and IConfigurationService must
        /// already be registered in QualazoServices.
        /// </summary>
        public SimpleHostService(IDatabaseInterop dbInterop, INewWantedEntryProvider newWantedProvider, 
            IHitManager hitManager, IHitProvider overtimeHitFormManager, IHitProvider hotlistHitFormManager)
        {
            m_databaseInterop = dbInterop;
            m_newWantedProvider = newWantedProvider;
            m_hitManager = hitManager;

            // The listener must exist before RegisterHitListener runs, because that method adds
            // this same instance to each provider.
            m_pendingHitCachingListener = new HitCachingListener();
            RegisterHitListener(hitManager, overtimeHitFormManager, hotlistHitFormManager);

            m_patrollerId = QualazoServices.Get<IConfigurationService>().ApplicationGuid;
        }

        /// <summary>
        /// Registers one listener with the hit manager and with each form manager that is not null,
        /// so the cache receives hits from all of these sources.
        /// </summary>
        private void RegisterHitListener(IHitManager hitManager, IHitProvider overtimeHitFormManager, IHitProvider hotlistHitFormManager)
        {
            if (hitManager == null) { throw new ArgumentNullException("hitManager"); }

            hitManager.Add(m_pendingHitCachingListener);

            if (overtimeHitFormManager != null) { overtimeHitFormManager.Add(m_pendingHitCachingListener); }
            if (hotlistHitFormManager != null) { hotlistHitFormManager.Add(m_pendingHitCachingListener); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each validation failure below throws a FaultException inside the try. The catch then
        /// logs it and wraps it again, so the client gets a message that contains the full text of
        /// the inner exception.
        /// </summary>
        public void AddNewWanted(string plateNumber, string plateState, int expirationDuration)
        {
            try
            {
                if (m_newWantedProvider == null)
                {
                    throw new FaultException("SimpleHost is missing 'new wanted' provider.");
                }

                if (string.IsNullOrEmpty(plateNumber))
                {
                    throw new FaultException("SimpleHost AddNewWanted plateNumber cannot be null nor empty");
                }

                // A null state is accepted and stored as an empty string. A state of 11 or more
                // characters is rejected.
                if (plateState != null && plateState.Length > 10)
                {
                    throw new FaultException("SimpleHost AddNewWanted plateState must be 10 characters or less");
                }

                // Zero is accepted; with zero, the logged expiration date is today.
                if (expirationDuration < 0)
                {
                    throw new FaultException("SimpleHost AddNewWanted expirationDuration must be greater than or equal to 0");
                }

                var newWanted = m_newWantedProvider.CreateNewWanted();
                newWanted.ExpirationDuration = expirationDuration;

                var hotlistRecord = new HotlistRecord(plateNumber, plateState ?? string.Empty, string.Empty,
                                                      new List<HotlistRecordAttribute>());
                hotlistRecord.AddOrReplaceAttribute(new HotlistRecordAttribute("Comment", string.Empty));
                // The hide_hotlistGuid attribute holds the LprNewWantedRule guid, which links the
                // record to the new wanted rule.
                hotlistRecord.AddOrReplaceAttribute(new HotlistRecordAttribute("hide_hotlistGuid", Guids.LprNewWantedRule.ToString()));
                newWanted.HotlistRecord = hotlistRecord;

                // A false result from the provider counts as a failure; the fault text names a
                // duplicate as one possible cause.
                var isAdded = m_newWantedProvider.AddNewWanted(newWanted);
                if (!isAdded)
                {
                    throw new FaultException("SimpleHost AddNewWanted failed to add new entry possibly due to duplicate");
                }

                // The duration is added as days to the local date. For example, a duration of 3
                // logs a date three days after today, and a duration of 0 logs today.
                var expirationDate = DateTime.Today.AddDays(expirationDuration);
                MessageManager.This.PostInfo("SimpleHost", string.IsNullOrEmpty(plateState)
                                               ? string.Format("New wanted added: '{0}' expires on {1}", plateNumber, expirationDate.ToShortDateString())
                                               : string.Format("New wanted added: '{0} {1}' expires on {2}", plateNumber, plateState, expirationDate.ToShortDateString()));
            }
            catch (Exception ex)
            {
                MessageManager.This.PostError("SimpleHost", "Error adding new wanted", ex);
                throw new FaultException(string.Format("SimpleHost. Error adding new wanted {0}", ex));
            }
        }

        /// <summary>
        /// The client passes the id of the last hit it received, and the cache chooses which cached
        /// hits to return for that id.
        /// </summary>
        public string GetLastPendingHits(Guid lastReceivedHitId)
        {
            var cachedHits = m_pendingHitCachingListener.GetCachedHits(lastReceivedHitId);
            var xmlDocument = GetHitsXml(cachedHits);
            // An empty string means that XML generation threw and the error was logged. It differs
            // from an empty QualaZoReturn document, which means there were no hits.
            return (xmlDocument != null) ? xmlDocument.InnerXml : string.Empty;
        }

        /// <summary>
        /// Without a subscriber the call does nothing and does not fault.
        /// </summary>
        public void ExitPatroller()
        {
            if (ExternalExitRequested != null)
                ExternalExitRequested(this, null);
        }

        /// <summary>
        /// An empty string covers both a missing database interop and a failed XML build. A hit
        /// that is not found, or that has no vehicle, instead gives a QualaZoReturn document with
        /// nothing in it.
        /// </summary>
        public string GetHitData(Guid hitGuid)
        {
            if (m_databaseInterop == null) return string.Empty;
            var xmlDocument = GetHitXml(m_databaseInterop.ReadHit(hitGuid));
            return (xmlDocument != null) ? xmlDocument.InnerXml : string.Empty;
        }

        /// <summary>
        /// The database returns a map from hit guid to plate number for the last lastX hits, and
        /// GetLatestXml writes it out.
        /// </summary>
        public string GetLatestXGuidAndPlateNumber(int lastX)
        {
            if (m_databaseInterop == null) return string.Empty;
            var xmlDocument = GetLatestXml(m_databaseInterop.ReadLastXHitsPlateAndGuid(lastX));
            return (xmlDocument != null) ? xmlDocument.InnerXml : string.Empty;
        }

        /// <summary>
        /// A read that is not found gives a QualaZoReturn document with nothing in it, not an empty
        /// string.
        /// </summary>
        public string GetReadData(Guid readGuid)
        {
            if (m_databaseInterop == null) return string.Empty;
            var xmlDocument = GetReadXml(m_databaseInterop.ReadVehicle(readGuid));
            return (xmlDocument != null) ? xmlDocument.InnerXml : string.Empty;
        }

        /// <summary>
        /// Returns the ids of reads made by this patroller between from and to, converting each
        /// VehiculeID to a Guid. With no database interop it returns an empty list.
        /// </summary>
        public List<Guid> GetReadIds(DateTime from, DateTime to)
        {
            if (m_databaseInterop == null) return new List<Guid>();
            var listReadIds = m_databaseInterop.ReadVehiclePlates(from, to, m_patrollerId);
            return new List<Guid>(listReadIds.Select(s => new Guid(s.VehiculeID)).AsEnumerable());
        }

        /// <summary>
        /// attributeKeyValuePairs is a JSON object that maps strings to strings. For example,
        /// {"Reason":"Stolen"} becomes one RecordAttribute with key Reason and value Stolen.
        /// Malformed JSON throws, and the catch wraps the error as a fault.
        /// </summary>
        public void RaiseHit(Guid readGuid, string hitPlateNumber, string hitPlateState, string category, HitColorEnum hitColor, string attributeKeyValuePairs)
        {
            try
            {
                var vehicle = m_databaseInterop.ReadVehicle(readGuid);

                if (vehicle == null)
                {
                    throw new FaultException("SimpleHost RaiseHit readGuid not found");
                }

                if (string.IsNullOrEmpty(hitPlateNumber))
                {
                    throw new FaultException("SimpleHost RaiseHit hitPlateNumber cannot be null nor empty");
                }

                var attributes = new List<RecordAttribute>();
                if (!string.IsNullOrEmpty(attributeKeyValuePairs))
                {
                    var keyValuePairs = JsonConvert.DeserializeObject<IDictionary<string, string>>(attributeKeyValuePairs);
                    // The JSON literal null deserializes to a null dictionary, and the hit is then
                    // raised with no attributes.
                    if (keyValuePairs != null)
                    {
                        attributes.AddRange(keyValuePairs.Select(a => new RecordAttribute(a.Key, a.Value)));
                    }
                }

                // The record is always a FixedHit. A null state becomes an empty string, and the
                // enum color becomes a Color through ToColor.
                var hitRecord = new HitRecord(hitPlateNumber, hitPlateNumber, hitPlateState ?? string.Empty, category, attributes, HitType.FixedHit)
                {
                    HitColor = hitColor.ToColor()
                };

                // The hit is stamped with the current time rather than the time of the read, and
                // it starts with no user action.
                var hit = new Hit(DateTime.Now, vehicle, hitRecord, UserActionType.None, false);
                m_hitManager.RegisterHit(hit);
                
                // The log uses the plate from the stored read, which can differ from
                // hitPlateNumber.
                MessageManager.This.PostInfo("SimpleHost", "Hit raised for {0}", hit.Vehicle.PlateNumber);
            }
            catch (Exception exception)
            {
                MessageManager.This.PostError("SimpleHost", "Error raising a hit", exception);
                throw new FaultException(string.Format("SimpleHost. Error raising a hit {0}", exception));
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Writes one Hit element for the batch built by GetHitsXml. The elements are written in
        /// this order: HitID, matched plate, state, MatchedTime, optional ElapsedTime, then the
        /// vehicles, then the record fields. Vehicles are written without images or attributes, so
        /// the pending hits batch carries no image data.
        /// </summary>
        private static void AddHitXmlElement(Hit hit, XmlDocument xmlDocument, XmlElement parentElement)
        {
            var xmlHitElement = XmlUtility.CreateEmptyElement(xmlDocument, "Hit", parentElement);
            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "HitID", hit.HitId.ToString().ToUpper());

            var hitRecord = hit.HitRecord;
            if (hitRecord != null)
            {
                // An empty matched plate or state is left out rather than written as an empty
                // element.
                if (hitRecord.MatchPlateNumber != string.Empty)
                {
                    //with the new multicamera, matchplatenumber is different from double checkplatenumber even if there are no accents (example: Ø and 0)
                    XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "PlateMatched", hitRecord.MatchPlateNumber);
                }
                if (hitRecord.PlateState != string.Empty)
                {
                    XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "HotlistPlateState", hitRecord.PlateState);
                }
            }

            // DateTime.ToString() with no format uses the current culture, so the text of
            // MatchedTime depends on the machine's regional settings.
            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "MatchedTime", hit.TimeStamp.ToString());

            // For an Overtime hit, VehicleOvertime is dereferenced without a null check. A missing
            // second read throws, and GetHitsXml turns that into a null document for the whole
            // batch.
            if (hit.HitType == HitType.Overtime)
            {
                var elapsedTime = hit.VehicleOvertime.TimeStamp.Subtract(hit.Vehicle.TimeStamp);
                // Validate that the time elapsed format doesn't overflow with Max hours.
                string elapsedTimeFormat = (elapsedTime.Days > 0) ? elapsedTime.ToString(@"d\.hh\:mm\:ss") : elapsedTime.ToString(@"hh\:mm\:ss");
                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "ElapsedTime", elapsedTimeFormat);
            }

            GetVehicleXml(xmlDocument, xmlHitElement, "Vehicle", hit.Vehicle, false);
            // Vehicle2 is only written when VehicleOvertime is set, because GetVehicleXml returns
            // at once on null.
            GetVehicleXml(xmlDocument, xmlHitElement, "Vehicle2", hit.VehicleOvertime, false);

            // A hit with no record ends here, so its XML has no HitPriority, HotlistName, HitType
            // or Attributes element.
            if (hitRecord == null) { return; }

            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "HitPriority", hitRecord.HitPriority.ToString());
            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "HotlistName", hitRecord.HotlistName);
            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "HitType", hitRecord.HitType.ToString());
            GetAttributesXml(xmlDocument, xmlHitElement, hit.HitRecord.Attributes);
        }

        /// <summary>
        /// A null or empty list writes no Attributes element. Each attribute becomes an XML
        /// attribute on one Attributes element, and SetAttribute replaces an existing attribute.
        /// Keys that match once their spaces are removed, such as "Plate Type" and "PlateType",
        /// therefore keep only the value written last.
        /// </summary>
        private static void GetAttributesXml(XmlDocument xmlDocument, XmlElement parentElement, RecordAttributeList attributeList)
        {
            if (attributeList == null || attributeList.Count == 0) { return; }

            var xmlAttributesElement = XmlUtility.CreateEmptyElement(xmlDocument, "Attributes", parentElement);
            foreach (var attribute in attributeList)
            {
                // Keys become XML attribute names with the spaces removed, for example "Plate
                // Type" becomes PlateType. Any other character that is invalid in an XML name is
                // encoded as _xHHHH_ (XmlConvert.DecodeName gives the key back).
                xmlAttributesElement.SetAttribute(XmlConvert.EncodeLocalName(attribute.Key.Replace(" ", "")), attribute.Value);
            }
        }

        /// <summary>
        /// An Image element is written only when the image and its serialized data both exist.
        /// Purpose comes from the caller, not from the image, and Data holds the bytes converted to
        /// text by Conversions.bytes2stringBase64.
        /// </summary>
        private static void GetCameraImageXml(XmlDocument xmlDocument, XmlElement parentElement, CameraImage image, ImagePurposeType purpose)
        {
            if (image == null || image.SerializedData == null) { return; }

            var xmlImageElement = XmlUtility.CreateEmptyElement(xmlDocument, "Image", parentElement);

            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlImageElement, "Purpose", purpose.ToString());
            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlImageElement, "CameraName", image.CameraName);
            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlImageElement, "CameraSource", image.SourceName);

            var data = Conversions.bytes2stringBase64(image.SerializedData);
            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlImageElement, "Data", data);
        }

        /// <summary>
        /// Builds the document for GetLastPendingHits. A null or empty list gives the root alone.
        /// </summary>
        private static XmlDocument GetHitsXml(List<Hit> hits)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                var xmlRootElement = XmlUtility.GetHeader(xmlDocument, "QualaZoReturn");
                // The root QualaZoReturn element is always present. The Hits element is added only
                // when there is at least one hit.
                if (hits == null || !hits.Any()) { return xmlDocument; }

                var xmlHitsElement = XmlUtility.CreateEmptyElement(xmlDocument, "Hits", xmlRootElement);
                // Hits that are null or have no vehicle are skipped. If every hit is skipped, the
                // document still holds an empty Hits element.
                foreach (var hit in hits.Where(hit => hit != null && hit.Vehicle != null))
                {
                    AddHitXmlElement(hit, xmlDocument, xmlHitsElement);
                }

                return xmlDocument;
            }
            catch (Exception ex)
            {
                MessageManager.This.PostError("SimpleHost", "Error getting hit xml", ex);
                return null;
            }
        }

        /// <summary>
        /// Unlike the batch form, this adds HitCategory and UserAction and writes vehicles with
        /// their images and attributes. It leaves out PlateMatched, MatchedTime, HitPriority,
        /// HotlistName and HitType.
        /// </summary>
        private static XmlDocument GetHitXml(Hit pHit)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                var xmlRootElement = XmlUtility.GetHeader(xmlDocument, "QualaZoReturn");
                if (pHit == null || pHit.Vehicle == null) { return xmlDocument; }

                var xmlHitElement = XmlUtility.CreateEmptyElement(xmlDocument, "Hit", xmlRootElement);
                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "HitID", pHit.HitId.ToString().ToUpper());
                // Category and state are written only when a record exists and the value is not
                // empty.
                if (pHit.HitRecord != null && pHit.HitRecord.Category != string.Empty)
                {
                    XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "HitCategory", pHit.HitRecord.Category);
                }
                if (pHit.HitRecord != null && pHit.HitRecord.PlateState != string.Empty)
                {
                    XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "HotlistPlateState", pHit.HitRecord.PlateState);
                }

                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "UserAction", pHit.UserAction.ToString());
                if (pHit.HitType == HitType.Overtime)
                {
                    var elapsedTime = pHit.VehicleOvertime.TimeStamp.Subtract(pHit.Vehicle.TimeStamp);
                    // Validate that the time elapsed format doesn't overflow with Max hours.
                    string elapsedTimeFormat = (elapsedTime.Days > 0)?elapsedTime.ToString(@"d\.hh\:mm\:ss"):elapsedTime.ToString(@"hh\:mm\:ss");
                    XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "ElapsedTime", elapsedTimeFormat);
                }

                GetVehicleXml(xmlDocument, xmlHitElement, "Vehicle", pHit.Vehicle);
                GetVehicleXml(xmlDocument, xmlHitElement, "Vehicle2", pHit.VehicleOvertime);
                if (pHit.HitRecord != null)
                {
                    GetAttributesXml(xmlDocument, xmlHitElement, pHit.HitRecord.Attributes);
                }

                return xmlDocument;
            }
            catch (Exception ex)
            {
                MessageManager.This.PostError("SimpleHost", "Error getting hit xml", ex);
                return null;
            }
        }

        /// <summary>
        /// Each entry becomes a Hit element placed directly under the root, with no Hits wrapper.
        /// It holds the upper-cased guid as HitID and a Vehicle with only PlateNumber. Output order
        /// follows dictionary enumeration.
        /// </summary>
        private static XmlDocument GetLatestXml(Dictionary<Guid, string> pLastXVehicles)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                var xmlRootElement = XmlUtility.GetHeader(xmlDocument, "QualaZoReturn");
                if (pLastXVehicles == null || pLastXVehicles.Keys == null || pLastXVehicles.Keys.Count <= 0) { return xmlDocument; }

                foreach (Guid key in pLastXVehicles.Keys)
                {
                    // Entries with an empty guid or an empty plate are skipped without writing
                    // anything.
                    if (key == Guid.Empty) { continue; }

                    var plateNumber = pLastXVehicles[key];
                    if (string.IsNullOrEmpty(plateNumber)) { continue; }

                    var xmlHitElement = XmlUtility.CreateEmptyElement(xmlDocument, "Hit", xmlRootElement);
                    XmlUtility.CreateElementAndSetValue(xmlDocument, xmlHitElement, "HitID", key.ToString().ToUpper());

                    var xmlVehicleElement = XmlUtility.CreateEmptyElement(xmlDocument, "Vehicle", xmlHitElement);
                    XmlUtility.CreateElementAndSetValue(xmlDocument, xmlVehicleElement, "PlateNumber", plateNumber);
                }

                return xmlDocument;
            }
            catch (Exception ex)
            {
                MessageManager.This.PostError("SimpleHost", "Error getting latest x hits xml", ex);
                return null;
            }
        }

        /// <summary>
        /// Places a single Vehicle element directly under the root, with its images and attributes
        /// included.
        /// </summary>
        private static XmlDocument GetReadXml(Vehicle vehicle)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                var xmlRootElement = XmlUtility.GetHeader(xmlDocument, "QualaZoReturn");
                if (vehicle == null) { return xmlDocument; }

                GetVehicleXml(xmlDocument, xmlRootElement, "Vehicle", vehicle);
                return xmlDocument;
            }
            catch (Exception ex)
            {
                MessageManager.This.PostError("SimpleHost", "Error getting read xml", ex);
                return null;
            }
        }

        /// <summary>
        /// A null vehicle adds nothing. generateImageAndAttributes defaults to true; only the batch
        /// hit path passes false.
        /// </summary>
        private static void GetVehicleXml(XmlDocument xmlDocument, XmlElement parentElement, string vehicleTagName, Vehicle vehicle, bool generateImageAndAttributes = true)
        {
            if (vehicle == null) { return; }
            var xmlVehicleElement = XmlUtility.CreateEmptyElement(xmlDocument, vehicleTagName, parentElement);
            
            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlVehicleElement, "PlateNumber", vehicle.PlateNumber);
            XmlUtility.CreateElementAndSetValue(xmlDocument, xmlVehicleElement, "TimeStamp", vehicle.TimeStamp.ToString());
            if (vehicle.Unit != null)
            {
                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlVehicleElement, "UnitName", vehicle.Unit.Name);
            }
            if (vehicle.User != null)
            {
                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlVehicleElement, "UserName", vehicle.User.FullName);
            }

            // Location is written only when UnitState, its Position and its Address are all set.
            // Latitude comes from Y and longitude from X, and invariant culture keeps the decimal
            // separator a period.
            if (vehicle.UnitState != null && vehicle.UnitState.Position != null && vehicle.UnitState.Address != null)
            {
                var xmlLocationElement = XmlUtility.CreateEmptyElement(xmlDocument, "Location", xmlVehicleElement);
                // A positive civic number is put in front of the street. For example, 123 and
                // "Main St" give "123 Main St", while 0 gives "Main St" alone.
                var streetNumberText = vehicle.Address.CivicNumber > 0 ? vehicle.Address.CivicNumber.ToString() + " " + vehicle.Address.Street : vehicle.Address.Street;
                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlLocationElement, "Latitude", vehicle.Location.Value.Y.ToString(CultureInfo.InvariantCulture));
                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlLocationElement, "Longitude", vehicle.Location.Value.X.ToString(CultureInfo.InvariantCulture));
                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlLocationElement, "Address", streetNumberText);
                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlLocationElement, "ToStreet", vehicle.Address.ForwardIntersectionStreetName);
                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlLocationElement, "FromStreet", vehicle.Address.BackwardIntersectionStreetName);
                XmlUtility.CreateElementAndSetValue(xmlDocument, xmlLocationElement, "Heading", vehicle.UnitState.Position.Heading.MapDegree.ToString(CultureInfo.InvariantCulture));
            }

            // Batch hits stop here, so no images or vehicle attributes are written for them.
            if (generateImageAndAttributes == false) { return; }

            // Images are written in this order: LPR, Context, then Overview, which is the Overview
            // or tire image when present. Each is skipped when it has no data.
            GetCameraImageXml(xmlDocument, xmlVehicleElement, vehicle.LprImage, ImagePurposeType.LPR);
            GetCameraImageXml(xmlDocument, xmlVehicleElement, vehicle.ContextImage, ImagePurposeType.Context);
            if (vehicle.OverviewOrTireImage != null)
            {
                GetCameraImageXml(xmlDocument, xmlVehicleElement, vehicle.OverviewOrTireImage, ImagePurposeType.Overview);
            }
            GetAttributesXml(xmlDocument, xmlVehicleElement, vehicle.Attributes);
        }
        #endregion
    }
}

/*
 * Keeps one process-wide set of zones, permits, permit groups, permit grid headers, polygons and
 * MLPI entries, reached through the lazily created This instance. Every load first clears all
 * collections and resets Changed. It then hands an XML file or string to XmlManagerSerializer, or,
 * in standalone mode, rebuilds only the permit list from files in the local permit-list folder.
 * Lookups scan the collections linearly: by id, by permit or group name, and by association, where
 * GetAssociatedPermitRules uses GetPermitRuleById to find a permit-restriction zone and then
 * gathers other zones that refer to its permit names. PreferredLongTermOvertimeZone has to be set
 * before the first read of This, because only the constructor passes it to the zone collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Services.Xml;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Xml;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Manages zones and permits.
    /// </summary>
    public sealed class ZoneManager : IZoneManager
    {
        #region Constants and fields

        public const char ReservedSeperator = ',';
        public const string ZoneFileNameKey = "zoneFileName";

        /// <summary>
        /// The single shared instance, created on the first read of This and never replaced
        /// afterwards.
        /// </summary>
        private static ZoneManager s_this;
        private readonly GroupOfPermitsCollection m_groupsOfPermits = new GroupOfPermitsCollection();
        private readonly List<Mlpi> m_mlpis = new List<Mlpi>();
        private readonly ZoneCollection m_zones;
        private readonly Collection<PermitGridHeader> m_permitGridHeaders = new Collection<PermitGridHeader>();
        private readonly List<Permit> m_permits = new List<Permit>();
        private readonly NamedPolygon2DCollection m_polygons = new NamedPolygon2DCollection();

        #endregion

        #region Properties

        /// <summary>
        /// Read only when This builds the instance, so setting it later does not reach the existing
        /// ZoneCollection.
        /// </summary>
        public static string PreferredLongTermOvertimeZone { get; set; }

        public static ZoneManager This
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building an
                // instance.
                if (s_this == null)
                {
                    lock (typeof(ZoneManager))
                    {
                        if (s_this == null)
                        {
                            s_this = new ZoneManager(PreferredLongTermOvertimeZone);
                        }
                    }
                }

                return s_this;
            }
        }

        /// <summary>
        /// Gets a boolean that indicate if the zones or permits where changed.
        /// </summary>
        public bool Changed { get; private set; }

        /// <summary>
        /// Permits in group
        /// </summary>
        public GroupOfPermitsCollection GroupsOfPermits => m_groupsOfPermits;

        /// <summary>
        /// Gets the MLPI collection
        /// </summary>
        public List<Mlpi> Mlpis
        {
            get { return m_mlpis; }
        }

        /// <summary>
        /// Permit grid header rules 
        /// </summary>
        public Collection<PermitGridHeader> PermitGridHeaders
        {
            get { return m_permitGridHeaders; }
        }

        /// <summary>
        /// Permit rules
        /// </summary>
        public List<Permit> Permits
        {
            get { return m_permits; }
        }

        /// <summary>
        /// Polygons defined
        /// </summary>
        public NamedPolygon2DCollection Polygons => m_polygons;

        /// <summary>
        /// Zones defined
        /// </summary>
        public ZoneCollection Zones => m_zones;

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so instances can only come from the This property.
        /// </summary>
        private ZoneManager(string preferredLongTermOvertimeZone)
        {
            m_zones = new ZoneCollection(preferredLongTermOvertimeZone);
        }

        #endregion

        #region Public methods

        public void ClearAll()
        {
            m_zones.Clear();
            m_permits.Clear();
            m_groupsOfPermits.Clear();
            m_permitGridHeaders.Clear();
            m_polygons.Clear();
            m_mlpis.Clear();

            // A reload therefore starts out unmodified until MarkAsChanged is called again.
            Changed = false;
        }

        public Mlpi GetMLPI(Guid id)
        {
            // Ids are compared through their string forms, and the loop below returns the first
            // match, or null when nothing matches or the list is empty.
            var result = m_mlpis.Where(p => p.UniqueId.ToString() == id.ToString());

            foreach (var mlpi in result)
            {
                return mlpi;
            }

            return null;
        }

        /// <summary>
        /// Gets the permit restricted Zone.
        /// </summary>
        /// <param name="permitName">The permit name.</param>
        public Zone GetPermitRestriction(string permitName)
        {
            // Overtime zones are skipped. Once permitName is a known group, a zone is returned
            // if one of its restriction names is a permit listed in that group.
            foreach (var zone in Zones.Where(zone => zone != null && !zone.IsZoneOvertime))
            {
                foreach (var perm in zone.PermitRestrictions)
                {
                    foreach (var name in perm.Names)
                    {
                        // The lookup depends only on permitName, so it gives the same group on
                        // every pass; it is null when permitName is not a group name, leaving only
                        // the direct match. Example: group "Resident" lists "A" and "B", and a
                        // non-overtime zone restricts on "B", so GetPermitRestriction("Resident")
                        // returns that zone.
                        var group = GroupsOfPermits.TryGet(permitName);
                        // A direct name match in a restriction selects the zone.
                        if (name == permitName)
                        {
                            return zone;
                        }

                        if (group != null)
                        {
                            foreach (var permitInsideGroup in group.Permits)
                            {
                                if (permitInsideGroup == name)
                                {
                                    return zone;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when no non-overtime zone matches, including when Zones is empty.
            return null;
        }

        /// <summary>
        /// Gets a zone by its ID.
        /// </summary>
        public Zone GetZone(Guid id)
        {
            var result = m_zones.Where(p => p.UniqueId.ToString() == id.ToString());
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Gets the associated permit rules bounded to the provided permit rule.
        /// </summary>
        /// <param name="permitRuleId">The id of the permit rule to search in associations.</param>
        /// <returns>The associated permit rules.</returns>
        public IList<Zone> GetAssociatedPermitRules(Guid permitRuleId)
        {
            // Keyed by zone UniqueId, so a zone referring to several of the rule's permit names is
            // added once. Example: rule R restricts on "P1" and "P2", Z1 refers to both and Z2 to
            // "P2", giving Z1 and Z2 with Z1 listed once.
            var results = new Dictionary<Guid, Zone>();

            if (m_zones.Count > 0)
            {
                // Get the permit rule to search in the associations
                Zone permitRule = GetPermitRuleById(permitRuleId);
                // Null when the id is unknown, belongs to an overtime zone or names a zone without
                // permit restrictions, and the result is then an empty list.
                if (permitRule != null)
                {
                    // Search all the permit rules for association that refer to the provided permit rule.
                    foreach (var permitRestriction in permitRule.PermitRestrictions)
                    {
                        var relatedPermits = permitRestriction.Names;

                        foreach (string permit in relatedPermits)
                        {
                            foreach (var zone in m_zones)
                            {
                                // Don't search the same permit rule.
                                if (zone.UniqueId != permitRule.UniqueId
                                    && zone.RefersToPermit(permit)
                                    && !results.ContainsKey(zone.UniqueId))
                                {
                                    results.Add(zone.UniqueId, zone);
                                }
                            }
                        }
                    }
                }
            }

            return results.Values.ToList();
        }

        public void LoadFile(string pFilePath)
        {
            // Clearing first means anything that the file does not define is gone after the load.
            ClearAll();
            XmlManagerSerializer.LoadFile(pFilePath);
        }

        public void LoadPermitsFromStandalone()
        {
            ClearAll();
            string permitDir = Path.Combine(LocalFilePathBuilder.LocalDirectory, LocalFilePathBuilder.GetPlateListTypeFolder(PlateListType.PermitList));

            // The EndsWith test is case-sensitive, so a file named with an upper-case "XML"
            // extension is dropped even though the search pattern returned it.
            var permitXmlFilePaths = Directory.GetFiles(permitDir, "*.xml").Where(s => s.EndsWith("xml"));

            foreach (var xmlFilePath in permitXmlFilePaths)
            {
                // An XML file is used only when a .txt file with the same base name sits beside
                // it; for example, "X.xml" is read only if "X.txt" exists.
                var filePath = Path.Combine(permitDir, string.Format("{0}.{1}", Path.GetFileNameWithoutExtension(xmlFilePath), "txt"));
                if (File.Exists(filePath))
                {
                    var content = File.ReadAllText(xmlFilePath);
                    var permitList = PermitList.Deserialize(content);

                    if (permitList != null)
                    {
                        // The id is parsed from the file's base name, and if the extracted text is
                        // not a Guid, the Guid constructor throws and ends the loop, keeping only
                        // the permits added before it.
                        var permit = new Permit
                        {
                            UniqueId = new Guid(LocalFilePathBuilder.ExtractPlateListIdFromFilePath(Path.GetFileNameWithoutExtension(xmlFilePath))),
                            Name = permitList.Name
                        };
                        // Only UniqueId and Name are filled, and zones, groups and headers stay
                        // empty after the ClearAll above.
                        Permits.Add(permit);
                    }
                }
            }
        }

        public void LoadXml(string pXmlString)
        {
            ClearAll();
            XmlManagerSerializer.LoadXml(pXmlString);
        }

        public void MarkAsChanged()
        {
            // Only ClearAll sets the flag back to false.
            Changed = true;
        }

        public void ReplacePolygons(NamedPolygon2DCollection polygonList)
        {
            // Clearing and refilling under one lock means code that also locks on m_polygons never
            // sees a half-filled collection; Changed is left untouched.
            lock (m_polygons)
            {
                m_polygons.Clear();
                foreach (var namedPolygon2D in polygonList)
                {
                    m_polygons.Add(namedPolygon2D);
                }
            }
        }

        #endregion

        #region Private methods

        private Zone GetPermitRuleById(Guid permitRuleId)
        {
            Zone permitRule = null;
            foreach (var zone in m_zones)
            {
                // The first non-overtime zone with the id ends the search, and it is returned only
                // if it has permit restrictions; otherwise the result is null even if a later zone
                // shares the id.
                if (!zone.IsZoneOvertime && zone.UniqueId == permitRuleId)
                {
                    if (zone.IsZonePermitRestrictions)
                    {
                        permitRule = zone;
                    }

                    break;
                }
            }

            return permitRule;
        }
        #endregion
    }
}

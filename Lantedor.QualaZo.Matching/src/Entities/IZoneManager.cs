using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Provide zones management methods.
    /// </summary>
    public interface IZoneManager
    {
        #region properties

        /// <summary>
        /// Gets a boolean that indicate if the zones or permits where changed.
        /// </summary>
        bool Changed { get; }

        /// <summary>
        /// Permits in group.
        /// </summary>
        GroupOfPermitsCollection GroupsOfPermits { get; }

        /// <summary>
        /// Permit rules.
        /// </summary>
        List<Permit> Permits { get; }

        /// <summary>
        /// Polygons defined.
        /// </summary>
        NamedPolygon2DCollection Polygons { get; }

        /// <summary>
        /// Permit grid header rules.
        /// </summary>
        Collection<PermitGridHeader> PermitGridHeaders { get; }

        /// <summary>
        /// Zones defined.
        /// </summary>
        ZoneCollection Zones { get; }

        #endregion

        #region methods

        /// <summary>
        /// Implementations reset all zone data and the Changed flag.
        /// </summary>
        void ClearAll();

        /// <summary>
        /// Loads an XML string containing zone and permit definitions.
        /// </summary>
        /// <param name="pXmlString">The XML.</param>
        void LoadXml(string pXmlString);

        /// <summary>
        /// Opens the file.
        /// </summary>
        /// <param name="pFileName">Name of the file.</param>
        void LoadFile(string pFileName);

        /// <summary>
        /// Sets Changed so callers know zones or permits differ from what was loaded.
        /// </summary>
        void MarkAsChanged();

        /// <summary>
        /// Gets a zone by its ID.
        /// </summary>
        /// <param name="id">The zone ID.</param>
        Zone GetZone(Guid id);

        /// <summary>
        /// Gets the associated permit rules bounded to the provided permit rule.
        /// </summary>
        /// <param name="permitRuleId">The id of the permit rule to search in associations.</param>
        /// <returns>The associated permit rules.</returns>
        IList<Zone> GetAssociatedPermitRules(Guid permitRuleId);

        #endregion
    }
}

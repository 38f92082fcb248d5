using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Interface describing the overtime state of the patroller
    /// </summary>
    public interface IOvertimeState : IReadTypeUpdate
    {
        /// <summary>
        /// Zone de temps mort courante.
        /// </summary>
        Zone CurrentOvertime { get; }

        /// <summary>
        /// La liste des zones de temps morts ONLINE dans lesquelles le véhicule se trouve.
        /// La liste permet à des véhicules de se trouver dans plusieurs zones de temps morts à la fois.
        /// </summary>
        /// <remarks>CurrentOvertime dépend de cette liste.</remarks>
        List<Zone> InOvertimes { get; }

        /// <summary>
        /// Auto sélection des zones de temps morts.
        /// </summary>
        bool IsAutoselectActive { get; set; }

        /// <summary>
        /// Indique si le module est en ligne ou hors-ligne.
        /// </summary>
        bool IsModuleActive { get; }

        /// <summary>
        /// Zones de temps morts hors-lignes disponibles.
        /// </summary>
        ICollection<Zone> Overtimes { get; }

        /// <summary>
        /// Déclenché quand la liste InOvertimes change.
        /// </summary>
        event Action<IOvertimeState, IEnumerable<Zone>> InOvertimesChanged;

        /// <summary>
        /// Déclenché quand CurrentOvertime change.
        /// </summary>
        event EventHandler<ZoneChangedEventArgs> OvertimeChanged;

        /// <summary>
        /// Déclenché quand l'auto sélection change.
        /// </summary>
        event Action<bool> AutoSelectChanged;

        /// <summary>
        /// Force la sélection d'une zone de temps mort spécifique.
        /// </summary>
        /// <param name="value">Zone de temps mort.</param>
        void ForceCurrentOvertime(Zone value);

        /// <summary>
        /// Retourne les polygones des zones de temps morts.
        /// </summary>
        /// <returns>Polygones des zones de temps morts.</returns>
        IEnumerable<NamedPolygon2D> GetPolygons();

        /// <summary>
        /// Récupérer les zones de temps morts disponibles.
        /// </summary>
        /// <returns>Zones de temps morts disponibles.</returns>
        ICollection<Zone> GetSortedOvertimes();

        /// <summary>
        /// Résout un conflit entre zones de temps morts qui se chevauchent.
        /// </summary>
        /// <param name="overtime">Zone de temps mort choisie.</param>
        void ResolveConflict(Zone overtime);
    }
}

using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Interface describing the state of the parking operator's permit
    /// </summary>
    public interface IPermitState : IReadTypeUpdate
    {
        /// <summary>
        /// Active zone of the patroller
        /// </summary>
        Permit CurrentPermit { get; }

        /// <summary>
        /// Gets a list of in permits zones.
        /// </summary>
        List<Permit> InPermits { get; }

        /// <summary>
        /// Gets or sets a value indicating whether auto select is active.
        /// </summary>
        bool IsAutoselectActive { get; set; }

        /// <summary>
        /// Gets a value indicating whether this module is active.
        /// </summary>
        bool IsModuleActive { get; }

        /// <summary>
        /// Gets the permits.
        /// </summary>
        List<Permit> Permits { get; }

        /// <summary>
        /// Fired when the in permits list has changed.
        /// </summary>
        event Action<IPermitState, IEnumerable<Permit>> InPermitsChanged;

        /// <summary>
        /// Fired when the current permit has changed.
        /// </summary>
        event EventHandler<PermitChangedEventArgs> PermitChanged;

        /// <summary>
        /// Fired when auto select status has changed.
        /// </summary>
        event Action<bool> AutoSelectChanged;

        /// <summary>
        /// Forces to specified permit to be selected
        /// </summary>
        /// <param name="value">Permit to select</param>
        void ForceCurrentPermit(Permit value);

        /// <summary>
        /// Récupère les polygones des permis
        /// </summary>
        /// <returns>Retourne les polygones des permis</returns>
        IEnumerable<NamedPolygon2D> GetPolygons();

        /// <summary>
        /// Gets the sorted permits.
        /// </summary>
        /// <returns>Permits sorted to give priority to large permits</returns>
        ICollection<Permit> GetSortedPermits();

        /// <summary>
        /// Resolves a pair of overlapping permits
        /// </summary>
        /// <param name="permit">Permit involved with the overlap</param>
        void ResolveConflict(Permit permit);
    }
}

using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Services;
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Interface for all classes implementing the Unit State Changed Listeners
    /// </summary>
    public interface IUnitStateProvider : IProvider<IUnitStateListener>
    {
        /// <summary>
        /// Represents the current unit state aggregating UI, Plate Reader, GPS, Digital Ouput and Digital Input information.
        /// </summary>
        UnitState UnitState { get; }

        /// <summary>
        /// The type of the unit system.
        /// </summary>
        SystemUnitType SystemUnit { get; }

        /// <summary>
        /// Raised when a unit state from the gps, digital output, input or application had changed.
        /// </summary>
        event ProviderEventArgsDelegate<IUnitStateProvider, UnitStateChangedEventArgs>
            UnitStateChanged;

        /// <summary>
        /// Set a position used for proximity checking
        /// </summary>
        /// <param name="pPosition">Position containing longitude and latitude</param>
        void SetPosition(Position pPosition);

        /// <summary>
        /// Gets the translated position from the specified unit state.
        /// </summary>
        /// <param name="pUnitState">The unit state.</param>
        /// <param name="pTranslation">The translation vector.</param>
        /// <returns></returns>
        Position GetTranslatedPosition(UnitState pUnitState, Vector2D pTranslation);
    }
}

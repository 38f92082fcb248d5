/*
 * Tags each asynchronous work item with an operation kind: IAsyncObj exposes its kind through
 * AsyncID, IAsyncProcess queues such items, and DelegateAsync takes one as its argument. No member
 * has an explicit value, so each member's number is its zero-based position in the list.
 * Reordering the list, or inserting into the middle of it, changes what any value already stored
 * or sent will mean.
 */
namespace Lantedor.QualaZo.Common.Threading
{
    /// <summary>
    /// The different types of asynchronous operation
    /// DONT CHANGE ORDERING!!! Let 51-52-521-53-55 intact
    /// </summary>
    public enum AsyncType
    {
        /// <summary>
        /// The async keep alive.
        /// </summary>
        AsyncKeepAlive,

        /// <summary>
        /// The async keep alive from wde to sentinel.
        /// </summary>
        AsyncKeepAlivePatroller,

        /// <summary>
        /// The async hit event.
        /// </summary>
        AsyncHitEvent,

        /// <summary>
        /// The async vehicle event.
        /// </summary>
        AsyncVehicleEvent,

        /// <summary>
        /// The async patroller disconnect event.
        /// </summary>
        AsyncPatrollerDisconnectEvent,

        /// <summary>
        /// The async desktop connect event.
        /// </summary>
        AsyncDesktopConnectEvent,

        /// <summary>
        /// The async desktop disconnect event.
        /// </summary>
        AsyncDesktopDisconnectEvent,

        /// <summary>
        /// The async desktop watch camera event.
        /// </summary>
        AsyncDesktopWatchCameraEvent,

        /// <summary>
        /// The async add watch item.
        /// </summary>
        AsyncAddWatchItem,

        /// <summary>
        /// The async remove watch item.
        /// </summary>
        AsyncRemoveWatchItem,

        /// <summary>
        /// The async desktop start watch unit.
        /// </summary>
        AsyncDesktopStartWatchUnit,

        /// <summary>
        /// The async desktop stop watch unit.
        /// </summary>
        AsyncDesktopStopWatchUnit,

        /// <summary>
        /// The async plate reader disconnect.
        /// </summary>
        AsyncPlateReaderDisconnect,

        /// <summary>
        /// The async unit state.
        /// </summary>
        AsyncUnitState,

        /// <summary>
        /// The async image data.
        /// </summary>
        AsyncImageData,

        /// <summary>
        /// The async camera source info contract is used to send the camera source info
        /// to the watch desktop when a unit is being watched.
        /// </summary>
        AsyncCameraSourceInfoContract,

        /// <summary>
        /// The async camera source info contract is used to send unit cameras source info when producing a
        /// "notify add, update orKeepAlive unit" event.
        /// </summary>
        AsyncUnitCamerasSourceInfoContract,

        /// <summary>
        /// The async vehicle contract.
        /// </summary>
        AsyncVehicleContract,

        /// <summary>
        /// The async lpr unit read data
        /// </summary>
        AsyncLprUnitReadData,

        /// <summary>
        /// The async connected units, when units are connected to the plugin
        /// </summary>
        AsyncConnectedUnits,

        /// <summary>
        /// The async subscibe get image. 
        /// </summary>
        AsyncSubscibeGetImage,

        /// <summary>
        /// The async unsubscibe get image.
        /// </summary>
        AsyncUnsubscibeGetImage,

        /// <summary>
        /// The async vehicle.
        /// </summary>
        AsyncVehicle,

        /// <summary>
        /// The async hit.
        /// </summary>
        AsyncHit,
        
        /// <summary>
        /// The async string.
        /// </summary>
        AsyncString,

        /// <summary>
        /// The async synchronize clock.
        /// </summary>
        AsyncSynchronizeClock,

        /// <summary>
        /// The async set coords.
        /// </summary>
        AsyncSetCoords,

        /// <summary>
        /// The async watch item.
        /// </summary>
        AsyncWatchItem,

        /// <summary>
        /// Async watch item that requires an answer.
        /// </summary>
        AsyncWatchCamera,

        /// <summary>
        /// Patroller has received a message from an external source (ex: Quickx).
        /// </summary>
        AsyncExternalSystemConnect,

        /// <summary>
        /// Reboot command to LPU
        /// </summary>
        AsyncRebootUnit,

        /// <summary>
        /// Thirty-one members come before this one, so AsyncAddPermit has the value 31, and the
        /// add, remove and update groups below keep counting up from here.
        /// </summary>
        AsyncAddPermit,

        /// <summary>
        /// AsyncAddOvertime is 32 and AsyncAddPermitRestriction, next, is 33; each step down the
        /// list adds one.
        /// </summary>
        AsyncAddOvertime,

        AsyncAddPermitRestriction,

        /// <summary>
        /// AsyncAddMLPI ends the add group at 34 and AsyncRemovePermit follows at 35, so an add
        /// member and its matching remove member are not a fixed distance apart: permit is 31 to
        /// 35, MLPI is 34 to 37.
        /// </summary>
        AsyncAddMLPI,

        AsyncRemovePermit,

        /// <summary>
        /// AsyncRemoveZone takes 36, which pushes AsyncRemoveMLPI to 37.
        /// </summary>
        AsyncRemoveZone,

        AsyncRemoveMLPI,

        /// <summary>
        /// The update group starts at 38 with AsyncUpdatePermit and runs through
        /// AsyncUpdateZonesFile at 42.
        /// </summary>
        AsyncUpdatePermit,

        AsyncUpdateOvertime,

        /// <summary>
        /// AsyncUpdateMLPI is 40, one below AsyncUpdatePermitRestriction at 41.
        /// </summary>
        AsyncUpdateMLPI,

        AsyncUpdatePermitRestriction,

        /// <summary>
        /// Last member, with the value 42; adding new members after it keeps every earlier number
        /// intact, while inserting above it shifts every member below the insertion point up by
        /// one.
        /// </summary>
        AsyncUpdateZonesFile,

        /// <summary>
        /// The connection state changed.
        /// </summary>
        ConnectionChanged
    }
}

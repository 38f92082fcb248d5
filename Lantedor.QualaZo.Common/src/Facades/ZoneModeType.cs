namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Indicates the behavior of a zone
    /// None => derives behavior from the zone preferences
    /// MLPI => the zone behaves like an allocation zone<para/>
    ///      => Batch is disabled and Patrol is allowed to run even when the vehicle is not inside any patrollable zone
    /// </summary>
    public enum ZoneModeType
    {
        /// <summary>
        /// None is the first member and so the default value, which defers to the zone preferences
        /// rather than forcing a mode.
        /// </summary>
        None,
        City,
        University,
        /// <summary>
        /// Same behavior as allocation zone
        /// </summary>
        MLPI,
        /// <summary>
        /// Same behavior as MLPI but also uses ParkingEnforcementEmployeeUI to show compliance info.
        /// </summary>
        ParkingEnforcementEssential,
        Motoscan
    }
}

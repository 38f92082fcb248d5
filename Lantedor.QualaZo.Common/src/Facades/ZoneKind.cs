namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// All kinds of zone
    /// </summary>
    public enum ZoneKind
    {
        /// <summary>
        /// Normal patrolling zone
        /// </summary>
        Zone = 0,
        /// <summary>
        /// Permit zone
        /// </summary>
        Permit = 1,
        /// <summary>
        /// Overtime zone
        /// </summary>
        Overtime = 2,
    }
}

namespace Lantedor.Synergis.Common.Enumerations
{
    /// <summary>
    /// Reason for generating a hit alert.
    /// Alert type when HitReason is None: Bike, Overtime, Permit, Hotlist, SpecialCategory, Evidence or Enforcement.
    /// Alert type when HitReason ix flag: General alert.
    /// </summary>
    public enum HitReason
    {
        /// <summary>
        /// None.
        /// </summary>
        None
    }
}

namespace Lantedor.QualaZo.Patroller
{
    /// <summary>
    /// Type of LPR rule.
    /// </summary>
    public enum LprRuleType
    {
        /// <summary>
        /// No rule.
        /// </summary>
        None = 0,

        /// <summary>
        /// Permit rule.
        /// </summary>
        Permit = 1,

        /// <summary>
        /// Hotlist rule.
        /// </summary>
        Hotlist = 2,

        /// <summary>
        /// Overtime rule.
        /// </summary>
        Overtime = 3
    }
}

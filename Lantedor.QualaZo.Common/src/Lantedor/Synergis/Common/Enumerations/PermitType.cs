namespace Lantedor.Synergis.Common.Enumerations
{
    /// <summary>
    /// The different types of permit.
    /// </summary>
    public enum PermitType
    {
        /// <summary>
        /// The default permit.
        /// </summary>
        Default = 0,

        /// <summary>
        /// The permit cannot be opened in the permit editor.
        /// Probably because there is no exporter corresponding to the permit provider.
        /// </summary>
        CannotUseEditor = 1
    }
}

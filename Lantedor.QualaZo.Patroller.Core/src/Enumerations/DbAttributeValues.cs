namespace Lantedor.QualaZo.Patroller.Core.Enumerations
{
    /// <summary>
    /// Wrapper class containing constants used for manual review attributes.
    /// </summary>
    public class DbAttributeValues
    {
        #region Constants

        /// <summary>
        /// Attribute for plates that have been edited by guard.
        /// </summary>
        public const string PlateEdited = "Plate edited";

        /// <summary>
        /// Attribute for plates that have been flagged as misreads by guard.
        /// </summary>
        public const string Misread = "Misread";

        #endregion
    }
}

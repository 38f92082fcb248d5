/*
 * Holds a single public string constant and defines no instance state or methods.
 */
namespace QualaZo.Mobile.ServerContext
{
    using Lantedor.QualaZo.Common;
    using Lantedor.QualaZo.Common.Configuration;
    using Lantedor.QualaZo.Common.Entities;

    /// <summary>
    /// Container for Context settings
    /// </summary>
    public class ContextSettings
    {
        #region Constants

        /// <summary>
        /// The trailing dot means a name appended to it forms a dotted string, e.g. MainPrefix +
        /// "Name" gives "Mobile.Context.Name".
        /// </summary>
        public const string MainPrefix = "Mobile.Context.";

        #endregion
    }
}

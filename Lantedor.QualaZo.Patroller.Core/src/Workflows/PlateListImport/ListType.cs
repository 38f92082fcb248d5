#region Using Directives

#endregion Using Directives

namespace Lantedor.QualaZo.Patroller.Core.Workflows.PlateListImport
{
    /// <summary>
    /// List type.
    /// </summary>
    public enum ListType
    {
        /// <summary>
        /// Hotlist imported from Security Center.
        /// </summary>
        Hotlist = 0,

        /// <summary>
        /// Permit list imported from Security Center.
        /// </summary>
        Permit = 1
    }
}

#region Using Directives

using Lantedor.Workspace.Options;

#endregion Using Directives

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Represents options page.
    /// </summary>
    public interface IQualazoOptionsPage : IOptionsPage
    {
        /// <summary>
        /// Displays the help of the user control.
        /// </summary>
        void DisplayHelp();
    }
}

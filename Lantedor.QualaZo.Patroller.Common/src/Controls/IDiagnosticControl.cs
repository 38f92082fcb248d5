namespace Lantedor.QualaZo.Patroller.Common.Controls
{
    /// <summary>
    /// Control that will be placed in the diagnostics window.
    /// </summary>
    public interface IDiagnosticControl
    {
        /// <summary>
        /// Title used to display in the diagnostic window.
        /// </summary>
        string Title { get; }
    }
}

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Launch arguments; Modules is kept as a string rather than a typed module value.
    /// </summary>
    public interface IDefaultCommandLineArguments
    {
        /// <summary>
        /// Qualazo modules to load. N.B. We use a string instead of HostingModule.
        /// so that it doesn't block when there is no connection to the server after
        /// software upgrade.
        /// </summary>
        string Modules { get; set; }
    }
}

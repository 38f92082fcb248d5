using Lantedor.Workspace;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface that contains default command line arguments
    /// </summary>
    public interface IPatrollerDefaultCommandLineArguments : IDefaultCommandLineArguments
    {
        /// <summary>
        /// Gets or sets whether the patroller should automatically connect.
        /// </summary>
        bool AutoConnect { get; set; }

        /// <summary>
        /// Gets or sets the password used to login on Security Center.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets the username used to login on Security Center.
        /// </summary>
        string Username { get; set; }
    }
}

using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.Utils;
using Lantedor.Windows.Data.CommandLine;

namespace Lantedor.QualaZo.Patroller
{
    /// <summary>
    /// Command line arguments specific to QualaZo Patroller
    /// </summary>
    public sealed class PatrollerDefaultCommandLineArguments : DefaultCommandLineArguments, QualaZo.Common.Facades.IPatrollerDefaultCommandLineArguments
    {
        #region Fields
        private bool? m_autoConnect;
        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether the Patroller should automatically connect to Security Center on start up.
        /// </summary>
        [CommandLineOption(Name = "c", LongName = "AutoConnect", Description = "Automatically connect to the Patroller")]
        public bool AutoConnect
        {
            get
            {
                // A value given explicitly, true or false, always wins over the value inferred
                // from the username.
                if (m_autoConnect.HasValue)
                {
                    return m_autoConnect.Value;
                }
                // When AutoConnect is unspecified, the application will attempt to connect if some credentials were specified (i.e. user name, or user name and password)
                return !string.IsNullOrEmpty(Username);
            }
            set
            {
                m_autoConnect = value;
            }
        }

        /// <summary>
        /// The password to use when connecting the Patroller to Security Center.
        /// </summary>
        [CommandLineOption(Name = "w", LongName = "Password", Description = "Patroller authentication password")]
        public string Password { get; set; }

        /// <summary>
        /// The user name to use when connecting the Patroller to Security Center. 
        /// </summary>
        [CommandLineOption(Name = "u", LongName = "Username", Description = "Patroller authentication username")]
        public string Username { get; set; }
        #endregion

        #region Explicit interface implementation
        string QualaZo.Common.Facades.IDefaultCommandLineArguments.Modules
        {
            get
            {
                // This explicit interface member maps straight to the base Modules property, so
                // both names read and write the same value.
                return base.Modules;
            }
            set
            {
                base.Modules = value;
            }
        }
        #endregion
    }
}

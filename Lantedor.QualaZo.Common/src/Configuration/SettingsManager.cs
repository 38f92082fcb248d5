using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Configuration
{
    /// <summary>
    /// Registry of the loaded settings variables by path, shared by every AssemblySetting so that a
    /// path is owned by one variable across assemblies. Internal, so that it does not collide with
    /// the application's static SettingsManager of the same name in other assemblies.
    /// </summary>
    internal sealed class SettingsManager
    {
        private static readonly SettingsManager s_this = new SettingsManager();

        private SettingsManager()
        {
        }

        public static SettingsManager This
        {
            get { return s_this; }
        }

        /// <summary>
        /// Variables by their settings path.
        /// </summary>
        public Dictionary<string, Variable> NameVariables { get; } = new Dictionary<string, Variable>();
    }
}

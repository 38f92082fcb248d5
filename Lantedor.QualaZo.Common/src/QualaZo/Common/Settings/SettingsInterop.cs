using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Diagnostics;

namespace QualaZo.Common.Settings
{
    /// <summary>
    /// Entry point of the settings: each assembly handed to Init gets its AssemblySetting, which
    /// fills the assembly's [Settings] members from the config file beside it; values are then
    /// changed by path and written back to those files.
    /// </summary>
    public static class SettingsInterop
    {
        private static readonly object s_lock = new object();
        private static readonly List<AssemblySetting> s_assemblySettings = new List<AssemblySetting>();

        /// <summary>
        /// The settings loaded so far, one per assembly.
        /// </summary>
        public static IList<AssemblySetting> AssemblySettings
        {
            get { lock (s_lock) { return s_assemblySettings.ToList(); } }
        }

        /// <summary>
        /// Loads the settings of an assembly from its config file; an assembly already loaded is
        /// left as it is.
        /// </summary>
        public static AssemblySetting Init(Assembly assembly)
        {
            lock (s_lock)
            {
                var existing = s_assemblySettings.FirstOrDefault(s => s.Assembly == assembly);
                if (existing != null)
                {
                    return existing;
                }
                var assemblySetting = new AssemblySetting(assembly);
                s_assemblySettings.Add(assemblySetting);
                return assemblySetting;
            }
        }

        /// <summary>
        /// Loads the settings of every assembly (.dll and .exe) in a folder; one that cannot be
        /// loaded is reported and skipped.
        /// </summary>
        public static void LoadAssembliesInPath(string path)
        {
            var files = Directory.GetFiles(path, "*.dll").Concat(Directory.GetFiles(path, "*.exe"));
            foreach (var file in files)
            {
                try
                {
                    Init(Assembly.LoadFrom(file));
                }
                catch (Exception ex)
                {
                    MessageManager.This.PostWarning("Settings", "Could not load the settings of " + file, ex);
                }
            }
        }

        /// <summary>
        /// Sets the setting at this path (converting text to the setting's type) and, when asked,
        /// writes its assembly's config file.
        /// </summary>
        public static void SetSettingValue(string path, object value, bool save)
        {
            Variable variable;
            lock (s_lock)
            {
                if (!SettingsManager.This.NameVariables.TryGetValue(path, out variable))
                {
                    throw new ArgumentException("Unknown setting " + path, nameof(path));
                }
            }

            variable.Value = variable.ConvertValue(value);
            if (save)
            {
                variable.AssemblySetting.SaveXml(false);
            }
        }

        /// <summary>
        /// Writes the config file of every loaded assembly.
        /// </summary>
        public static void Save()
        {
            foreach (var assemblySetting in AssemblySettings)
            {
                assemblySetting.SaveXml(false);
            }
        }

        /// <summary>
        /// Forgets every loaded assembly and setting path.
        /// </summary>
        public static void Clear()
        {
            lock (s_lock)
            {
                s_assemblySettings.Clear();
                SettingsManager.This.NameVariables.Clear();
            }
        }
    }
}

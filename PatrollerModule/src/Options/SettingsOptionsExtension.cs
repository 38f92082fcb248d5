/*
 * An options extension of the Patroller options module whose options are Patroller settings: each
 * key is loaded from the setting it stands for, and saved to it through SettingsInterop, which
 * writes the settings file of that setting's assembly (the files ConfigurationService loads). A key
 * with no setting path is shown and not saved: its value follows from the licence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Workspace.Options;
using QualaZo.Common.Settings;

namespace Lantedor.QualaZo.Patroller.Module.Options
{
    public abstract class SettingsOptionsExtension : OptionsExtension
    {
        private readonly List<Tuple<string, string, Func<object>, Func<object, object>>> m_options =
            new List<Tuple<string, string, Func<object>, Func<object, object>>>();

        protected SettingsOptionsExtension(string name)
            : base(name)
        {
        }

        public override IEnumerable<string> Keys => m_options.Select(option => option.Item1);

        public override bool IsReadOnly(string key) => m_options.First(option => option.Item1 == key).Item2 == null;

        public override void Load()
        {
            foreach (var option in m_options)
                this[option.Item1] = option.Item3();
        }

        public override void Save()
        {
            foreach (var option in m_options.Where(option => option.Item2 != null))
                SettingsInterop.SetSettingValue(option.Item2, option.Item4(this[option.Item1]), true);
        }

        /// <summary>Declares a key: the setting path it is saved to (null: not saved), how its value
        /// is read from the setting and, when the types differ, how it is turned into the setting's value.</summary>
        protected void Add(string key, string settingPath, Func<object> read, Func<object, object> toSetting = null)
        {
            m_options.Add(Tuple.Create(key, settingPath, read, toSetting ?? (value => value)));
        }
    }
}

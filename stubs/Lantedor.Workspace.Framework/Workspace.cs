// Stand-in for the maker's Lantedor.Workspace workspace class: the object a WPF program (030, 031)
// derives its workspace from. A host framework: it keeps the services, options, modules and monitors
// the program registers and runs the initialization steps in order (options, modules, one monitor
// per screen, then Initialized); it draws nothing itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Lantedor.Workspace.Commands;
using Lantedor.Workspace.Monitors;
using Lantedor.Workspace.Options;
using Lantedor.Workspace.Services;
using Lantedor.Workspace.Tasks;

namespace Lantedor.Workspace
{
    public class Workspace : DependencyObject, IWorkspace, IDisposable
    {
        private readonly List<object> m_modules = new List<object>();
        private readonly List<IMonitor> m_monitors = new List<IMonitor>();

        public Workspace()
        {
            Services = new ServiceCollection();
            Options = new OptionsCollection(() => GetPersistenceFile());
        }

        public event EventHandler<InitializedEventArgs> Initialized;

        /// <summary>Raised when the task buttons must re-evaluate what they show.</summary>
        public event EventHandler TaskExtensionsRefreshed;

        public virtual string ApplicationName => GetType().Assembly.GetName().Name;

        public virtual bool SupportsMultipleScreen => true;

        public virtual string MachineApplicationDataFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ApplicationName);

        public virtual string LocalApplicationDataFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationName);

        /// <summary>The options file name, inside the data folder.</summary>
        public string SettingsFileName => ApplicationName + ".Options.xml";

        /// <summary>True when the program starts without its custom modules.</summary>
        public bool SafeMode { get; protected set; }

        public ServiceCollection Services { get; }

        public OptionsCollection Options { get; }

        IServiceCollection IWorkspace.Services => Services;

        IOptionsCollection IWorkspace.Options => Options;

        public IList<IMonitor> Monitors => m_monitors;

        /// <summary>The monitor of the default screen, else the first one.</summary>
        public MonitorBase ActiveMonitor =>
            m_monitors.OfType<MonitorBase>().FirstOrDefault(monitor => monitor.IsDefault) ?? m_monitors.OfType<MonitorBase>().FirstOrDefault();

        public ITaskExtension RootTaskExtension { get; private set; }

        /// <summary>Runs the start-up steps: options, modules, monitors, then Initialized.</summary>
        public virtual void Initialize()
        {
            InitializeOptions();
            InitializeModules(0, 100);

            var screens = SupportsMultipleScreen
                ? System.Windows.Forms.Screen.AllScreens
                : new[] { System.Windows.Forms.Screen.PrimaryScreen };
            var uniqueId = 0;
            foreach (var screen in screens)
            {
                var monitor = CreateMonitor(uniqueId++, screen);
                if (monitor != null)
                    m_monitors.Add(monitor);
            }

            RootTaskExtension = CreateRootTaskExtension();
            OnInitialized(new InitializedEventArgs());
        }

        /// <summary>The module classes the program offers for type T.</summary>
        public virtual IList<Type> GetPlugins<T>()
        {
            return new List<Type>();
        }

        /// <summary>Asks the task buttons to re-evaluate what they show.</summary>
        public void RefreshTaskExtensions()
        {
            TaskExtensionsRefreshed?.Invoke(this, EventArgs.Empty);
        }

        public virtual void EvaluateCommand(IWorkspaceCommand command, EvaluateCommandEventArgs args)
        {
        }

        public virtual void ExecuteCommand(IWorkspaceCommand command, ExecuteCommandEventArgs args)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            CleanupModules();
            foreach (var monitor in m_monitors)
                (monitor as IDisposable)?.Dispose();
            m_monitors.Clear();
        }

        protected virtual void OnInitialized(InitializedEventArgs e)
        {
            Initialized?.Invoke(this, e);
        }

        protected virtual void InitializeOptions()
        {
        }

        /// <summary>Creates one instance of each workspace extension the plug-in list names.</summary>
        protected virtual void InitializeModules(int minProgress, int maxProgress)
        {
            foreach (var type in GetPlugins<IWorkspaceExtension>())
                m_modules.Add(Activator.CreateInstance(type));
        }

        protected virtual void CleanupModules()
        {
            foreach (var module in m_modules)
                (module as IDisposable)?.Dispose();
            m_modules.Clear();
        }

        protected virtual IMonitor CreateMonitor(int uniqueId, System.Windows.Forms.Screen screen)
        {
            return null;
        }

        protected virtual ITaskExtension CreateRootTaskExtension()
        {
            return null;
        }

        protected virtual string GetPersistenceFile()
        {
            return Path.Combine(LocalApplicationDataFolder, SettingsFileName);
        }
    }
}

namespace Lantedor.Workspace.Services
{
    /// <summary>The services registered in a workspace, found by type.</summary>
    public class ServiceCollection : IServiceCollection
    {
        private readonly List<object> m_services = new List<object>();

        public void Add(object service)
        {
            m_services.Add(service);
        }

        /// <summary>The first service of type T, or null.</summary>
        public T Get<T>() where T : class
        {
            foreach (var service in m_services)
            {
                if (service is T found)
                    return found;
            }

            return null;
        }
    }
}

namespace Lantedor.Workspace.Options
{
    /// <summary>The options of a workspace: named extensions of key/value pairs, kept in one XML file.</summary>
    public class OptionsCollection : IOptionsCollection
    {
        private readonly Func<string> m_persistenceFile;
        private readonly Dictionary<string, OptionsExtension> m_extensions = new Dictionary<string, OptionsExtension>();

        public OptionsCollection(Func<string> persistenceFile)
        {
            m_persistenceFile = persistenceFile;
        }

        /// <summary>The extension of that name; created empty on first use.</summary>
        public OptionsExtension this[string name]
        {
            get
            {
                if (!m_extensions.TryGetValue(name, out var extension))
                {
                    extension = new OptionsExtension(name);
                    m_extensions.Add(name, extension);
                }

                return extension;
            }
        }

        IOptionsExtension IOptionsCollection.this[string name] => this[name];

        /// <summary>Reads the options file, when there is one:
        /// &lt;Options&gt;&lt;Extension Name=".."&gt;&lt;Option Key=".." Value=".."/&gt;&lt;/Extension&gt;&lt;/Options&gt;.</summary>
        public void Load()
        {
            var file = m_persistenceFile();
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return;

            var document = System.Xml.Linq.XDocument.Load(file);
            foreach (var extension in document.Root.Elements("Extension"))
            {
                var options = this[(string)extension.Attribute("Name")];
                foreach (var option in extension.Elements("Option"))
                    options.SetFromText((string)option.Attribute("Key"), (string)option.Attribute("Value"));
            }
        }

        /// <summary>Writes every option to the options file.</summary>
        public void Save()
        {
            var file = m_persistenceFile();
            var directory = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);

            var root = new System.Xml.Linq.XElement("Options");
            foreach (var extension in m_extensions.Values)
                root.Add(extension.ToXml());
            new System.Xml.Linq.XDocument(root).Save(file);
        }
    }

    /// <summary>One named group of options.</summary>
    public class OptionsExtension : IOptionsExtension
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public OptionsExtension(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The value of the option, or null when it is not set.</summary>
        public object this[string key]
        {
            get { return m_values.TryGetValue(key, out var value) ? value : null; }
            set { m_values[key] = value; }
        }

        /// <summary>Sets an option read from the file, keeping the type of a value already set (enums too).</summary>
        internal void SetFromText(string key, string text)
        {
            var current = this[key];
            if (current == null)
                m_values[key] = text;
            else if (current is Enum)
                m_values[key] = Enum.Parse(current.GetType(), text);
            else
                m_values[key] = Convert.ChangeType(text, current.GetType(), System.Globalization.CultureInfo.InvariantCulture);
        }

        internal System.Xml.Linq.XElement ToXml()
        {
            var element = new System.Xml.Linq.XElement("Extension", new System.Xml.Linq.XAttribute("Name", Name));
            foreach (var pair in m_values)
            {
                element.Add(new System.Xml.Linq.XElement("Option",
                    new System.Xml.Linq.XAttribute("Key", pair.Key),
                    new System.Xml.Linq.XAttribute("Value", Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture))));
            }

            return element;
        }
    }
}

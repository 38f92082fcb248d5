// Stand-in for the maker's Lantedor.Workspace workspace class: the object a WPF program (030, 031)
// derives its workspace from. A host framework: it keeps the services, options, modules and monitors
// the program registers and runs the initialization steps in order (options, modules, one monitor
// per screen, then Initialized); it draws nothing itself. Modules and options extensions come from
// the module classes the program's GetPlugins names.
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
            Options = new OptionsCollection();
        }

        public event EventHandler<InitializedEventArgs> Initialized;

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

        /// <summary>True once the workspace is connected to what it works with.</summary>
        public bool IsConnected { get; protected set; }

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

        /// <summary>The module classes of type T; none unless the program names its modules.</summary>
        public virtual IList<Type> GetPlugins<T>()
        {
            return Type.EmptyTypes;
        }

        /// <summary>Asks the task buttons to re-evaluate what they show; the stand-in draws none.</summary>
        public void RefreshTaskExtensions()
        {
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

        /// <summary>Creates one instance of each options extension the modules offer.</summary>
        protected virtual void InitializeOptions()
        {
            foreach (var type in GetPlugins<OptionsExtension>())
                Options.Add((OptionsExtension)Activator.CreateInstance(type));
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

        /// <summary>The file of the workspace's own state. The options extensions keep their values
        /// themselves, so the stand-in writes nothing there.</summary>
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
    /// <summary>The options of a workspace: the extensions its modules offer, found by name.</summary>
    public class OptionsCollection : IOptionsCollection
    {
        private readonly List<OptionsExtension> m_extensions = new List<OptionsExtension>();

        /// <summary>The extension of that name, or null when no module offers it.</summary>
        public OptionsExtension this[string name] => m_extensions.FirstOrDefault(extension => extension.Name == name);

        IOptionsExtension IOptionsCollection.this[string name] => this[name];

        public void Add(OptionsExtension extension)
        {
            m_extensions.Add(extension);
        }

        /// <summary>Each extension reads its options from where it keeps them.</summary>
        public void Load()
        {
            foreach (var extension in m_extensions)
                extension.Load();
        }

        /// <summary>Each extension writes its options where it keeps them.</summary>
        public void Save()
        {
            foreach (var extension in m_extensions)
                extension.Save();
        }

        public IEnumerator<IOptionsExtension> GetEnumerator() => m_extensions.Cast<IOptionsExtension>().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>One named group of options, offered by a module: its keys, their values and the
    /// callbacks told when a value changes. Where the values are kept is the extension's own matter
    /// (Load, Save).</summary>
    public abstract class OptionsExtension : DependencyObject, IOptionsExtension
    {
        private static readonly Dictionary<string, DependencyProperty> s_properties = new Dictionary<string, DependencyProperty>();
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        private readonly Dictionary<string, PropertyChangedCallback> m_callbacks = new Dictionary<string, PropertyChangedCallback>();

        protected OptionsExtension(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public abstract IEnumerable<string> Keys { get; }

        /// <summary>The value of the option, or null when it is not set. Setting another value tells
        /// the callbacks registered for the key.</summary>
        public object this[string key]
        {
            get { return m_values.TryGetValue(key, out var value) ? value : null; }
            set
            {
                var old = this[key];
                m_values[key] = value;
                if (!Equals(old, value) && m_callbacks.TryGetValue(key, out var callback))
                    callback(this, new DependencyPropertyChangedEventArgs(GetProperty(key), old, value));
            }
        }

        public virtual bool IsReadOnly(string key) => false;

        public abstract void Load();

        public abstract void Save();

        /// <summary>Calls back each time the option's value changes.</summary>
        public void RegisterPropertyChangedCallback(string key, PropertyChangedCallback callback)
        {
            m_callbacks.TryGetValue(key, out var registered);
            m_callbacks[key] = registered + callback;
        }

        /// <summary>The property named by the key, which the change arguments carry.</summary>
        private DependencyProperty GetProperty(string key)
        {
            var id = GetType().FullName + "." + key;
            lock (s_properties)
            {
                if (!s_properties.TryGetValue(id, out var property))
                {
                    property = DependencyProperty.Register(key, typeof(object), GetType());
                    s_properties.Add(id, property);
                }

                return property;
            }
        }
    }
}

/*
 * Keeps one assembly's settings in step with an XML config file next to it. The constructor
 * derives the file name and calls Load. Load reads the appSettings pairs into AppSettings, builds
 * a Variable for each supported static field or property that carries a SettingsAttribute, and
 * registers those variables by path in the shared SettingsManager.This.NameVariables. Saving walks
 * the variables in path order and writes only non-default values, and deletes the file when none
 * remain. A setting whose path ends in .ConfigScope selects a second, scoped file; when its value
 * changes, SaveXml(bool) rebuilds the scope-path variables, saves, clears everything, reloads and
 * raises ScopeFileExtensionChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.IO;

namespace Lantedor.QualaZo.Common.Configuration
{
    /// <summary>
    ///     Class: AssemblySetting.
    /// </summary>
    public sealed class AssemblySetting
    {
        #region Constants

        /// <summary>
        /// Suffix that marks the scope setting: LoadXml matches it at the end of keys, and
        /// LoadSettings matches it at the end of property paths.
        /// </summary>
        public const string ConfigScope = ".ConfigScope";

        /// <summary>
        /// Element and attribute names of the layout
        /// &lt;configuration&gt;&lt;appSettings&gt;&lt;add key="..." value="..."/&gt;, shared by
        /// LoadXml and SaveXml(string).
        /// </summary>
        private const string AddName = "add";
        private const string AppSettingsName = "appSettings";
        private const string KeyName = "key";
        private const string RootName = "configuration";
        private const string ValueName = "value";

        #endregion Constants

        #region Private Fields

        private bool ShowDebug;

        #endregion Private Fields

        #region Public Properties

        /// <summary>String version of the scope file. Empty string if there is nothing.</summary>
        public string ScopeFileExtension
        {
            get 
            {
                return m_scopeFileExtension;
            }
        }

        /// <summary>
        /// The XmlIgnore markers keep these members out of any XmlSerializer output; the config
        /// file itself is built by hand with XmlDocument in SaveXml(string).
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> AppSettings { get; } = new Dictionary<string, string>();
        [XmlIgnore]
        public Assembly Assembly { get; private set; }
        /// <summary>
        /// Set once in the constructor; every load, and every save outside a scope switch, uses
        /// this path.
        /// </summary>
        [XmlIgnore]
        public string FileName { get; private set; }

        /// <summary>
        ///     The IsVersionAllowed is flagged to true after saving the file if there are no new settings to be saved. If there
        ///     are at least one new setting to be saved after a scope change we save and pass this flag to false.
        ///     This will allow the setup to be aware of updating the files or not.
        /// </summary>
        [XmlIgnore]
        public bool IsVersionAllowed { get; private set; }

        /// <summary>Absolute name of the file including extension.</summary>
        [XmlIgnore]
        public string ScopeFileName 
        {
            get
            {
                // With no scope extension, the scoped file is simply the main config file.
                if (string.IsNullOrEmpty(m_scopeFileExtension))
                {
                    return FileName;
                }

                var location = Path.GetDirectoryName(FileName);
                // Example: FileName C:\App\Foo.config with extension Site1 gives Foo Site1.config,
                // which the next line places in C:\App\Config. Replace acts on every ".config" in
                // the name.
                var filename = Path.GetFileName(FileName).Replace(".config", " " + m_scopeFileExtension + ".config");
                return location + "\\Config\\" + filename;
            }
        }

        /// <summary>Settings path of the scope variable. Empty string if there is none.</summary>
        public string ScopeFilePath
        {
            get 
            {
                // Stays empty until LoadSettings has found a scope variable.
                return m_scopeVariable?.Path ?? string.Empty;
            }
        }

        /// <summary>
        /// Filled by LoadSettings. A scope switch first removes the scope-path entries, then clears
        /// the whole list with DefaultAndClear before reloading.
        /// </summary>
        [XmlIgnore]
        public VariableList<Variable> Variables { get; } = new VariableList<Variable>();

        #endregion Public Properties

        /// <summary>
        /// Current scope value. LoadXml sets it from a .ConfigScope key and SaveXml(bool) sets it
        /// from the scope variable; empty means there is no scoped file.
        /// </summary>
        private string m_scopeFileExtension =string.Empty;

        /// <summary>Event raised when the ScopeFileExtension changed</summary>
        public event EventHandler ScopeFileExtensionChanged
        {
            // The custom accessors store handlers in m_scopeFileExtensionChanged, which
            // SaveXml(bool) invokes only at the end of a scope switch.
            add
            {
                m_scopeFileExtensionChanged += value;
            }
            remove
            {
                m_scopeFileExtensionChanged -= value;
            }
        }

        private EventHandler m_scopeFileExtensionChanged;
        /// <summary>
        /// The variable whose value picks the scope. It is null when LoadSettings found no such
        /// setting, and then SaveXml(bool) just saves the main file.
        /// </summary>
        private Variable m_scopeVariable;
        #region method: AssemblySettings

        /// <summary>
        ///     Initializes a new instance of the AssemblySetting class.
        /// </summary>
        /// <param name="pAssembly"></param>
        public AssemblySetting(Assembly pAssembly)
        {
            Assembly = pAssembly;
            // Keeps the location up to and including its last dot, then adds "config". Example:
            // C:\App\Foo.dll gives C:\App\Foo.config. A location with no dot (LastIndexOf returns
            // -1) gives just "config".
            FileName = pAssembly.Location.Substring(0, pAssembly.Location.LastIndexOf('.') + 1) + "config";

            // Because Load runs here, an instance is fully loaded and registered in
            // SettingsManager.This.NameVariables as soon as it is constructed.
            Load();
        }

        #endregion method: AssemblySettings

        #region Public Methods

        /// <summary>Save as an atomic transaction the current settings and update the filename based on scope.</summary>
        /// <remarks>
        /// ScopedAssemblySettings and SingletonSettings together are complex to the extent to which how some
        /// parameters configured for a specific assembly can be updated in the application itself and generalized somehow.
        /// Most of the settings are done though assemblies of ScopedAssemblySettings. But the scope definition is a
        /// singleton of the same class. There could be a more robust way to implement this but the scope change should be
        /// kept minimal because everything else would have to totally restart and get refreshed.
        /// </remarks>
        public void SaveXml(bool pShowMessage)
        {
            // Without a scope variable the scope can never change, so only the main file is
            // written.
            if (m_scopeVariable == null)
            {
                SaveXml(this.FileName);
                return;
            }

            // UserInterfaceValue might be null but not Value.
            m_scopeVariable.UpdateValue();

            // The value is compared as a string with the current extension; a match means no scope
            // switch, just a plain save.
            if (m_scopeVariable.Value.ToString() == m_scopeFileExtension)
            {
                SaveXml(this.FileName);
                return;
            }

            // Kept only for the message shown at the end.
            var previousValue = m_scopeFileExtension;
            m_scopeFileExtension = m_scopeVariable.Value.ToString();

            // Scope configfile
            RemoveConfigScopeAppSettings();
            // The old scope-path variables are unregistered from the shared collection before they
            // are dropped, so their rebuilt replacements do not meet stale entries.
            RemoveVariableFromNameCollection(true);
            RemoveConfigScopeVariables();

            // An empty extension loads no scoped file, so LoadSettings runs with no scope-path
            // keys in AppSettings. This LoadXml call is not wrapped in a try: an exception from
            // it, such as a key already present in AppSettings, leaves the method before anything
            // is saved.
            if (m_scopeFileExtension.Length > 0)
            {
                LoadXml(ScopeFileName);
            }

            // Rebuilds only the variables whose paths pass IsConfigScopePath, now reading the
            // scoped keys.
            LoadSettings(true);

            // Sets the value to what is currently coded (value and user interface value, if not none).
            m_scopeVariable.UserInterfaceValue = m_scopeFileExtension;
            m_scopeVariable.UpdateValue();
            // Registers only the rebuilt scope-path variables; the others were never unregistered.
            AddVariableToNameCollection(true);

            // Save
            SaveXml(FileName);
            // Captures the flag computed by the SaveXml(FileName) call just above.
            var versionAllowed = IsVersionAllowed;

            // Reset
            RemoveVariableFromNameCollection(false);
            // Full teardown: every variable is unregistered, reset and removed, and AppSettings is
            // emptied. Load then starts from the file just written, which now holds the new scope
            // value.
            Variables.DefaultAndClear();
            AppSettings.Clear();

            // Reload
            Load();
            // Set after Load so that a scope switch reports what the save above found.
            IsVersionAllowed = versionAllowed;
            // Raised after the reload, so handlers see the new variables and the new
            // ScopeFileExtension.
            m_scopeFileExtensionChanged?.Invoke(this, EventArgs.Empty);

            if (pShowMessage)
            {
                ShowScopeChangedMessage(previousValue);
            }
        }

        // Apart from SaveXml, so that a save runs where WPF cannot be loaded (Mono).
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowScopeChangedMessage(string previousValue)
        {
                // Empty extensions are shown as "None". Example: a switch from no scope to Site1
                // reads "from None to Site1".
                System.Windows.MessageBox.Show("The scope has changed from " + (string.IsNullOrEmpty(previousValue)  ? "None" : previousValue) + " to " + (string.IsNullOrEmpty(m_scopeFileExtension) ? "None" : m_scopeFileExtension) +
                  "\r\nAll settings have been reloaded." +
                  "\r\nRe-run the LPR application.");
        }

        /// <summary>
        ///     Reset all changes: undo changes from variables.
        /// </summary>
        public void UndoChanges()
        {
            foreach (var variable in Variables)
            {
                // Only pending interface values are dropped; Value is not changed here.
                variable.UserInterfaceValue = null;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        ///     Add all variable to the SettingsManager NameVariables
        /// </summary>
        /// <param name="configScopeOnly"></param>
        private void AddVariableToNameCollection(bool configScopeOnly)
        {

            // Registers variables by path in the process-wide SettingsManager.This.NameVariables.
            // With configScopeOnly, only scope-path variables are touched. An existing entry for
            // the same path is replaced, so the variable registered last wins.
            for (int i = 0; i < Variables.Count; i++)
            {
                // Failures are caught per variable and posted as warnings, so one bad entry does
                // not stop the others from registering.
                try
                {
                    if (!configScopeOnly || IsConfigScopePath(Variables[i].Path))
                    {
                        if (!SettingsManager.This.NameVariables.ContainsKey(Variables[i].Path))
                        {
                            SettingsManager.This.NameVariables.Add(Variables[i].Path, Variables[i]);
                        }
                        else
                        {
                            // Replacement is remove-then-add. A failed remove becomes an
                            // exception, which the catch below reports as a warning.
                            var removed = SettingsManager.This.NameVariables.Remove(Variables[i].Path);

                            if (!removed)
                            {
                                throw new Exception("Could not remove variable with path = " + Variables[i].Path);
                            }

                            SettingsManager.This.NameVariables.Add(Variables[i].Path, Variables[i]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (i >= 0 && i < Variables.Count)
                    {
                        // The warning text depends on whether the entry itself is null, because a
                        // null entry has no Path to report.
                        if (Variables[i] == null)
                        {
                            MessageManager.This.PostWarning("Loading settings", string.Format("Variable is null at index = {0}.", i), ex);
                        }
                        else
                        {
                            MessageManager.This.PostWarning("Loading settings", string.Format("Problem loading variable with Path={0} with Value={1} at index={2}.", Variables[i].Path, Variables[i].Value, i), ex);
                        }
                    }
                    else
                    {
                        MessageManager.This.PostWarning("Loading settings", "Problem loading a setting.", ex);
                    }
                }
            }
        }

        /// <summary>
        ///     Uses the parameters to add all the array elements from the variable (if any)
        /// </summary>
        /// <param name="pPreviousPath"> </param>
        /// <param name="pVariable">Current XML variable.</param>
        /// <param name="pXmlDocument">The XML document.</param>
        /// <param name="pXmlElement">The XML element.</param>
        private void AppendArrayElements(string pPreviousPath, Variable pVariable, XmlDocument pXmlDocument, XmlElement pXmlElement)
        {
            // Writes an array as a "<path>.Length" key holding the element count, followed by one
            // entry per element, and writes nothing when the array matches its default. Example:
            // path A.Items with current {1,2,3} and default {1,2} writes A.Items.Length=3 and then
            // the element entries.
            try
            {
                // We need to save the array length at every launch because it's a dynamic length array.
                var currentArray = pVariable.Value as Array;
                var defaultArray = pVariable.DefaultValue as Array;

                var currentValues = pVariable.ArrayVariables(currentArray);

                // A null array counts as length 0, for both the current and the default value.
                var currArrayLength = currentArray?.Length ?? 0;
                var defArrayLength = defaultArray ?.Length ?? 0;

                // Don't output if the current Value==null or Current length is default.
                if (currArrayLength == 0 && defArrayLength == 0)
                {
                    return;
                }

                // Equal lengths still need an element-wise check; arrays of different lengths
                // always go to output.
                if (currArrayLength == defArrayLength)
                {
                    bool defaultArrayValues = true;
                    for (int i = 0; i < currArrayLength; i++)
                    {
                        // An element differs if it is non-null and not Equal to the default
                        // element, or if it is null where the default is not. Two nulls count as
                        // equal.
                        if (currentArray.GetValue(i) != null && !currentArray.GetValue(i).Equals(defaultArray.GetValue(i)) ||
                            currentArray.GetValue(i) == null && defaultArray.GetValue(i) != null)
                        {
                            defaultArrayValues = false;
                            break;
                        }
                    }

                    if (defaultArrayValues)
                    {
                        // No change to the array, no need to continue.
                        return;
                    }
                }

                var currentAddAttribute = pXmlDocument.CreateElement(AddName);
                var keyAttribute = pXmlDocument.CreateAttribute(KeyName);
                // A top-level array uses its own Path. With a prefix, only the last dot-separated
                // segment of the path is appended to it: prefix P with path X.Y.Arr gives
                // P.Arr.Length.
                if (pPreviousPath == null)
                {
                    keyAttribute.Value = pVariable.Path + ".Length";
                }
                else
                {
                    var currentName = pVariable.Path.Substring(pVariable.Path.LastIndexOf('.') + 1);
                    keyAttribute.Value = pPreviousPath + "." + currentName + ".Length";
                }
                currentAddAttribute.Attributes.Append(keyAttribute);

                var valueAttribute = pXmlDocument.CreateAttribute(ValueName);
                // The count comes from the element variables built by ArrayVariables, not from the
                // raw array.
                valueAttribute.Value = currentValues.Count.ToString();
                currentAddAttribute.Attributes.Append(valueAttribute);
                pXmlElement.AppendChild(currentAddAttribute);

                for (var i = 0; i < currentValues.Count; i++)
                {
                    // Elements are written with a null prefix, so each key is that element's own
                    // Path.
                    AppendElement(null, currentValues[i], pXmlDocument, pXmlElement);
                }
            }
            catch (Exception ex)
            {
                // A failure only skips this array, with a warning; the rest of the save continues.
                MessageManager.This.PostWarning("AssemblySetting", "AppendArrayElements()", ex);
            }
        }

        /// <summary>
        ///     Append sub-elements to XML element
        /// </summary>
        /// <param name="pPreviousPath"> </param>
        /// <param name="pVariable">Current variable</param>
        /// <param name="pXmlDocument">The XML document.</param>
        /// <param name="pXmlElement">The XML element.</param>
        private void AppendElement(string pPreviousPath, Variable pVariable, XmlDocument pXmlDocument, XmlElement pXmlElement)
        {
            // Update as late as possible the value from controlvariables, UID and other
            pVariable.UpdateValue();

            // Dispatches on the variable's shape: structs and arrays recurse into their parts, and
            // plain values become a single add element. UpdateValue runs first, so the written
            // value includes pending interface edits.
            if (pVariable.IsStruct)
            {
                // This element is a struct
                AppendStructElements(pPreviousPath, pVariable, pXmlDocument, pXmlElement);
            }
            else if (pVariable.IsArray)
            {
                AppendArrayElements(pPreviousPath, pVariable, pXmlDocument, pXmlElement);
            }
            else // simple variable
            {
                // Only values that differ from the default are stored, so the file holds overrides
                // alone and a missing key means the default.
                if (pVariable.Value == null || pVariable.Value.Equals(pVariable.DefaultValue))
                {
                    return;
                }

                XmlNode currentAddAttribute = pXmlDocument.CreateElement(AddName);

                // Create attribute key node
                XmlAttribute keyAttribute = pXmlDocument.CreateAttribute(KeyName);
                // Same key rule as for arrays: the variable's own Path at top level, otherwise the
                // prefix plus the last segment of Path.
                if (pPreviousPath == null)
                {
                    keyAttribute.Value = pVariable.Path;
                }
                else
                {
                    string currentName = pVariable.Path.Substring(pVariable.Path.LastIndexOf('.') + 1);
                    keyAttribute.Value = string.Format("{0}.{1}", pPreviousPath, currentName);
                }

                currentAddAttribute.Attributes.Append(keyAttribute);

                // Create attribute value node
                XmlAttribute valueAttribute = pXmlDocument.CreateAttribute(ValueName);
                // The value is stored in its ToString form, which is the text LoadXml later reads
                // back into AppSettings.
                valueAttribute.Value = pVariable.Value.ToString();
                currentAddAttribute.Attributes.Append(valueAttribute);

                // Append the node in the element.
                pXmlElement.AppendChild(currentAddAttribute);
            }
        }

        /// <summary>
        ///     Use the parameters to append all struct elements of current variables into the XML document
        /// </summary>
        /// <param name="pPreviousPath"> </param>
        /// <param name="pVariable">variable to retrieve child values</param>
        /// <param name="pXmlDocument">document to append nodes</param>
        /// <param name="pXmlElement"></param>
        private void AppendStructElements(string pPreviousPath, Variable pVariable, XmlDocument pXmlDocument, XmlElement pXmlElement)
        {
            // Members are written with the prefix the struct received. From SaveXml(string) that
            // prefix is null, so each member key is its own Path.
            VariableList<Variable>  structVariables = pVariable.StructVariables(pVariable.Value);
            foreach (Variable currVariable in structVariables)
            {
                AppendElement(pPreviousPath, currVariable, pXmlDocument, pXmlElement);
            }
        }

        /// <summary>
        ///     Check for duplicated settings in the XML file loaded
        /// </summary>
        private void CheckDoubleAttributes()
        {
            // Compares every pair of variables, so a path that appears three times gives three
            // warnings. Duplicates are only reported, never removed.
            for (var i = 0; i < Variables.Count; i++)
            {
                for (var j = i + 1; j < Variables.Count; j++)
                {
                    if (Variables[i].Path == Variables[j].Path)
                        MessageManager.This.PostWarning("Settings", "Attribute with path: " + Variables[i].Path + " is defined twice");
                }
            }
        }

        /// <summary>
        ///     Removes a key from the Appsettings if the key is not used by its variables anymore
        /// </summary>
        private void CleanAppSettings()
        {
            // Drops the AppSettings keys for which Variables.Contains is false. Keys are collected
            // first and removed afterwards, because a Dictionary cannot be modified while it is
            // being enumerated.
            List<string> removeKeys = new List<string>();

            foreach (string key in AppSettings.Keys)
            {
                if (!Variables.Contains(key))
                {
                    removeKeys.Add(key);
                }
            }

            foreach (string key in removeKeys)
            {
                var removed = AppSettings.Remove(key);
                if (!removed)
                {
                    MessageManager.This.PostDebugInfo("AssemblySettings", nameof(CleanAppSettings), "Could not remove key = " + key);
                }
            }
        }

        /// <summary>
        ///     Load the variables from the AssemblyName.config to update their values. Then all assemblies will use these
        ///     certified/verified settings.
        /// </summary>
        private void Load()
        {
            // The order matters. LoadXml fills AppSettings and m_scopeFileExtension before
            // LoadSettings constructs the variables, which receive this instance. CleanAppSettings
            // needs the finished Variables, and registration comes last.
            try
            {
                LoadXml(FileName);
            }
            catch (Exception ex)
            {
                // A malformed file, a duplicate key or a second .ConfigScope key is posted as an
                // error, and loading continues with the entries read before the failure. A missing
                // file is not an error, because LoadXml simply returns.
                MessageManager.This.PostError("Settings", nameof(AssemblySetting), ex);
            }

            LoadSettings(false);
            CheckDoubleAttributes();
            CleanAppSettings();

            AddVariableToNameCollection(false);
        }

        /// <summary>
        /// Update the scope variables from the app settings.
        /// </summary>
        private void UpdateConfigScopeVariables()
        {
            // Gives each scope-path variable its raw string from AppSettings. A path with no key
            // there makes the Dictionary indexer throw KeyNotFoundException.
            foreach (var variable in Variables)
            {
                if (IsConfigScopePath(variable.Path))
                {
                    variable.Value = AppSettings[variable.Path];
                }
            }
        }

        /// <summary>Load <see cref="Variables"/> from optional <see cref="SettingsAttribute"/>.</summary>
        private void LoadSettings(bool configScopeOnly)
        {
            // Builds variables by reflection over every type in the assembly. With
            // configScopeOnly, only attributes whose Path passes IsConfigScopePath are used; this
            // is how a scope switch rebuilds just that subset.
            try
            {
                var assemblyName = Assembly.GetName().Name;

                //  ModuleSecurityDesk doesn't need to do anything, it's obsolete. security desk directly make its modifications in ConfigTool.exe.
                //  Mapping.Engine.CalveRix needs to do anything as we don't support it anymore.
                if (assemblyName == "ModuleSecurityDesk" ||
                    assemblyName == "Lantedor.Mapping.Engine.CalveRix" ||
                    assemblyName.StartsWith("Microsoft.", StringComparison.OrdinalIgnoreCase) ||
                    assemblyName.StartsWith("System.", StringComparison.OrdinalIgnoreCase) ||
                    assemblyName.StartsWith("Lantedor.Windows.", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                Type[] allTypes;
                try
                {
                    allTypes = Assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // Loader messages are joined without repeats: messages A, B, A produce "A\nB".
                    // The assembly is then skipped with an info post rather than a warning.
                    var errorAppenderSb = new StringBuilder();

                    for (int i = 0; i < ex.LoaderExceptions.Length; i++)
                    {
                        bool skip = false;

                        // Check if there are previous error that are the same to avoid repeition.
                        for (var j = i - 1; j >= 0; j--)
                        {
                            if (ex.LoaderExceptions[i].Message == ex.LoaderExceptions[j].Message)
                            {
                                skip = true;
                                break;
                            }
                        }
                        if (!skip)
                        {
                            if (errorAppenderSb.Length > 0)
                            {
                                errorAppenderSb.Append("\n");
                            }
                            errorAppenderSb.Append(ex.LoaderExceptions[i].Message);
                        }
                    }
                    MessageManager.This.PostInfo("Settings", "Skipped loading assembly '" + assemblyName + "' because:\n" + errorAppenderSb.ToString());
                    return;
                }
                catch (Exception)
                {
                    // Any other failure while listing types skips the assembly without a message.
                    return;
                }

                foreach (var currType in allTypes)
                {
                    // Only static members are scanned; instance fields and properties never become
                    // variables.
                    const BindingFlags binding = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public;

                    foreach (var currField in currType.GetFields(binding))
                    {
                        foreach (var currentAttribute in Attribute.GetCustomAttributes(currField))
                        {
                            if (currentAttribute is SettingsAttribute atribute)
                            {
                                if (!configScopeOnly || IsConfigScopePath(atribute.Path))
                                {
                                    if (atribute.IsSupported(currField))
                                    {
                                        // A supported field always becomes a new Variable, so two
                                        // fields with the same path give two entries, which
                                        // CheckDoubleAttributes later reports.
                                        Variable newVariable = new Variable(this, currField, currType, atribute);
                                        Variables.Add(newVariable);
                                        if (newVariable.IsConfigScope)
                                        {
                                            m_scopeVariable = newVariable;
                                            // This throw happens inside the outer try, so the
                                            // outer catch turns it into a warning and scanning
                                            // stops there; variables already added stay in the
                                            // list.
                                            if (m_scopeVariable.Type.ToString() != typeof(string).ToString())
                                            {
                                                throw new Exception("The ConfigScope variable has to be of type string");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Properties are scanned after the fields of the same type. A property whose
                    // path already has a variable, for instance from a field, is merged into that
                    // variable instead of creating a second one.
                    foreach (var currProperty in currType.GetProperties(binding))
                    {
                        foreach (var currentAttribute in Attribute.GetCustomAttributes(currProperty))
                        {
                            var atribute = currentAttribute as SettingsAttribute;

                            if (atribute != null)
                            {
                                if (!configScopeOnly || IsConfigScopePath(atribute.Path))
                                {
                                    if (atribute.IsSupported(currProperty))
                                    {
                                        // Check if exists in Variables
                                        Variable newVariable = Variables[atribute.Path];

                                        if (newVariable == null)
                                        {
                                            newVariable = new Variable(this, currProperty, currType, atribute);
                                            Variables.Add(newVariable);
                                            // For properties the scope variable is recognized by
                                            // the path suffix; for fields it is recognized by
                                            // IsConfigScope.
                                            if (atribute.Path.EndsWith(ConfigScope))
                                            {
                                                m_scopeVariable = newVariable;
                                                if (m_scopeVariable.Type.ToString() != typeof(string).ToString())
                                                {
                                                    throw new Exception("The ConfigScope variable has to be of type string");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Merging requires the exact same type. Otherwise an
                                            // error is posted and the existing variable is left
                                            // unchanged.
                                            if (newVariable.Type != currProperty.PropertyType)
                                            {
                                                MessageManager.This.PostError("Settings", "Property and field: " + atribute.Path + " types are different - Not supported");
                                            }
                                            else
                                            {
                                                newVariable.PropertyInfo = currProperty;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (ReflectionTypeLoadException ex)
            {
                int count = 1;
                // Numbers the loader messages, giving text such as "1- first| 2- second".
                var loaderException = string.Join("| ", ex.LoaderExceptions.Select(e => string.Format("{0}- {1}", count++, e.Message)));

                // Both catches name the file through GetAssemblyLocation, so a dynamic assembly is
                // reported as N/A.
                MessageManager.This.PostWarning("Assembly settings loading",
                    "Loaded file " + GetAssemblyLocation(Assembly) + " with error loading types.\r\n"
                    + "LoaderExceptions = " + loaderException, ex);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning("Assembly settings loading",
                    "The file " + GetAssemblyLocation(Assembly) + " didn't load properly", ex);
            }
        }

        /// <summary>
        /// Debug counterpart of SaveXml(string): it walks the variables in path order and logs each
        /// value instead of writing XML. It also recomputes IsVersionAllowed the same way,
        /// overwriting the value left by the last save.
        /// </summary>
        private void OutputVariablesRecursive(string id)
        {
            // Sorting through Path and then updating values.
            SortedList<string, Variable> variablesByPath = new SortedList<string, Variable>();
            StringBuilder allVariables = new StringBuilder();

            foreach (var variable in Variables)
            {
                variablesByPath.Add(variable.Path, variable);
            }

            IsVersionAllowed = true;

            foreach (Variable variable in variablesByPath.Values)
            {
                string uiValue = Convert.ToString(variable.UserInterfaceValue);

                OutputVariable(variable, allVariables);

                string newUiValue = Convert.ToString(variable.UserInterfaceValue);

                // Convert.ToString turns null into an empty string, so a change between null and
                // "" does not count as a change.
                if (uiValue != newUiValue)
                {
                    IsVersionAllowed = false;
                }
            }

            MessageManager.This.PostDebugInfo("OutputVariablesRecursive: " + id, allVariables.ToString());
        }

        /// <summary>
        /// Uses the same shape dispatch as AppendElement, but it writes text lines and never skips
        /// a variable.
        /// </summary>
        private void OutputVariable(Variable variable, StringBuilder sb)
        {
            if (variable.IsStruct)
            {
                OutputStructElement(variable, sb);
            }
            else if (variable.IsArray)
            {
                OutputArrayElements(variable, sb);
            }
            else
            {
                // A null or default value gets an extra note line before the usual "path - value"
                // line.
                if (variable.Value == null || variable.Value.Equals(variable.DefaultValue))
                {
                    sb.AppendLine(string.Format("Variable {0} value is null or default: {1}", variable.Path, variable.Value));
                }

                sb.AppendLine(string.Format("{0} - {1}", variable.Path, variable.Value));
            }
        }

        private void OutputStructElement(Variable variable, StringBuilder sb)
        {
            VariableList<Variable> structVariables = variable.StructVariables(variable.Value);
            foreach (Variable currVariable in structVariables)
            {
                OutputVariable(currVariable, sb);
            }
        }

        /// <summary>
        /// Repeats the default check of AppendArrayElements, writing a note line where the save
        /// would write nothing.
        /// </summary>
        private void OutputArrayElements(Variable variable, StringBuilder sb)
        {
            try
            {
                var currentArray = variable.Value as Array;
                var defaultArray = variable.DefaultValue as Array;

                VariableList<Variable> currentValues = variable.ArrayVariables(currentArray);
                int arrayLength = currentArray ?.Length ?? 0;
                int defaulArraytLength = defaultArray ?.Length ?? 0;

                if (arrayLength == 0 && defaulArraytLength == 0)
                {
                    sb.AppendLine("Variable array " + variable.Path + " has zero length as default");
                    return;
                }


                if (arrayLength == defaulArraytLength)
                {
                    bool defaultArrayValues = true;

                    for (int i = 0; i < currentArray.Length; i++)
                    {
                        if (currentArray.GetValue(i) != null && !currentArray.GetValue(i).Equals(defaultArray.GetValue(i)) ||
                            currentArray.GetValue(i) == null && defaultArray.GetValue(i) != null)
                        {
                            defaultArrayValues = false;
                            break;
                        }
                    }

                    if (defaultArrayValues)
                    {
                        sb.AppendLine("Variable array " + variable.Path + " is default");
                        return;
                    }
                }

                // Output the array length (only if not the default array).
                sb.AppendFormat("Array length of {0} is {1}\r\n", variable.Path, currentValues.Count);

                for (var i = 0; i < currentValues.Count; i++)
                {
                    OutputVariable(currentValues[i], sb);
                }
            }
            catch (Exception ex)
            {
                MessageManager.This.PostDebugInfo("OutputArrayElements error", "", ex);
            }
        }

        /// <summary>
        /// Flat debug dump of the top-level variables, sorted by path, without expanding structs or
        /// arrays.
        /// </summary>
        private void OutputVariables(string id)
        {
            System.Text.StringBuilder varString = new System.Text.StringBuilder();
            foreach (var variable in Variables.OrderBy(t => t.Path))
            {
                varString.AppendLine(variable.Path + "\t\t - \t\t" + variable.Value);
            }
            MessageManager.This.PostDebugInfo(nameof(OutputVariables), id, varString.ToString());
        }

        /// <summary>
        /// Debug dump of the raw key/value pairs read from the config files, sorted by key.
        /// </summary>
        private void OutputAppSettings(string id)
        {
            System.Text.StringBuilder varString = new System.Text.StringBuilder();
            foreach (var varEntry in AppSettings.OrderBy(t => t.Key))
            {
                varString.AppendLine(varEntry.Key + "\t\t - \t\t" + varEntry.Value);
            }
            MessageManager.This.PostDebugInfo("OutputAppSettings", id, varString.ToString());
        }

        /// <summary>
        /// Debug dump of the shared name collection, which also holds entries registered by other
        /// AssemblySetting instances.
        /// </summary>
        private void OutputNameVariables(string id)
        {
            System.Text.StringBuilder varString = new System.Text.StringBuilder();
            foreach (var varEntry in SettingsManager.This.NameVariables.OrderBy(t => t.Key))
            {
                varString.AppendLine(varEntry.Key + "\t\t - \t\t" + varEntry.Value);
            }
            MessageManager.This.PostDebugInfo("OutputNameVariables", id, varString.ToString());
        }

        /// <summary>
        ///     Load the AssemblyName.config and put all settings in AppSettings dictionary
        /// </summary>
        private void LoadXml(string pFileName)
        {
            // DATA: creating an xmldocument and adding settings to it.
            XmlDocument configFile = new XmlDocument();

            // A missing file is not an error; AppSettings is left as it was.
            if (!File.Exists(pFileName))
            {
                return;
            }

            configFile.Load(pFileName);

            // "//appSettings" selects the first appSettings element anywhere in the document, not
            // only directly under the root.
            XmlElement appSettings = (XmlElement)configFile.SelectSingleNode("//" + AppSettingsName);
            if (appSettings == null)
            {
                return;
            }

            XmlNodeList allSettings = appSettings.ChildNodes;
            int nbLevels = 0;
            foreach (XmlNode currentSetting in allSettings)
            {
                // Comments are skipped. Any other child must have both key and value attributes,
                // or reading .Value throws. Dictionary.Add also throws for a key already present,
                // whether it is repeated in the file or left from an earlier load.
                if (!(currentSetting is XmlComment))
                {
                    AppSettings.Add(currentSetting.Attributes[KeyName].Value, currentSetting.Attributes[ValueName].Value);
                    // Each .ConfigScope key overwrites m_scopeFileExtension, so when there are
                    // several, the last value is kept before the check below throws.
                    if (currentSetting.Attributes[KeyName].Value.EndsWith(ConfigScope))
                    {
                        nbLevels++;
                        m_scopeFileExtension = currentSetting.Attributes[ValueName].Value;
                    }
                }
            }

            if (nbLevels > 1)
            {
                // The throw comes after every entry has been added, so AppSettings already holds
                // all of them.
                throw new Exception("More than one settings attribute contain: .ConfigScope");
            }
        }

        /// <summary>
        /// Remove the scope app settings.
        /// </summary>
        private void RemoveConfigScopeAppSettings()
        {
            // Same two-pass removal as CleanAppSettings, but keys are selected by
            // IsConfigScopePath.
            List<string> removeKeys = new List<string>();

            foreach (string key in AppSettings.Keys)
            {
                if (IsConfigScopePath(key))
                {
                    removeKeys.Add(key);
                }
            }

            foreach (string key in removeKeys)
            {
                var removed = AppSettings.Remove(key);
                if (!removed)
                {
                    MessageManager.This.PostWarning("RemoveConfigScopeAppSettings", "Could not remove Key=" + key);
                }
            }
        }

        /// <summary>
        /// Returns the assembly location path, "N/A" if the assembly is dynamic.
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        private static string GetAssemblyLocation(Assembly assembly)
        {

            // A dynamic assembly is reported as "N/A" instead of by its Location.
            if (!assembly.IsDynamic)
            {
                return assembly.Location;
            }

            return "N/A";
        }

        /// <summary>
        /// Check whether the key (path) has to be configured base on the scope. Path and keys are the same.
        /// </summary>
        private bool IsConfigScopePath(string key)
        {
            // Plain prefix test with no dot boundary, so a key such as PlateReader.HardwareExtra.X
            // also matches.
            return key.StartsWith("PlateReader.Hardware") || key.StartsWith("PlateReader.CameraSettings")
                || key.StartsWith("PlateReader.ImagerSettings");
        }

        /// <summary>
        /// Again two passes, so Variables is not modified while it is being enumerated.
        /// </summary>
        private void RemoveConfigScopeVariables()
        {
            List<Variable> removeVariables = new List<Variable>();

            foreach (var variable in Variables)
            {
                if (IsConfigScopePath(variable.Path))
                {
                    removeVariables.Add(variable);
                }
            }

            foreach (Variable variable in removeVariables)
            {
                Variables.Remove(variable);
            }
        }

        /// <summary>
        /// With configScope false, every variable is unregistered. A selected path with no entry in
        /// the collection only produces a warning.
        /// </summary>
        private void RemoveVariableFromNameCollection(bool configScope)
        {
            for (int i = 0; i < Variables.Count; i++)
            {
                if (!configScope || IsConfigScopePath(Variables[i].Path))
                {
                    var removed = SettingsManager.This.NameVariables.Remove(Variables[i].Path);
                    if (!removed)
                    {
                        MessageManager.This.PostWarning("Settings", "RemoveVariableFromNameCollection", "Could not remove value from NameVariables collection. Path: " + Variables[i].Path);
                    }
                }
            }
        }

        /// <summary>
        /// Puts every scope-path variable back to its default through UpdateToDefaultValue.
        /// </summary>
        private void ResetToDefaultConfigScopeVariables()
        {
            foreach (var variable in Variables)
            {
                if (IsConfigScopePath(variable.Path))
                {
                    variable.UpdateToDefaultValue();
                }
            }
        }

        /// <summary>
        ///     Save the variables application setting to the AssemblyName.config (if not default).
        /// </summary>
        private void SaveXml(string pFileName)
        {
            // Builds <configuration><appSettings> with one add element per non-default value, in
            // path order.
            XmlDocument configFile = new XmlDocument();
            XmlElement rootNode = configFile.CreateElement(RootName);
            XmlElement app = configFile.CreateElement(AppSettingsName);
            configFile.AppendChild(rootNode);
            rootNode.AppendChild(app);

            SortedList<string, Variable> variablesByPath = new SortedList<string, Variable>();

            foreach (var variable in Variables)
            {
                // Variables are collected only when pFileName equals FileName. For any other path,
                // appSettings stays empty and that path is deleted below.
                if (pFileName == FileName)
                {
                    // SortedList.Add throws ArgumentException if two variables share a path.
                    variablesByPath.Add(variable.Path, variable);
                }
            }

            // Starts true and becomes false if writing any variable changed the text of its
            // UserInterfaceValue, meaning the UpdateValue call inside AppendElement altered a
            // pending value.
            IsVersionAllowed = true;

            foreach (Variable variable in variablesByPath.Values)
            {
                string uiValue = Convert.ToString(variable.UserInterfaceValue);

                // If a UserInteraceValue is set (not null or empty), then that is what will be saved to the application.config file.
                AppendElement(null, variable, configFile, app);

                string newUiValue = Convert.ToString(variable.UserInterfaceValue);

                if (uiValue != newUiValue)
                {
                    IsVersionAllowed = false;
                }
            }

            // An empty appSettings means every value is at its default, so the file is deleted
            // rather than written empty.
            if (app.ChildNodes.Count > 0)
            {
                // The document is written through the SaveAtomically extension with the ".new.tmp"
                // suffix.
                configFile.SaveAtomically(pFileName, ".new.tmp");
            }
            else
            {
                FileManager.Delete(pFileName);
            }
        }
        #endregion Private Methods
    }
}

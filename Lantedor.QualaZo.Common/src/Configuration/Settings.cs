/*
 * Wraps each configurable static field or property, struct member and array element in a Variable.
 * A Variable reads its text from AssemblySetting.AppSettings by dotted path, parses it to the
 * member's type, clamps numbers to the attribute's limits and writes the result back through
 * reflection. Top-level variables reach static members of their declaring type. Struct members and
 * array elements are built as children whose paths extend the parent's (Parent.Member, Parent[i])
 * and keep their value locally. Defaults are captured once per path in a static dictionary shared
 * by all instances, before the configured value overwrites the member. An editor stages edits in
 * UserInterfaceValue, commits them with UpdateValue or reverts with UpdateToDefaultValue, and
 * VariableList groups variables with lookup by path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Reflection;
using Lantedor.QualaZo.Common.Text.RegularExpressions;
using Lantedor.QualaZo.Common.Data;

namespace Lantedor.QualaZo.Common.Configuration
{
    /// <summary>
    /// One configurable value. Whether field info, property info or the local m_value backs it
    /// decides how Value, Type and DefaultValue are resolved, and Parent is non-null only for
    /// struct members and array elements.
    /// </summary>
    public class Variable
    {
        #region Constants

        /// <summary>
        /// Defaults keyed by Path and shared by every Variable in the process, so variables with
        /// the same path share one default. Entries are never removed here, and a stored null is
        /// returned as is instead of being re-read.
        /// </summary>
        private static readonly Dictionary<string, object> RealDefaultValue = new Dictionary<string, object>();
        /// <summary>
        /// Matches an upper-case letter that follows a lower-case one, or one that follows any
        /// character and precedes a lower-case one. ConvertToReadableName puts a space before each
        /// match, so "MaxFrameRate" becomes "Max Frame Rate" and "HTTPServer" becomes "HTTP
        /// Server".
        /// </summary>
        private static readonly Regex Regex = new Regex("(?<=[a-z])(?<x>[A-Z])|(?<=.)(?<x>[A-Z])(?=[a-z])", RegexOptions.Compiled);

        #endregion

        #region Fields

        private readonly FieldInfo m_fieldInfo;
        private readonly SettingsAttribute m_settingsAttribute;
        private static double s_leftPadding = 0;
        /// <summary>
        /// For field and property variables this is the declaring type, used as the target of the
        /// static InvokeMember calls; for struct members it is the parent's struct type. For array
        /// elements it is the element type, and for detached copies the value's own type, which
        /// Type returns when there is no member info.
        /// </summary>
        private Type m_classType;
        private string m_group;
        /// <summary>
        /// Only matters for arrays and structs; IsExpanded ignores it for every other type.
        /// </summary>
        private bool m_isExpanded;
        private PropertyInfo m_propertyInfo;
        private string m_title;

        /// <summary>
        /// Object value when displayed in the editor
        /// </summary>
        private Object m_userInterfaceExpanded;
        
        /// <summary>
        /// Object value when displayed in the editor
        /// </summary>
        private object m_userInterfaceValue;
        /// <summary>
        /// Holds the value for struct members, array elements and detached copies, which have no
        /// static member to read. Top-level field and property variables never read it.
        /// </summary>
        private object m_value;

        #endregion

        #region Properties

        /// <summary>
        /// Width of labels in the InformationUC
        /// </summary>
        public static double LeftPadding
        {
            // Computed once from a new Label's Width and cached in a static shared by all
            // instances. A result of 0 leaves it to be recomputed on the next read.
            get
            {
                if (s_leftPadding == 0)
                {
                    //Label is not accessible without StaThread (UI Thread). Like Strings are.
                    s_leftPadding = new Label().Width;
                }
                return s_leftPadding;
            }
        }

        /// <summary>
        /// Assembly that define the config file. This class will simply read the values from the assembly.
        /// </summary>
        public AssemblySetting AssemblySetting { get; private set; }

        public bool Collapsible => this.IsStruct || this.IsArray;

        public string Comment => (this.m_settingsAttribute != null) ? this.m_settingsAttribute.Comment : string.Empty;

        /// <summary>
        /// DefaultValue from the FieldInfo, PropertyInfo or DefaultInfo
        /// </summary>
        /// <remarks>
        /// Set the default value of the variable.
        /// </remarks>
        public object DefaultValue
        {
            get
            {
                // Without a path there is no cache key, so nothing is looked up or stored.
                if (string.IsNullOrEmpty(Path))
                {
                    MessageManager.This.PostWarning("Settings", "Variable", "Path not set");
                    return null; // return null so we won't save it to the config file
                }
                // A cached entry wins even when it is null, which is how Init's self-assignment
                // pins the default before the configured value is written.
                if (RealDefaultValue.ContainsKey(Path))
                {
                    return RealDefaultValue[Path];
                }

                object output = null;
                // Children and detached copies normally hit the cache because their constructors
                // store a default first; failing that, a child falls back to its current local
                // value.
                if (Parent != null)
                {
                    output = m_value;
                } 
                else if (m_propertyInfo != null)
                {
                    // Reads the static member's current value. Called before any configured value
                    // is written, this captures the member's initial value as the default.
                    output = m_classType.InvokeMember(m_propertyInfo.Name,
                        BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic |
                        BindingFlags.GetProperty, new PropertyBinder(m_propertyInfo), null, null);
                }
                else if (m_fieldInfo != null)
                {
                    output = m_classType.InvokeMember(m_fieldInfo.Name,
                        BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField,
                        new FieldBinder(m_fieldInfo), null, null);
                }

                // Only non-null results are cached here, so a null is re-read on every access
                // unless the setter stored it.
                if (output != null)
                {
                    RealDefaultValue[Path] = output;
                }

                return output;
            }
            // Always writes the cache, null included, replacing any default already stored under
            // the same path by another instance.
            private set => RealDefaultValue[Path] = value;
        }

        /// <summary>
        /// Group section in the InformationUC (Display)
        /// </summary>
        public string Group
        {
            // Cached once computed. A path without a dot leaves m_group null, so Group returns
            // null and is recomputed on each read. "Camera.ExposureTime" gives the prefix
            // "Camera", and "Cams[1].Gain" gives "Cams[1]".
            get
            {
                //String is null or empty when the variable is not an array or struct.
                if (string.IsNullOrEmpty(this.m_group))
                {
                    //Find the last dot (.) in this path
                    var lastDot = Path.LastIndexOf('.');

                    //Split the string by the last dot;
                    if (lastDot >= 0)
                    {
                        string group = Path.Substring(0, lastDot);

                        //Convert the string via regex into a user friendlier version.
                        this.m_group = ConvertToReadableName(group);
                    }
                }

                return this.m_group;
            }
        }

        /// <summary>
        /// Hide an item from the editor if Invisible is bool and true or 0 (default)
        /// Show an item from the editor if Invisible is:
        /// - bool and true(default) or false
        /// - PatrollerInstallationType
        /// </summary>
        public bool IsInvisible(PatrollerInstallationType installationType)
        {
            // Without an attribute the item is always visible.
            if (m_settingsAttribute == null)
            {
                return false;
            }

            //When invisible value is a boolean, hide the parameter from the editor when the value is true and the parameter is used
            if (m_settingsAttribute.Invisible is bool isInvisible)
            {
                return isInvisible;
            }

            // When invisible value is PatrollerInstallationType, check if the installation type is set to config,configcam or sentry. Hide the parameter when this is true.
            // Don't hide only when the installation type is not None
            if (m_settingsAttribute.Invisible is PatrollerInstallationType patrollerInstallationType)
            {
                // Flag test: the item is hidden only for an installation type other than None that
                // shares a bit with the attribute's value. With an attribute combining two flags
                // and installationType equal to one of them, the item is hidden; None never hides
                // it.
                return installationType != PatrollerInstallationType.None && (installationType & patrollerInstallationType) != 0;
            }

            // Any other Invisible value, null included, leaves the item visible.
            return false;
        }

        public bool IsArray => this.Type.IsArray;

        public bool IsConfigScope => Path.EndsWith(".ConfigScope");

        /// <summary>
        /// Plain values count as always expanded; arrays and structs follow the toggled
        /// m_isExpanded.
        /// </summary>
        public bool IsExpanded => !this.Collapsible || this.m_isExpanded;

        /// <summary>
        /// Decimal and DateTime also pass IsAStruct, being non-primitive value types.
        /// </summary>
        public bool IsStruct => IsAStruct(this.Type);

        /// <summary>
        /// Name displayed in the LabelParameters
        /// </summary>
        public string LabelName
        {
            get
            {
                // Without a trailing index the label is the last dotted segment. "Camera.Exposure"
                // gives "Exposure", and a path without a dot gives itself (LastIndexOf returns -1,
                // plus 1 is 0).
                if (!Path.EndsWith("]"))
                {
                    return Path.Substring(Path.LastIndexOf('.') + 1);
                }
                
                int start = Path.LastIndexOf('[');
                // Walks back over adjacent index groups. For "A.B[1][3]", start first points at
                // "[3]"; the ']' before it moves start to "[1]", and the label is "[1][3]".
                while (start > 0 && Path[start - 1] == ']')
                {
                    string subPath = Path.Substring(0, start);
                    start = subPath.LastIndexOf('[');
                }
                
                return Path.Substring(start);
            }
        }

        public double Maximum
        {
            // -1 stands for no limit and is also returned without an attribute; SanitizeValue
            // skips a bound equal to -1. Without an attribute, the setter drops the value
            // silently.
            get => (this.m_settingsAttribute != null) ? this.m_settingsAttribute.Maximum : -1.0;
            set
            {
                if (this.m_settingsAttribute != null)
                {
                    this.m_settingsAttribute.Maximum = value;
                }
            }
        }

        public double Minimum
        {
            get => (this.m_settingsAttribute != null) ? this.m_settingsAttribute.Minimum : -1.0;
            set
            {
                if (this.m_settingsAttribute != null)
                {
                    this.m_settingsAttribute.Minimum = value;
                }
            }
        }

        /// <summary>
        /// Null for array elements and detached copies, which have neither info. GetInstanceValue
        /// and SetInstanceValue pass this name to InvokeMember.
        /// </summary>
        public string Name 
            => this.m_fieldInfo != null 
            ? this.m_fieldInfo.Name 
            : this.m_propertyInfo != null 
            ? this.m_propertyInfo.Name 
            : null;

        public int Order
        {
            // 0 without an attribute; the setter is dropped silently in that case.
            get => (this.m_settingsAttribute != null) ? this.m_settingsAttribute.Order : 0;
            set
            {
                if (this.m_settingsAttribute != null)
                {
                    this.m_settingsAttribute.Order = value;
                }
            }
        }

        public Variable Parent { get; private set; }

        /// <summary>
        /// Path of the Field or Class
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Set a property info if not passed in the constructor
        /// </summary>
        public PropertyInfo PropertyInfo
        {
            // Write-only. Once set, it changes what Name, Type, Value and the instance accessors
            // use when no field info is present.
            set => this.m_propertyInfo = value;
        }

        public bool ReadOnly => this.m_settingsAttribute != null && this.m_settingsAttribute.ReadOnly;

        /// <summary>
        /// Use (And Clear) the RegularExpression when a string is set in the editor
        /// </summary>
        public RegexType RegularExpression
        {
            get => (this.m_settingsAttribute != null) ? this.m_settingsAttribute.RegularExpression : RegexType.None;
            set
            {
                if (this.m_settingsAttribute != null)
                {
                    this.m_settingsAttribute.RegularExpression = value;
                }
            }
        }

        public string Title
        {
            //String is null or empty when the variable is not an array or struct.
            // ReSharper disable PossibleNullReferenceException
            get
            {
                // Prefers the attribute's non-empty Title; otherwise the last dotted segment is
                // made readable. "Camera.MaxFrameRate" gives "Max frame rate". The result is
                // cached after the first read.
                if (string.IsNullOrEmpty(this.m_title))
                {
                    if (this.m_settingsAttribute != null && !string.IsNullOrEmpty(this.m_settingsAttribute.Title))
                    {
                        this.m_title = this.m_settingsAttribute.Title;
                    }
                    else
                    {
                        //Get the title from the path
                        string title = Path;
                        int lastDot = Path.LastIndexOf('.');
                        if (lastDot >= 0)
                        {
                            title = Path.Substring(lastDot + 1, Path.Length - (lastDot + 1));
                        }

                        this.m_title = ConvertToReadableName(title);
                    }
                }

                return this.m_title;
            }
            // ReSharper restore PossibleNullReferenceException
        }

        public Type Type 
            => this.m_fieldInfo != null 
            ? this.m_fieldInfo.FieldType 
            : this.m_propertyInfo != null 
            ? this.m_propertyInfo.PropertyType 
            : this.m_classType; 

        // This object contain the value displayed in the user interface
        public object UserInterfaceExpanded
        {
            // Arrays return the stored state array, which their element constructors read at index
            // + 1; other variables report IsExpanded as a bool.
            get => IsArray ? m_userInterfaceExpanded : IsExpanded;
            set => m_userInterfaceExpanded = value;
        }

        // This object contain the value displayed in the user interface
        public object UserInterfaceValue
        {
            // Falls back to Value, so with no staged edit the editor sees the live value.
            get => m_userInterfaceValue ?? Value;
            set
            {
                if (IsArray)
                {
                    // Null discards a staged array edit.
                    if (value == null)
                    {
                        m_userInterfaceValue = null;
                    }
                    else
                    {
                        var newArray = value as Array;
                        // The new array is compared with the staged edit if there is one, else
                        // with Value. A length change, or nothing to compare with, always counts
                        // as an edit.
                        var originalArray = m_userInterfaceValue == null ? Value as Array : m_userInterfaceValue as Array;

                        // Verify if the 2 array are different. 
                        if (originalArray == null || newArray.Length != originalArray.Length)
                        {
                            m_userInterfaceValue = value;
                            return;
                        }
                        
                        for (int i = 0; i < newArray.Length; i++)
                        {
                            // A null element counts as a difference. If every element matches, the
                            // previous staged state is kept as it was rather than cleared.
                            if (newArray.GetValue(i) == null || !newArray.GetValue(i).Equals(originalArray.GetValue(i)))
                            {
                                m_userInterfaceValue = value;
                                return;
                            }
                        }  
                    }
                }
                else
                {
                    // With Value 5, setting 7 stages 7. Setting 5 afterwards clears the stage to
                    // null, so UpdateValue then has nothing to commit.
                    if (m_userInterfaceValue == null)
                    {
                        if (!Value.Equals(value))
                        {
                            m_userInterfaceValue = value;
                        }
                    }
                    else
                    {
                        m_userInterfaceValue = Value.Equals(value) ? null : value;
                    }
                }
            }
        }

        // This property is a direct data (copy) from AppConfig class (get and set)
        public object Value
        {
            get
            {
                // Children read their local copy. Top-level variables read the static member live
                // on every access, so changes made elsewhere show at once.
                if (Parent != null)
                {
                    return m_value;
                }

                if (m_propertyInfo != null)
                {
                    return m_classType.InvokeMember(m_propertyInfo.Name,
                        BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic |
                        BindingFlags.GetProperty, new PropertyBinder(m_propertyInfo), null, null);
                }

                if (m_fieldInfo != null)
                {
                    return m_classType.InvokeMember(m_fieldInfo.Name,
                        BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField,
                        new FieldBinder(m_fieldInfo), null, null);
                }

                // Detached copies have neither info and keep their value here.
                return m_value;
            }
            set
            {
                try
                {
                    // Null is ignored, so a missing config entry (null from SettingsValue) leaves
                    // the member's current value in place.
                    if (value == null)
                    {
                        return;
                    }

                    if (Parent != null)
                    {
                        m_value = value;
                    }
                    else if (m_propertyInfo != null)
                    {
                        // Writes the static member through reflection; a value of the wrong type
                        // throws and ends in the catch below.
                        m_classType.InvokeMember(m_propertyInfo.Name,
                            BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic |
                            BindingFlags.SetProperty, new PropertyBinder(m_propertyInfo), null, new[] { value });
                    }
                    else if (m_fieldInfo != null)
                    {
                        m_classType.InvokeMember(m_fieldInfo.Name,
                            BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.SetField,
                            new FieldBinder(m_fieldInfo), null, new[] { value });
                    }
                    else
                    {
                        m_value = value;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are posted, not rethrown, so callers cannot tell that the write did
                    // not happen.
                    MessageManager.This.PostError("Settings", "SetValue", ex);
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds a detached copy. It has no field or property info, so Value, Type and DefaultValue all
        /// come from the arguments, and the attribute is not kept.
        /// </summary>
        public Variable(AssemblySetting assemblySettings, SettingsAttribute settingsAttribute, Type type, object defaultvalue, object value)
            : this(assemblySettings, settingsAttribute.Path, type, defaultvalue, value)
        {
        }

        /// <summary>
        /// Used by Clone; keeps the full path of the variable being copied.
        /// </summary>
        private Variable(AssemblySetting assemblySettings, string path, Type type, object defaultvalue, object value)
        {
            Path = path;
            m_value = value;
            m_classType = type;
            AssemblySetting = assemblySettings;
            // Writes the shared cache, replacing whatever default is stored for this path with
            // defaultvalue.
            DefaultValue = defaultvalue;
        }

        /// <summary>
        /// Top-level variable for a static field of pType. Init reads, parses and clamps its
        /// configured value at once, so AssemblySetting.AppSettings must be usable before
        /// construction.
        /// </summary>
        public Variable(AssemblySetting pAssemblySetting, FieldInfo pFieldInfo, Type pType, SettingsAttribute pSettingsAttribute)
        {
            m_fieldInfo = pFieldInfo;
            m_settingsAttribute = pSettingsAttribute;
            Init(null, pSettingsAttribute.Path, pAssemblySetting, pType);
        }

        /// <summary>
        /// Same as the field form, but for a static property.
        /// </summary>
        public Variable(AssemblySetting pAssemblySetting, PropertyInfo pPropertyInfo, Type pType, SettingsAttribute pSettingsAttribute)
        {
            m_propertyInfo = pPropertyInfo;
            m_settingsAttribute = pSettingsAttribute;
            Init(null, pSettingsAttribute.Path, pAssemblySetting, pType);
        }

        /// <summary>
        /// Create a struct Variable with a know parent struct value
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pFieldInfo"></param>
        /// <param name="pSettingsAttribute"></param>
        /// <param name="pParentValue"></param>
        public Variable(Variable pParent, FieldInfo pFieldInfo, SettingsAttribute pSettingsAttribute, object pParentValue)
        {
            m_fieldInfo = pFieldInfo;
            m_propertyInfo = null;
            Parent = pParent;
            m_settingsAttribute = pSettingsAttribute;
            // Path, default and value all come from the parent; no config is read here.
            NewStructVariable(pParentValue);
        }

        public Variable(Variable pParent, int pIndex, object pValue)
        {
            Parent = pParent;
            m_classType = pParent.Type.GetElementType();
            AssemblySetting = pParent.AssemblySetting;
            // Parent path "Cams" and index 2 give "Cams[2]", the key ArraySettingsValue reads for
            // that element.
            Path = $"{pParent.Path}[{pIndex}]";
            // With a parent default of length 3, elements 0 to 2 get their defaults from it; index
            // 5 gets null.
            DefaultValue = pParent.DefaultValue == null || pIndex >= ((Array)pParent.DefaultValue).Length ? null : ((Array)pParent.DefaultValue).GetValue(pIndex);
            // Slot pIndex + 1 of the parent's state array holds this element's state, so pIndex +
            // 1 must lie inside its length.
            if (Parent.UserInterfaceExpanded != null && pIndex + 1 < ((Array)Parent.UserInterfaceExpanded).Length)
            {
                if (IsArray)
                {
                    // A nested array takes its own state array from that slot.
                    m_userInterfaceExpanded = ((Array)Parent.UserInterfaceExpanded).GetValue(pIndex + 1);
                }
                else if (IsStruct)
                {
                    // Make sure we don't keep expanded state if array decreased in size
                    var isExpanded = ((Array)Parent.UserInterfaceExpanded).GetValue(pIndex + 1);
                    m_isExpanded = isExpanded != null && (bool)isExpanded;
                }
            }

            // Parent is set, so this stores into m_value; a null pValue leaves m_value null.
            Value = pValue;

            //If the type is a string and default value not set, set the value and default value
            if (Type.ToString() == "System.String")
            {
                // Setting DefaultValue here writes the shared cache, so the empty string becomes
                // the stored default for this path.
                if (DefaultValue == null)
                    DefaultValue = string.Empty;
                if (Value == null)
                    Value = string.Empty;
            }
        }

        public Variable(Variable pParent, PropertyInfo pPropertyInfo, SettingsAttribute pSettingsAttribute, object pParentValue)
        {
            m_fieldInfo = null;
            m_propertyInfo = pPropertyInfo;
            Parent = pParent;
            m_settingsAttribute = pSettingsAttribute;
            NewStructVariable(pParentValue);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Posts every cached default as one "path - value" line, with null written as "null", in a
        /// single debug message tagged with id.
        /// </summary>
        public static void OutputDefaultValues(string id)
        {
            var strBuilder = new StringBuilder();
            foreach (var value in RealDefaultValue)
            {
                strBuilder.AppendLine(string.Format("{0} - {1}", value.Key, value.Value == null ? "null" : value.Value.ToString()));
            }
            MessageManager.This.PostDebugInfo("Variable", id, strBuilder.ToString());
        }

        /// <summary>
        /// Keeps the text after the last '.' or '+'. "System.Int32" gives "Int32" and a nested
        /// "Outer+Inner" gives "Inner"; a name with neither keeps all of it (index -1 plus 1 is 0).
        /// </summary>
        public static string TypeName(Type pType)
        {
            string output = pType.ToString();
            return output.Substring(output.LastIndexOfAny(new char[] { '.', '+' }) + 1);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Return a collection of variable
        /// </summary>
        /// <param name="pObject"></param>
        /// <returns></returns>
        public VariableList<Variable> AllStructVariables(object pObject)
        {
            var variables = new VariableList<Variable>();
            
            // Every public instance field becomes a member, but properties only when both readable
            // and writable. Members get a null attribute, so their paths use the member name and
            // they have no limits, order or title.
            foreach (FieldInfo field in Type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                variables.Add(new Variable(this, field, null, pObject));
            }

            foreach (PropertyInfo property in Type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.CanRead && property.CanWrite)
                {
                    variables.Add(new Variable(this, property, null, pObject));
                }
            }

            return variables;
        }

        public VariableList<Variable> ArrayVariables(Array pArray)
        {
            if (pArray == null)
            {
                return new VariableList<Variable>();
            }

            var variables = new VariableList<Variable>();
            // variables is empty here, so the loop covers every index from 0. Each element
            // Variable is built from the array's value at its index.
            for (int i = variables.Count; i < pArray.Length; i++)
            {
                variables.Add(new Variable(this, i, pArray.GetValue(i)));
            }

            return variables;
        }

        public Variable Clone()
        {
            // The copy has no Parent or member info, so its Value lives in m_value and setting it
            // does not reach the original member. An array or boxed struct is still the same
            // object on both sides.
            return new Variable(AssemblySetting, Path, Type, DefaultValue, Value);
        }

        public Array CloneDefaultArray(int pSize)
        {
            // A default of length 3 with pSize 5 copies elements 0 to 2; elements 3 and 4 keep the
            // element type's default (0 or null). With no array default, every element keeps that
            // default.
            var output = Array.CreateInstance(Type.GetElementType(), pSize);
            if (DefaultValue is Array defaultArray)
            {
                for (int i = 0; i < System.Math.Min(defaultArray.Length, pSize); i++)
                {
                    output.SetValue(defaultArray.GetValue(i), i);
                }
            }
            return output;
        }

        /// <summary>
        /// When DefaultValue is null, a new default instance is created, cached as DefaultValue and
        /// returned itself. Otherwise MemberwiseClone returns a separate box of the default.
        /// </summary>
        public object CloneDefaultStruct()
        {
            //default constructor to get all member...
            return DefaultValue == null ? (DefaultValue = Activator.CreateInstance(Type)) : Type.InvokeMember("MemberwiseClone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod , null, DefaultValue, null);
        }

        public object ConvertValue(object pValue)
        {
            // Turns an editor value into the member's type. Strings are parsed with the invariant
            // culture (bool and byte with plain Parse), Int16 and Int32 also accept decimals, and
            // other inputs fall through unchanged at the end. Parse failures throw to the caller.
            switch (Type.ToString())
            {
                case "System.String":
                    return pValue;
                case "System.Boolean":
                    if (pValue is string) return bool.Parse((string)pValue);
                    break;
                case "System.Byte":
                    if (pValue is string) return byte.Parse((string)pValue);
                    break;
                case "System.Int16":
                    if (pValue is string) return short.Parse((string)pValue, CultureInfo.InvariantCulture);
                    if (pValue is short) return pValue;
                    // decimal.ToInt16 drops the fraction, so 12.9m gives 12, and it throws when
                    // the value is out of range.
                    if (pValue is decimal) return decimal.ToInt16((decimal)pValue);
                    break;
                case "System.Int32":
                    if (pValue is string) return int.Parse((string)pValue, CultureInfo.InvariantCulture); ;
                    if (pValue is int) return pValue;
                    if (pValue is decimal) return decimal.ToInt32((decimal)pValue);
                    break;
                case "System.Int64":
                    if (pValue is string) return long.Parse((string)pValue, CultureInfo.InvariantCulture);
                    break;
                case "System.Single":
                    if (pValue is string) return float.Parse((string)pValue, CultureInfo.InvariantCulture);
                    break;
                case "System.Double":
                    if (pValue is string) return double.Parse((string)pValue, CultureInfo.InvariantCulture);
                    break;
                case "System.Decimal":
                    if (pValue is string) return decimal.Parse((string)pValue, CultureInfo.InvariantCulture);
                    break;
                case "System.DateTime":
                    if (pValue is string) return DateTime.Parse((string)pValue, CultureInfo.InvariantCulture);
                    break;
                default:
                    if (Type.IsEnum)
                    {
                        if (pValue.ToString().Length == 0)
                        {
                            // The editor will return an empty string instead of the "enum.None".
                            return Activator.CreateInstance(Type);
                        }

                        // Enum.Parse accepts a name or numeric text and throws on anything else.
                        return Enum.Parse(Type, pValue.ToString());
                    }
                    else if (Type.IsArray)
                    {
                        // Unknown types, and arrays given a non-array, yield null.
                        if (pValue is Array) return pValue;
                    }
                    return null;
            }

            return pValue;
        }

        /// <summary>
        /// Get the value of the actual object
        /// </summary>
        //Property without FieldInfo must set PropertyInfo property before.
        public object GetInstanceValue(Object pTarget)
        {
            // Reads the instance member from pTarget, using the field info when present and
            // otherwise the property info. For struct members, pTarget is a boxed parent value.
            return m_fieldInfo != null
                ? pTarget.GetType().InvokeMember(Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, new FieldBinder(m_fieldInfo), pTarget, null)
                : pTarget.GetType().InvokeMember(Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, new PropertyBinder(m_propertyInfo), pTarget, null);
        }

        /// <summary>
        /// Set the value of the actual object
        /// </summary>
        //Property without FieldInfo must set PropertyInfo property before.
        public object SetInstanceValue(object pStructTarget, object pValue)
        {
            // Setting a member on a boxed struct changes that box in place, which
            // StructSettingsValue relies on to fill its copy.
            return m_fieldInfo != null
                ? pStructTarget.GetType().InvokeMember(Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, new FieldBinder(m_fieldInfo), pStructTarget, new object[] { pValue })
                : pStructTarget.GetType().InvokeMember(Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty, new PropertyBinder(m_propertyInfo), pStructTarget, new object[] { pValue });
        }

        /// <summary>
        /// Return a collection of variable according to the attributes
        /// </summary>
        /// <param name="pObject"></param>
        /// <returns></returns>
        public VariableList<Variable> StructVariables(object pObject)
        {
            //If structure is tagged with the SettingsAttribute, return all variables.
            foreach (var attribute in Type.GetCustomAttributes(true))
            {
                var settingsAttribute = attribute as SettingsAttribute;
                if (settingsAttribute != null)
                {
                    // Attributes are searched with inherit set to true, so an inherited
                    // SettingsAttribute also exposes every public member.
                    return AllStructVariables(pObject);
                }
            }

            //Otherwise, return only variable tagged with one of the custom attributes.
            return TaggedStructVariables(pObject);
        }

        /// <summary>
        /// Return a collection of variable tagged with one of the supported attributes
        /// </summary>
        /// <param name="pObject"></param>
        /// <returns></returns>
        public VariableList<Variable> TaggedStructVariables(object pObject)
        {
            var variables = new VariableList<Variable>();

            foreach (var field in Type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                foreach (var attribute in Attribute.GetCustomAttributes(field))
                {
                    var settingsAttribute = attribute as SettingsAttribute;
                    // Each SettingsAttribute that IsSupported accepts gives its own Variable, so a
                    // member tagged twice appears twice. Each uses its attribute's Path as its
                    // last segment.
                    if (settingsAttribute == null || !settingsAttribute.IsSupported(field, true))
                    {
                        continue;
                    }

                    variables.Add(new Variable(this, field, settingsAttribute, pObject));
                }
            }

            foreach (var property in Type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                foreach (var attribute in Attribute.GetCustomAttributes(property))
                {
                    var settingsAttribute = attribute as SettingsAttribute;
                    if (settingsAttribute == null || !settingsAttribute.IsSupported(property, true))
                    {
                        continue;
                    }

                    variables.Add(new Variable(this, property, settingsAttribute, pObject));
                }
            }
            return variables;
        }

        public bool ToggleIsExpanded()
        {
            // Flips the state and returns the new value; IsExpanded ignores it for non-collapsible
            // variables.
            return m_isExpanded = !m_isExpanded;
        }

        /// <summary>
        /// Update the DefaultValue property to the application Config file.
        /// </summary>
        public void UpdateToDefaultValue()
        {
            // Writes the default back through Value, so top-level variables change the static
            // member itself; a null default is ignored by the setter. Any staged edit is
            // discarded.
            Value = DefaultValue;
            m_userInterfaceValue = null;
        }

        public void UpdateValue()
        {
            // Commits a staged edit, if any, through Value; afterwards the stage is empty either
            // way.
            if (m_userInterfaceValue != null)
            {
                Value = m_userInterfaceValue;
            }
            m_userInterfaceValue = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Convert string to a more readable format.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string ConvertToReadableName(string value)
        {
            if (value == null)
            {
                return  string.Empty;
            }

            // "Camera.MaxFrameRate" becomes "Camera MaxFrameRate", then the regex makes it "Camera
            // Max Frame Rate". The double space collapses, lower-casing gives "camera max frame
            // rate", and raising the first letter gives "Camera max frame rate".
            string result = value.Replace('.', ' ');


            //Replace Upper case with space and upper case.
            result = Regex.Replace(result, " ${x}");

            //Remove duplicated space (If a 'Upper' string contain a space)
            result = result.Replace("  ", " ");

            //Convert all remaining string to lower-case.
            result = result.ToLower();

            //Find the first character (like the ones just added by the regex)
            var firstChar = new string(result[0], 1);

            //Create a copy without the first character string.
            result = result.Remove(0, 1);

            //Put the first character back to uppercase.
            result = result.Insert(0, firstChar.ToUpper());

            return result;
        }

        private static bool IsAStruct(Type pType)
        {
            // True for decimal, DateTime and other non-primitive value types; primitives such as
            // int, and enums, are excluded.
            return pType.IsValueType && !pType.IsPrimitive && !pType.IsEnum;
        }

        private object ArraySettingsValue()
        {
            try
            {
                string lengthText = null;
                // The length comes from the key Path + ".Length". Without it the result is null,
                // and Value keeps the current array.
                if (AssemblySetting.AppSettings.ContainsKey(Path + ".Length"))
                {
                    lengthText = AssemblySetting.AppSettings[Path + ".Length"];
                }

                if (lengthText == null)
                {
                    return null;
                }

                // With "Cams.Length" = 4 and a default of length 2, slots 0 and 1 take the
                // defaults and slots 2 and 3 stay empty. Each slot is then replaced by its
                // "Cams[i]" entry when one parses.
                var output = CloneDefaultArray(int.Parse(lengthText, CultureInfo.InvariantCulture));
                for (int i = 0; i < output.Length; i++)
                {
                    // A temporary element Variable gives the index its path, default and type, so
                    // SettingsValue also handles nested structs and arrays.
                    var indexVariable = new Variable(this, i, null);
                    var indexValue = indexVariable.SettingsValue();
                    if (indexValue == null)
                    {
                        //Leave the value set with CloneDefaultArray
                        continue;
                    }

                    output.SetValue(indexValue, i);
                }
                return output;
            }
            catch (Exception ex)
            {
                // An unparsable length, or any other exception here, is posted, and the whole
                // array falls back to null.
                MessageManager.This.PostError("Settings", "ArraySettingsValue", ex);
            }

            return null;
        }

        private void SanitizeValue()
        {
            // With Maximum 100 and a configured int 150, Compare returns 1, so Value becomes
            // Convert.ChangeType(100.0, Int32) = 100. Only one bound is applied, the maximum
            // first; non-numeric values compare as 0 and are never clamped.
            if (Maximum != -1 && Compare(Value, Maximum) > 0)
            {
                MessageManager.This.PostWarning("Settings", "The configuration parameter '{0}' ({1}) exceeds maximum value. Using maximum value ({2}) instead.", Path, Value, Maximum);
                // The limit is a double; it is converted to the member's numeric type first.
                Value = Convert.ChangeType(Maximum, Type, CultureInfo.InvariantCulture);
            }
            else if (Minimum != -1 && Compare(Value, Minimum) < 0)
            {
                MessageManager.This.PostWarning("Settings", "The configuration parameter '{0}' ({1}) is below minimum value. Using minimum value ({2}) instead.", Path, Value, Minimum);
                Value = Convert.ChangeType(Minimum, Type, CultureInfo.InvariantCulture);
            }
        }

        private static int Compare(object value, double limit)
        {
            // Both sides go through decimal, so integer and floating values compare on one scale.
            // The result is -1, 0 or 1, like a comparer.
            if (!Microsoft.VisualBasic.CompilerServices.Versioned.IsNumeric(value))
            {
                return 0;
            }

            var decimalValue = Convert.ToDecimal(value);
            var decimalLimit = Convert.ToDecimal(limit);

            return decimalValue < decimalLimit ? -1 : decimalValue > decimalLimit ? 1 : 0;
        }

        private void Init(Variable pParent, string pPath, AssemblySetting pAssemblySetting, Type pType)
        {
            m_classType = pType;
            Parent = pParent;
            AssemblySetting = pAssemblySetting;
            Path = pPath;
            // This self-assignment forces the getter to read and cache the static member's initial
            // value before the next line overwrites the member with the configured one. Without
            // it, a later first read of DefaultValue would return the configured value.
            DefaultValue = DefaultValue;
            // A null result leaves the member as it is.
            Value = SettingsValue();
            // Runs after the write so that clamping sees the configured value.
            SanitizeValue();

            //If the type is a string and default value not set, set the value and default value
            if (Type.ToString() == "System.String")
            {
                if (DefaultValue == null)
                    DefaultValue = string.Empty;
                if (Value == null)
                    Value = string.Empty;
            }
        }

        private void NewStructVariable(object pParentValue)
        {
            // The parent's type is the struct that declares this member, and it is the type the
            // instance accessors work on.
            m_classType = Parent.Type;
            AssemblySetting = Parent.AssemblySetting;

            //A struct Variable can be created using a SettingsAttribute (field), a FieldInfo or a PropertyInfo.
            if (m_settingsAttribute != null)
            {
                // The attribute's Path replaces the member name as the last segment.
                // AllStructVariables passes no attribute, so its members use their names.
                Path = $"{Parent.Path}.{m_settingsAttribute.Path}";
            }
            else if (m_fieldInfo != null)
            {
                Path = $"{Parent.Path}.{m_fieldInfo.Name}";
            }
            else if (m_propertyInfo != null)
            {
                Path = $"{Parent.Path}.{m_propertyInfo.Name}";
            }

            // The parent's default gives the member's default; a null parent value is treated as
            // a freshly constructed struct.
            var defaultParentValue = Parent.DefaultValue ?? Activator.CreateInstance(Parent.Type);
            var localParentValue = pParentValue ?? Activator.CreateInstance(Parent.Type);

            // This writes the shared cache for the member's path.
            DefaultValue = GetInstanceValue(defaultParentValue);
            // m_value is set directly, so a null member value is kept rather than dropped by the
            // Value setter.
            m_value = GetInstanceValue(localParentValue);

            //If the type is a string and default value not set, set the value and default value
            if (Type.ToString() == "System.String")
            {
                if (DefaultValue == null)
                    DefaultValue = string.Empty;
                if (Value == null)
                    Value = string.Empty;
            }
        }

        private object SettingsValue()
        {
            // Decimal and DateTime pass IsAStruct but are read below as single values.
            if (IsAStruct(Type) && Type != typeof(decimal) && Type != typeof(DateTime))
            {
                return StructSettingsValue();
            }

            if (Type.IsArray)
            {
                return ArraySettingsValue();
            }

            string configText = null;
            // Lookup by exact path; a missing key returns null, so the current value stays.
            if (AssemblySetting.AppSettings.ContainsKey(Path))
            {
                configText = AssemblySetting.AppSettings[Path];
            }
                

            if (configText == null)
            {
                return null;
            }

            try
            {
                switch (Type.ToString())
                {
                    case "System.Boolean":
                        // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                        // white space.
                        return bool.Parse(configText);
                    case "System.String":
                        return configText;
                    case "System.Byte":
                        return byte.Parse(configText, CultureInfo.InvariantCulture);
                    case "System.Int16":
                        return short.Parse(configText, CultureInfo.InvariantCulture);
                    case "System.Int32":
                        return int.Parse(configText, CultureInfo.InvariantCulture);
                    case "System.Int64":
                        return long.Parse(configText, CultureInfo.InvariantCulture);
                    case "System.Single":
                        return float.Parse(configText, CultureInfo.InvariantCulture);
                    case "System.Double":
                        return double.Parse(configText, CultureInfo.InvariantCulture);
                    case "System.Decimal":
                        return decimal.Parse(configText, CultureInfo.InvariantCulture);
                    case "System.DateTime":
                        return DateTime.Parse(configText, CultureInfo.InvariantCulture);
                    default:
                        if (Type.IsEnum)
                        {
                            try
                            {
                                // An unknown name falls back to None when the enum defines it.
                                // Otherwise a warning is posted and null is returned, leaving the
                                // current value.
                                if (EnumExtension.IsDefined(Type, configText))
                                {
                                    return Enum.Parse(Type, configText);
                                }
                                else if (EnumExtension.IsDefined(Type, "None"))
                                {
                                    return Enum.Parse(Type, "None");
                                }
                                else
                                {
                                    MessageManager.This.PostWarning("Settings", string.Format("Enum {0} does not contain the value {1} anymore, remove it from the config file", Path, configText));
                                }
                            }
                            catch
                            {
                                // A parse failure is posted and also falls back to None when the
                                // enum defines it.
                                MessageManager.This.PostError("Settings", string.Format("Enum {0} Problem parsing {1}, remove it from the config file or setting value to None if possible.", Path, configText));
                                if (EnumExtension.IsDefined(Type, "None"))
                                {
                                    return Enum.Parse(Type, "None");
                                }
                            }
                        }
                        else
                        {
                            //do not handle other types. These will be ignored.
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any other parse failure is posted, and null is returned.
                MessageManager.This.PostError("Settings", string.Format("Error parsing the config file setting ({0}) for {1}", configText, Path), ex);
            }

            return null;
        }

        private object StructSettingsValue()
        {
            // Starts from a copy of the default; when DefaultValue was null this also fills it,
            // which the fallback below needs. Each member listed from the current Value then gets
            // its configured value or, failing that, its value from the default. A missing
            // "Cam.Gain" keeps Gain from the default struct, not from the current Value.
            var localValue = CloneDefaultStruct();
            var fields = StructVariables(Value);
            foreach (var field in fields)
            {
                var value = field.SettingsValue();
                field.SetInstanceValue(localValue, value ?? field.GetInstanceValue(DefaultValue));
            }

            return localValue;
        }

        #endregion
    }

    /// <summary>
    /// List of variables with linear lookup by exact Path; the first match wins.
    /// </summary>
    public sealed class VariableList<T> : List<T> where T : Variable
    {
        /// <summary>
        /// Returns null, rather than throwing, when no variable has the path.
        /// </summary>
        public Variable this[string pPath]
        {
            get
            {
                foreach (Variable v in this)
                {
                    if (v.Path == pPath)
                    {
                        return v;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Each entry becomes a detached copy through Variable.Clone, so the new list holds no
        /// parents or member info.
        /// </summary>
        public VariableList<Variable> Clone()
        {
            var clonedList = new VariableList<Variable>();
            foreach (Variable v in this)
            {
                clonedList.Add(v.Clone());
            }
            return clonedList;
        }

        public bool Contains(string pPath)
        {
            foreach (Variable v in this)
            {
                if (v.Path == pPath)
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// For each element in the list, set it's UserInterfaceValue to its default value in the config
        /// file. Then, remove everything from the list.
        /// 
        /// Do not call this unless you really want to lose everything in the list.
        /// </summary>
        public void DefaultAndClear()
        {
            // UpdateToDefaultValue writes each default back through Value and discards the staged
            // edit before the list is emptied.
            foreach (var variable in this)
            {
                variable.UpdateToDefaultValue();
            }

            Clear();
        }
    }
}

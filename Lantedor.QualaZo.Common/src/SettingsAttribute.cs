using System;
using System.Reflection;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Text.RegularExpressions;

namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// Attribute to declare a settings entry in the form of a structure or a class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class SettingsAttribute : Attribute
    {

        /// <summary>
        /// Comment.
        /// </summary>
        private string m_comment;

        /// <summary>
        /// When true, the content of that field will not be displayed.
        /// </summary>
        public object Invisible { get; set; }

        /// <summary>
        /// Maximum value.
        /// </summary>
        private double m_maximum = -1;

        /// <summary>
        /// Minimum value.
        /// </summary>
        private double m_minimum = -1;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pPath">The full path of the setting.</param>
        public SettingsAttribute(string pPath)
        {
            // Title stays null until set through the named argument; the path is fixed at
            // construction.
            Title = null;
            Path = pPath;
        }

        /// <summary>
        /// The comment to be displayed.
        /// </summary>
        public string Comment
        {
            set
            {
                m_comment = value;
                // Throws NullReferenceException when set to null.
                if (!m_comment.EndsWith("."))
                    m_comment += ".";
            }
            get
            {
                return m_comment;
            }
        }

        /// <summary>
        /// The highest possible value of the number.
        /// </summary>
        public double Maximum
        {
            // -1 means "no limit"; any other value appends, e.g. Maximum = 100 adds " Maximum:
            // 100." to the comment.
            set
            {
                m_maximum = value;
                // The text is appended each time the setter runs, so the comment wording depends
                // on the order Comment, Minimum and Maximum are assigned; assigning Comment
                // afterwards replaces the appended text.
                if (m_maximum != (-1))
                    m_comment += (" Maximum: " + m_maximum + ".");
            }
            get
            {
                return m_maximum;
            }
        }

        /// <summary>
        /// The lowest possible value of the number.
        /// </summary>
        public double Minimum
        {
            set
            {
                m_minimum = value;
                // Same rule as Maximum: -1 adds nothing, any other value is appended to the
                // comment.
                if (m_minimum != (-1))
                    m_comment += (" Minimum: " + m_minimum + ".");
            }
            get
            {
                return m_minimum;
            }
        }

        /// <summary>
        /// The order of the property in the grid.
        /// </summary>
        public int Order { set; get; }

        /// <summary>
        /// The full setting path.
        /// </summary>
        public string Path { private set; get; }

        /// <summary>
        /// When true, the content of that field is not editable.
        /// </summary>
        public bool ReadOnly { set; get; }

        /// <summary>
        /// The associated regular expression to help validate the text fields.
        /// </summary>
        public RegexType RegularExpression { set; get; }

        /// <summary>
        /// The title that is displayed in the grid.
        /// </summary>
        public string Title { set; get; }

        /// <summary>
        /// Validates an attributed setting and reports any error to the MessageManager.
        ///<list type="bullet"><item>
        /// Property or Field has a supported type.
        ///</item><item>
        /// Property or Field has custom attributes we look for as being settings.
        ///</item><item>
        /// For structure, verify that all sub-fields are either Property or Field and have a supported type.
        ///</item></list>
        /// </summary>
        /// <param name="pMemberInfo">The property or field to validate.</param>
        /// <param name="pIsStructMember">When true, the member is part of a structure.</param>
        /// <returns>True if the member can be loaded, false otherwise.</returns>
        public bool IsSupported(MemberInfo pMemberInfo, bool pIsStructMember = false)
        {
            // Settings whose path contains a ".Debug." segment are always skipped, and no error is
            // reported for them.
            if (Path.IndexOf(".Debug.") != -1)
                return false;

            // Structs must be public, or nested public, types; their own path is not checked for
            // dots here.
            if (pMemberInfo is FieldInfo && IsAStruct(((FieldInfo)pMemberInfo).FieldType))
            {
                if (!((FieldInfo)pMemberInfo).FieldType.IsPublic && !((FieldInfo)pMemberInfo).FieldType.IsNestedPublic)
                {
                    MessageManager.This.PostError("Settings", string.Format("Struct {0} is not public - Not supported", ((FieldInfo)pMemberInfo).FieldType));
                    return false;
                }
            }
            else if (pMemberInfo is PropertyInfo && IsAStruct(((PropertyInfo)pMemberInfo).PropertyType))
            {
                if (!((PropertyInfo)pMemberInfo).PropertyType.IsPublic && !((PropertyInfo)pMemberInfo).PropertyType.IsNestedPublic)
                {
                    MessageManager.This.PostError("Settings", string.Format("Struct {0} is not public - Not supported", ((PropertyInfo)pMemberInfo).PropertyType));
                    return false;
                }
            }
            else
            {
                // A top-level setting needs a dotted path such as "Section.Name", while a struct
                // member path must be a bare name.
                if (!pIsStructMember && Path.IndexOf('.') == -1)
                {
                    MessageManager.This.PostError("Settings", string.Format("{0} {1} Path should contain a '.' - Not supported", pMemberInfo.MemberType, Path));
                    return false;
                }
                if (pIsStructMember && Path.IndexOf('.') != -1)
                {
                    MessageManager.This.PostError("Settings", string.Format("{0} {1} Member Path can not contain a '.' - Not supported", pMemberInfo.MemberType, Path));
                    return false;
                }
            }
            // Any MemberInfo that is not a FieldInfo is cast to PropertyInfo, so only fields and
            // properties can be passed.
            return pMemberInfo is FieldInfo
                       ? IsFieldSupported((FieldInfo)pMemberInfo, pIsStructMember)
                       : IsPropertySupported((PropertyInfo)pMemberInfo, pIsStructMember);
        }

        /// <summary>
        /// Returns true if the type is a struct.
        /// </summary>
        /// <param name="pType">The structure whose type is being evaluated.</param>
        /// <returns>True if the type is a struct.</returns>
        private static bool IsAStruct(Type pType)
        {
            // Excludes int, bool, enums and similar types, so DateTime, Decimal and user structs
            // count as structs.
            return pType.IsValueType && !pType.IsPrimitive && !pType.IsEnum;
        }

        /// <summary>
        /// Verify that the type is supported and reports an error on the MessageManager.
        /// </summary>
        /// <param name="pType">The type to evaluate.</param>
        /// <returns>True if the type is supported was supported.</returns>
        private static bool IsTypeSupported(Type pType)
        {
            // The match is on the full type name, so only these exact CLR types are accepted;
            // nullable types fall through to the default branch.
            switch (pType.ToString())
            {
                case "System.String":
                case "System.Int32":
                case "System.Int16":
                case "System.Int64":
                case "System.Byte":
                case "System.Double":
                case "System.Single":
                case "System.Boolean":
                case "System.DateTime":
                case "System.Decimal":
                    return true;
                default:
                    if (pType.IsEnum)
                    {
                        return true;
                    }
                    if (IsAStruct(pType))
                    {
                        return true;
                    }
                    // Recursion accepts nested arrays such as int[][] provided the innermost
                    // element type is supported.
                    if (pType.IsArray && IsTypeSupported(pType.GetElementType()))
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Tests if a field is supported.
        /// </summary>
        /// <param name="pFieldInfo">The member to test.</param>
        /// <param name="pIsStructMember">True if the member is part of a structure.</param>
        /// <returns>True if the field is supported.</returns>
        private bool IsFieldSupported(FieldInfo pFieldInfo, bool pIsStructMember)
        {
            // Top-level settings must be static and struct members must be instance fields; either
            // mismatch is rejected with the same message.
            if (pFieldInfo.IsStatic == pIsStructMember)
            {
                MessageManager.This.PostError("Settings", string.Format("{0} {1} has to be static - Not supported", pFieldInfo.MemberType, Path));
                return false;
            }

            // Static fields must be writable so loaded values can be stored.
            if (pFieldInfo.IsStatic && (pFieldInfo.IsInitOnly || pFieldInfo.IsLiteral))
            {
                MessageManager.This.PostError("Settings", string.Format("{0} {1} cannot be const or readonly - Not supported", pFieldInfo.MemberType, Path));
                return false;
            }

            if (!IsTypeSupported(pFieldInfo.FieldType))
            {
                MessageManager.This.PostError("Settings", string.Format("{0} {1} Type: {2} - Not supported", pFieldInfo.MemberType, Path, pFieldInfo.FieldType));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tests if a property is supported.
        /// </summary>
        /// <param name="pPropertyInfo">The member to test.</param>
        /// <param name="pIsStructMember">True if the member is part of a structure.</param>
        /// <returns>True if the property is supported.</returns>
        private bool IsPropertySupported(PropertyInfo pPropertyInfo, bool pIsStructMember)
        {
            if (!pPropertyInfo.CanRead || !pPropertyInfo.CanWrite)
            {
                MessageManager.This.PostError("Settings", string.Format("{0} {1} Has to be Read Write - Not supported", pPropertyInfo.MemberType, Path));
                return false;
            }

            // Index 0 is safe because CanRead and CanWrite were checked above, so at least one
            // accessor exists.
            if (pPropertyInfo.GetAccessors(true)[0].IsStatic == pIsStructMember)
            {
                MessageManager.This.PostError("Settings", string.Format("{0} {1} has to be static - Not supported", pPropertyInfo.MemberType, Path));
                return false;
            }

            if (!IsTypeSupported(pPropertyInfo.PropertyType))
            {
                MessageManager.This.PostError("Settings", string.Format("{0} {1} Type: {2} - Not supported", pPropertyInfo.MemberType, Path, pPropertyInfo.PropertyType));
                return false;
            }
            return true;
        }
    }
}

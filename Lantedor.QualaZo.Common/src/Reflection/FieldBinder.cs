using System;
using System.Globalization;
using System.Reflection;

namespace Lantedor.QualaZo.Common.Reflection
{
    /// <summary>
    /// Binder for fields.
    /// </summary>
    public class FieldBinder : Binder
    {
        #region Data Members

        private readonly FieldInfo m_fieldInfo;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pFieldInfo">Field info to bind.</param>
        public FieldBinder(FieldInfo pFieldInfo)
        {
            m_fieldInfo = pFieldInfo;
        }

        /// <summary>
        /// When overridden in a derived class, selects a field for use and handles changing of the value using reflection.
        /// </summary>
        /// <param name="pBindingAttr">The search and invocation attributes specified in BindingFlags.</param>
        /// <param name="pMatch">An array of FieldInfo objects that consists of fields on which to perform the search.</param>
        /// <param name="pValue">The new value to be stored in the field.</param>
        /// <param name="pCulture">The System.Globalization.CultureInfo to use to respect convention. For example, the CultureInfo object represents the calling thread culture if null is passed.</param>
        /// <returns>The field, if the field was on the list of fields that can be bound to; otherwise, null</returns>
        public override FieldInfo BindToField(BindingFlags pBindingAttr, FieldInfo[] pMatch, object pValue, CultureInfo pCulture)
        {
            foreach (FieldInfo lFi in pMatch)
            {
                if (lFi.FieldType == m_fieldInfo.FieldType)
                {
                    return lFi;
                }
            }
            return null;
        }

        /// <summary>
        /// Selects a method on which to invoke a member.
        /// </summary>
        /// <param name="pBindingAttr">Specifies the invocation attribute.</param>
        /// <param name="pMatch">An array of System.Reflection.MethodBase objects that represent the methods to be selected.</param>
        /// <param name="pArgs">Arguments used for invoking the selected method.</param>
        /// <param name="pModifiers">A list of modifiers that can be applied when binding arguments.</param>
        /// <param name="pCulture">The System.Globalization.CultureInfo used to govern the coercion.</param>
        /// <param name="pNames">Method names.</param>
        /// <param name="pState">When a binder returns from BindToMethod, it stores in the bindingState parameter whatever information it needs to do the reordering, if any.</param>
        /// <returns>The method on which the member will be invoked.</returns>
        public override MethodBase BindToMethod(BindingFlags pBindingAttr, MethodBase[] pMatch, ref object[] pArgs, ParameterModifier[] pModifiers, CultureInfo pCulture, string[] pNames, out object pState)
        {
            pState = null;
            return null;
        }

        /// <summary>
        /// Converts object to a type.
        /// </summary>
        /// <param name="pValue">Value to convert.</param>
        /// <param name="pType">Destination type.</param>
        /// <param name="pCulture">The System.Globalization.CultureInfo to use to govern the coercion.</param>
        /// <returns>Converted object.</returns>
        public override object ChangeType(object pValue, Type pType, CultureInfo pCulture)
        {
            return null;
        }

        /// <summary>
        /// When overridden in a derived class, rearranges an array of arguments.
        /// </summary>
        /// <param name="pArgs">The argument array to reorder.</param>
        /// <param name="pState">Object from which the pArgs value is generated.</param>
        public override void ReorderArgumentArray(ref object[] pArgs, object pState)
        {
        }

        /// <summary>
        /// When overridden in a derived class, selects a method from the given array of methods.
        /// </summary>
        /// <param name="pBindingAttr">The search and invocation attributes specified in BindingFlags.</param>
        /// <param name="pMatch"> An array of MethodBase objects, containing methods to select from. These methods have been pre-selected to have the correct name, call convention, number of parameters, and so on.</param>
        /// <param name="pTypes">Types used for the match.</param>
        /// <param name="pModifiers">A list of ParameterModifier objects corresponding in size to pTypes.</param>
        /// <returns>A method matching the desired name and parameter conditions, null if match not found.</returns>
        public override MethodBase SelectMethod(BindingFlags pBindingAttr, MethodBase[] pMatch, Type[] pTypes, ParameterModifier[] pModifiers)
        {
            return null;
        }

        /// <summary>
        /// When overridden in a derived class, selects a property from the given list.
        /// </summary>
        /// <param name="pBindingAttr">The search and invocation attributes specified in BindingFlags.</param>
        /// <param name="pMatch"> A list of PropertyInfo objects corresponding to properties that match the match string.</param>
        /// <param name="pReturnType">The return type of the property. The Type cannot be Object since Object cannot have indexed values.</param>
        /// <param name="pIndexes">Indexes of the property to search for.</param>
        /// <param name="pModifiers">The modifiers that are applied when binding arguments.</param>
        /// <returns>The PropertyInfo to be used.</returns>
        public override PropertyInfo SelectProperty(BindingFlags pBindingAttr, PropertyInfo[] pMatch, Type pReturnType, Type[] pIndexes, ParameterModifier[] pModifiers)
        {
            return null;
        }
    }
}

/*
 * Creates the context class that answers a purpose string, such as a country, out of
 * QualaZo.LPR.dll. Create finds that file beside this library or in its bin\ or LPR\ subfolder
 * and applies the public-key comparison from ClassFactory<T>. It then hands the assembly to
 * FindPurposeContext. That search accepts a class only if it declares a non-public static string
 * constant equal to the purpose, if exactly one such constant exists in the whole assembly, and if
 * the class derives from or implements T. The chosen class is built through its parameterless
 * constructor.
 */
namespace QualaZo.Common.Utilities.Factory
{
    using System;
    using System.IO;
    using System.Reflection;

    using Lantedor.QualaZo.Common.Reflection;

    public static class ContextFactory<T> where T : class
    {
        /// <summary>
        /// Prefix tested by ShouldCheckForSignature; names that start with it skip the key
        /// comparison.
        /// </summary>
        public const string MiniContextExtension = "Mini.";

        /// <summary>
        /// DeclaredOnly limits the search to constants a class declares itself, so a subclass is
        /// not matched through its parent's purpose, and public constants are never seen. The
        /// GetField flag is also what lets InvokeMember in FieldValue read a field.
        /// </summary>
        private static BindingFlags PurposeBindingFlags
        {
            get { return BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField; }
        }

        /// <summary>
        /// Given a LPR Context Purpose returns an instance of
        /// a context that responds to that purpose, for example a ["spain"]
        /// purpose will drive the selection of a Spain Context.  A context must
        /// have a static member variable "Purpose" indicating what country is
        /// that context specific to.
        /// </summary>
        /// <param name="pPurpose">The country of context to seek for.</param>
        /// <returns>a matched context for the given purpose.</returns>
        public static T Create(string pPurpose)
        {
            if (pPurpose == null)
            {
                pPurpose = String.Empty;
            }

            // All three candidates are built from the folder of this executing assembly with the
            // same fixed file name; the branches below try them in this order.
            string pluginPath = String.Format(@"{0}\{1}.dll",
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "QualaZo.LPR");
            string binPluginPath = String.Format(@"{0}\bin\{1}.dll",
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "QualaZo.LPR");
            string lprPluginPath = String.Format(@"{0}\LPR\{1}.dll",
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "QualaZo.LPR");
            Assembly contextAssembly = null;
            if (File.Exists(pluginPath))
            {
                contextAssembly = Assembly.LoadFile(pluginPath);
            }
            else if (File.Exists(binPluginPath))
            {
                contextAssembly = Assembly.LoadFile(binPluginPath);
            }
            else if (File.Exists(lprPluginPath))
            {
                contextAssembly = Assembly.LoadFile(lprPluginPath);
            }

            // The message names only the first candidate and mentions the two subfolders in words.
            if (null == contextAssembly)
                throw new FileNotFoundException(String.Format("Cannot load context at Path: {0} and subdirectories \\bin or \\LPR.",
                    pluginPath));
            // The name passed is the fixed "QualaZo.LPR", which neither starts with the Mini.
            // prefix nor contains either excluded word, so on this path the key comparison always
            // runs.
            if (ShouldCheckForSignature("QualaZo.LPR"))
            {
                     if (!ClassFactory<T>.IsSignatureValid(contextAssembly))
                        throw new Exception(String.Format("Invalid signature of context assembly: {0}", contextAssembly));
            }

            // FindPurposeContext returns null when the purpose matches no constant, and throws when
            // it matches more than one or when the matching class does not have T as an ancestor.
            Type contextType = FindPurposeContext(contextAssembly, pPurpose);
            if (contextType == null)
            {
                contextType = FindPurposeContext(contextAssembly, "default");
            }

            if (null != contextType)
            {
                // The chosen class needs a public parameterless constructor; T serves only as the
                // cast target.
                return (T)Activator.CreateInstance(contextType);
            }

            return null;
        }

        /// <summary>
        /// Returns false, which skips the check, for names such as "Mini.Spain" or any name
        /// containing ServerContext or ClientContext; all three tests are case sensitive.
        /// </summary>
        private static bool ShouldCheckForSignature(string pContextFileName)
        {
            if (pContextFileName.StartsWith(MiniContextExtension))
                return false;

            if (pContextFileName.Contains("ServerContext"))
                return false;

            if (pContextFileName.Contains("ClientContext"))
                return false;

            return true;
        }

        private static Type FindPurposeContext(Assembly pAssembly, string pPurpose)
        {
            // look at all types in QualaZo.LPR assembly
            Type[] types = pAssembly.GetTypes();

            // The count covers all types and all their fields, so two classes, or two constants in
            // one class, holding the same purpose both add to it.
            int nFoundContexts = 0;
            Type concreteContextType = null;
            // look for an LPR context that supports a given loading purpose
            foreach (Type classType in types)
            {
                // look at all fields
                FieldInfo[] fields = classType.GetFields(PurposeBindingFlags);

                // look for a constant string field holding the purpose
                foreach (FieldInfo fieldInfo in fields)
                {
                    // IsLiteral selects const fields only; a static readonly string with the same
                    // value is ignored.
                    if (fieldInfo.FieldType == typeof(String) && fieldInfo.IsLiteral == true &&
                        FieldValue(classType, fieldInfo) == pPurpose)
                    {
                        nFoundContexts++;
                        // Only the last match is kept, and it is used only when the count ends at
                        // exactly one.
                        concreteContextType = classType;
                    }
                }
            }

            // make sure the purpose is only used once in the dll
            if (nFoundContexts > 1)
                throw new Exception(String.Format("Purpose: {0} is used more than once in assembly {1}", pPurpose, pAssembly));
            if (nFoundContexts == 0)
                return null;

            if (false == InheritFromBaseContext(concreteContextType))
                throw new Exception(String.Format("Purpose: {0} is used in the class {1} that does not inherit form BaseContext", pPurpose, concreteContextType));

            return concreteContextType;
        }

        /// <summary>
        /// Reads the constant's value through InvokeMember with the same binding flags. The caller
        /// compares the result with ==, which is ordinal and case sensitive, so "Spain" does not
        /// match "spain".
        /// </summary>
        private static string FieldValue(Type pType, FieldInfo pFieldInfo)
        {
            return pType.InvokeMember(pFieldInfo.Name, PurposeBindingFlags, new FieldBinder(pFieldInfo), null, null) as string;
        }

        /// <summary>
        /// For an interface T, the class only has to implement it, looked up by full name. For a
        /// class T, the loop climbs the base chain: for A : B : T it finds T as B's base and
        /// returns true. T itself, or any chain that reaches Object without meeting T, returns
        /// false.
        /// </summary>
        private static bool InheritFromBaseContext(Type pType)
        {
            // If the T is the interface treat isn't the base type.
            if (typeof(T).IsInterface)
            {
                return pType.GetInterface(typeof(T).FullName) != null;
            }

            while (pType.BaseType != typeof(Object))
            {
                if (pType.BaseType == typeof(T))
                {
                    return true;
                }

                pType = pType.BaseType;
            }

            return false;
        }
    }
}

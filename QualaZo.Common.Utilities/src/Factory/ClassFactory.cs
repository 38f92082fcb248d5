/*
 * Loads a plug-in assembly, checks that its public key matches this library's own, and creates an
 * instance of the one suitable class in it that can be assigned to T. The public
 * Create(relativePath, args) runs the steps in order. GetAssembly probes the plain path, then
 * bin\, then LPR\, and rejects a key mismatch. FindBestTypeThatIsAssignableTo narrows the
 * candidates from FindTypesThatAreAssignableTo down to one, and the private Create calls the
 * matching constructor. InitializeAssemblyResolve should run before plug-ins load so their
 * dependencies are found beside this assembly, and IsSignatureValid is internal so ContextFactory
 * can reuse the same key comparison.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

using Lantedor.QualaZo.Common.Reflection;

namespace QualaZo.Common.Utilities.Factory
{
    /// <summary>
    /// Class Factory
    /// </summary>
    /// <typeparam name="T">Base class type (inherit or derive from)</typeparam>
    public static class ClassFactory<T> where T : class
    {
        /// <summary>
        /// Removing before adding keeps repeated calls from stacking handlers, because removing a
        /// delegate that is not subscribed leaves the event unchanged. Each closed
        /// ClassFactory&lt;T&gt; has its own handler method, so calling this for two different T
        /// registers two handlers.
        /// </summary>
        public static void InitializeAssemblyResolve()
        {
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve -= HandleAssemblyResolve;
            }
            catch
            {
            }
            AppDomain.CurrentDomain.AssemblyResolve += HandleAssemblyResolve;
        }

        /// <summary>
        /// Handles the assembly resolve.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="pArgs">The <see cref="System.ResolveEventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        private static Assembly HandleAssemblyResolve(object sender, ResolveEventArgs pArgs)
        {
            // The runtime passes a full display name carrying version, culture and key token;
            // AssemblyName is used here to pull out only the simple name.
            AssemblyName assemblyName = new AssemblyName(pArgs.Name);

            // Probes only the folder of this library's own assembly, and only for a .dll named
            // after the simple name, so the requested version and culture play no part in the
            // match.
            string dllPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), assemblyName.Name + ".dll");
            try
            {
                if (File.Exists(dllPath))
                {
                    return System.Reflection.Assembly.LoadFrom(dllPath);
                }
            }
            catch
            {
            }
            // Null tells the runtime this handler could not supply the assembly; both a missing
            // file and any exception from the load end here, and the runtime then falls back to
            // its normal load failure.
            return null;
        }

        /// <summary>
        /// Given a relative path and a type T, looks for an instance of that
        /// type into an assembly pointed by the relative path in the application
        /// bin directory.
        /// </summary>
        /// <param name="relativePath">Relative path to assembly.</param>
        /// <param name="args">the assigned object's constructor parameters.</param>
        /// <returns>an instance of the found type.</returns>
        public static T Create(string relativePath, params object[] args)
        {
            // find the path to assembly
            Assembly assembly = GetAssembly(relativePath);

            // T is passed as the base to match against; the class constraint allows T to be either
            // a class or an interface.
            Type assignType = typeof(T);
            // Null means no non-interface type in the assembly is assignable to T; ambiguous
            // results throw inside the search instead of returning.
            Type type = FindBestTypeThatIsAssignableTo(assembly, assignType);

            // throw if no type found
            if (type == null)
                throw new Exception("Cannot find type in assembly " + relativePath + " that is compatible with " + assignType);

            // create an instance
            return Create(type, args);
        }

        /// <summary>
        /// Get the assembly pointed by the given relative path.
        /// </summary>
        /// <param name="pRelativePath">Relative path to assembly.</param>
        /// <returns>the assembly.</returns>
        /// <exception cref="System.IO.FileNotFoundException">Thrown when given relative path is no path.</exception>
        /// <exception cref="System.Exception">Thrown when given assembly is badly signed.</exception>
        public static Assembly GetAssembly(string pRelativePath)
        {
            // Find the path to the assembly.  Look under
            // the bin and LPR directories, too.
            string path = AssemblyUtil.FullPath(pRelativePath);
            // Candidates are tried in a fixed order: the relative path as given, then under bin\,
            // then under LPR\. The first file that exists wins, even if a later candidate also
            // exists.
            string binPath = AssemblyUtil.FullPath(@"bin\" + pRelativePath);
            string lprPath = AssemblyUtil.FullPath("LPR\\" + pRelativePath);

            Assembly assembly = null;
            if (File.Exists(path))
            {
                assembly = Assembly.LoadFile(path);
            }
            else if (File.Exists(binPath))
            {
                assembly = Assembly.LoadFile(binPath);
            }
            else if (File.Exists(lprPath))
            {
                assembly = Assembly.LoadFile(lprPath);
            }
            // The message names only the first candidate path and mentions the two subfolders in
            // words.
            if (null == assembly)
                throw new FileNotFoundException(String.Format("Cannot load class at Path: {0} and subdirectories bin\\ or LPR\\", path));

            // The key comparison runs on the assembly just loaded, so a mismatch throws here and
            // the caller never receives an unchecked plug-in from this method.
            if (!IsSignatureValid(assembly))
                throw new Exception(String.Format("Invalid signature of assembly: {0}", assembly));

            return assembly;
        }

        /// <summary>
        /// Finds the best type that is assignable to a given type in a given assembly.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="assignType">The base type that the returned type is assignable to.</param>
        /// <returns></returns>
        private static Type FindBestTypeThatIsAssignableTo(Assembly assembly, Type assignType)
        {
            // start by collecting all types assignable to the requested type.
            List<Type> types = FindTypesThatAreAssignableTo(assembly, assignType);

            // With no candidates the method returns null so Create can report the assembly and
            // type; a single candidate is taken without further checks.
            if (types.Count == 0)
                return null;
            else if (types.Count == 1)
                return types[0];

            // pick the single type that all the other types are assignable to.
            Type returnType = null;
            // A candidate qualifies when every other candidate can be assigned to it, which makes
            // it the common base of the rest. Example: with Base and Derived : Base both found,
            // Base.IsAssignableFrom(Derived) is true, so Base is chosen; Derived fails because it
            // cannot hold a Base.
            foreach (Type consideredType in types)
            {
                if (consideredType.IsAbstract)
                    continue;
                bool isMostDerived = true;
                foreach (Type otherType in types)
                {
                    // equal implies isAssignableFrom returns true, and an abstract type is
                    // never created, so neither needs further checks
                    if (consideredType.FullName == otherType.FullName || otherType.IsAbstract)
                        continue;
                    // One failed comparison is enough to disqualify the candidate; the inner loop
                    // keeps running but never sets the flag back to true.
                    if (!consideredType.IsAssignableFrom(otherType))
                        isMostDerived = false;
                }
                if (isMostDerived)
                {
                    // A second qualifying candidate is reported as an ambiguity rather than
                    // picking either one.
                    if (returnType != null)
                        throw new Exception("More than one type in " + assembly.FullName + " that implements " + assignType.Name + " : " + returnType + " and " + consideredType.Name);
                    returnType = consideredType;
                }
            }

            // Null here means no candidate is a base of all the others, for example two unrelated
            // classes that both implement an interface T.
            if (returnType == null)
                throw new Exception("More than one type in " + assembly.FullName + " that implements " + assignType.Name + ", at least " + types[0] + " and " + types[1]);

            return returnType;
        }

        /// <summary>
        /// Return a list of the types that are assignable to a type in an assembly.
        /// </summary>
        /// <param name="assembly">The assembly to look in.</param>
        /// <param name="assignType">The type to assing the found types to.</param>
        /// <returns>``list`` of types that implement the class type.</returns>
        /// <remarks>Interface types found in the <paramref name="assembly"/> are skipped.</remarks>
        private static List<Type> FindTypesThatAreAssignableTo(Assembly assembly, Type assignType)
        {
            List<Type> types = new List<Type>();
            // Every type the assembly defines is scanned, public or not. Interfaces are left out,
            // but abstract classes are kept as candidates, and so is T itself when this assembly
            // defines it.
            foreach (Type type in assembly.GetTypes())
            {
                if (!type.IsInterface && assignType.IsAssignableFrom(type))
                    types.Add(type);
            }
            return types;
        }

        /// <summary>
        /// Given a type, returns an instance of that type
        /// </summary>
        /// <remarks>
        /// http://msdn.microsoft.com/en-US/library/56ys297x(VS.80).aspx - Activator.CreateInstance and constructor
        /// </remarks>
        private static T Create(Type type, object[] args)
        {
            // create the instance with dynamic constructor parameters
            T classObj = (T)Activator.CreateInstance(type, args);
            // Activator.CreateInstance picks the constructor whose parameters match args; when
            // none matches or the constructor throws, the exception comes from that call rather
            // than from this check.
            if (classObj == null)
                throw new Exception(String.Format("Cannot create an instance of {0}", type.Name));
            return classObj;
        }

        /// <summary>
        /// Valid here means the assembly carries exactly the same public key bytes as the assembly
        /// this code runs in; the method does nothing beyond that comparison.
        /// </summary>
        internal static bool IsSignatureValid(Assembly pAssembly)
        {
            AssemblyName pluginInAssemblyName = pAssembly.GetName();
            byte[] pluginInA = pluginInAssemblyName.GetPublicKey();
            AssemblyName thisAssemblyName = Assembly.GetExecutingAssembly().GetName();
            byte[] requiredA = thisAssemblyName.GetPublicKey();

            // Different lengths already mean different keys, and checking the lengths first keeps
            // the indexed loop within both arrays.
            if (pluginInA.Length != requiredA.Length)
                return false;

            for (int index = 0; index < pluginInA.Length; ++index)
            {
                if (pluginInA[index] != requiredA[index])
                    return false;
            }
            return true;
        }
    }
}

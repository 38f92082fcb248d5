using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Lantedor.QualaZo.Common.Reflection
{
    /// <summary>
    /// Class helper
    /// </summary>
    public static class AssemblyUtil
    {
        /// <summary>
        /// Gets the filename of the current application.
        /// </summary>
        public static string ApplicationFilename
        {
            get
            {
                return Application.ExecutablePath.Substring(Application.ExecutablePath.LastIndexOf('\\') + 1);
            }
        }

        /// <summary>
        /// Gets the path of the executing application.
        /// </summary>
        public static string ExecutableDirectoryPath
        {
            get
            {
                return FullPath(string.Empty);
            }
        }

        /// <summary>
        /// Gets the root (drive) of the executable folder.
        /// </summary>
        public static string ExecutableRootPath
        {
            get
            {
                return Path.GetPathRoot(FullPath(string.Empty));
            }
        }

        /// <summary>
        /// Gets all the loaded Assemblies
        /// </summary>
        public static Assembly[] GetLoadedAssemblies
        {
            get
            {
                AppDomain myDomain = AppDomain.CurrentDomain;
                return myDomain.GetAssemblies();
            }
        }

        /// <summary>
        /// full path of a file relative to the executing assembly.
        /// </summary>
        /// <param name="pRelativePath">relative path</param>
        /// <returns>full path</returns>
        public static string FullPath(string pRelativePath)
        {
            string assemblyLocation = Assembly.GetExecutingAssembly().Location; // current assembly path
            string folderPath = Path.GetDirectoryName(assemblyLocation);
            return Path.Combine(folderPath, pRelativePath);
        }

        /// <summary>
        /// Gets all types in the currently loaded assemblies matching with the interfaceType
        /// </summary>
        /// <param name="interfaceFullName">Fully Qualified name of Interface</param>
        /// <param name="notAbstractOnly">If true, exclude Abstract classes</param>
        /// <param name="notInterfaceOnly">If true, exclude interfaces</param>
        /// <returns>An array of types</returns>
        public static Type[] GetTypesImplementingInterface(string interfaceFullName, bool notAbstractOnly, bool notInterfaceOnly)
        {
            var lTypes = new List<Type>();
            foreach (Assembly lAssembly in GetLoadedAssemblies)
            {
                Type[] lAssemblyTypes = null;
                try
                {
                    lAssemblyTypes = lAssembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    lAssemblyTypes = ex.Types;
                }
                catch (Exception)
                {
                }
                if (lAssemblyTypes == null)
                {
                    continue;
                }
                foreach (Type lAssemblyType in lAssemblyTypes)
                {
                    if (lAssemblyType == null || (notAbstractOnly && lAssemblyType.IsAbstract))
                    {
                        continue;
                    }
                    if (notInterfaceOnly && lAssemblyType.IsInterface)
                    {
                        continue;
                    }
                    Type lIntType = lAssemblyType.GetInterface(interfaceFullName);
                    if (lIntType == null)
                    {
                        continue;
                    }
                    lTypes.Add(lAssemblyType);
                }
            }
            return lTypes.ToArray();
        }

        /// <summary>
        /// Gets all types in the currently loaded assemblies matching with the interfaceType
        /// </summary>
        /// <param name="interfaceType">Interface</param>
        /// <param name="notAbstractOnly">If true, exclude Abstract classes</param>
        /// <param name="notInterfaceOnly">If true, exclude interfaces</param>
        /// <returns>An array of types</returns>
        public static Type[] GetTypesImplementingInterface(Type interfaceType, bool notAbstractOnly, bool notInterfaceOnly)
        {
            string lTypeName = interfaceType.FullName;
            return GetTypesImplementingInterface(lTypeName, notAbstractOnly, notInterfaceOnly);
        }
    }
}

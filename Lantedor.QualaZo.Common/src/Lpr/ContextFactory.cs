/*
 * Creates the context plugins that the ContextFileName setting names: each name is an assembly
 * file (name.dll) beside the application, and the context is the one public concrete class in it
 * that derives from (or implements) T, built through its parameterless constructor.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Lantedor.QualaZo.Common.Lpr
{
    public static class ContextFactory<T> where T : class
    {
        public static T Create(string contextFileName)
        {
            string path = GetContextPath(contextFileName);
            if (!File.Exists(path))
                throw new FileNotFoundException(String.Format("Cannot load context at Path: {0}.", path), path);

            Assembly contextAssembly = Assembly.LoadFrom(path);
            Type[] contextTypes = GetLoadableTypes(contextAssembly)
                .Where(IsContextType)
                .ToArray();
            if (contextTypes.Length != 1)
                throw new Exception(String.Format("Assembly {0} holds {1} contexts of type {2}; exactly one is expected.", contextAssembly, contextTypes.Length, typeof(T).Name));

            return (T)Activator.CreateInstance(contextTypes[0]);
        }

        public static bool IsContextInstalled(string contextFileName)
        {
            return !String.IsNullOrEmpty(contextFileName) && File.Exists(GetContextPath(contextFileName));
        }

        private static bool IsContextType(Type type)
        {
            try
            {
                return type.IsPublic && type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                // A type built on a UI framework that this machine lacks is no context.
                return false;
            }
        }

        /// <summary>The assembly's types; types whose base classes cannot be loaded here (a UI framework missing) are skipped.</summary>
        private static Type[] GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(type => type != null).ToArray();
            }
        }

        private static string GetContextPath(string contextFileName)
        {
            string fileName = contextFileName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? contextFileName : contextFileName + ".dll";
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }
    }
}

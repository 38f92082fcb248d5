// Stand-in for the maker's Lantedor.Reflection plug-in finder: it lists the classes of type T in the
// assemblies that a modules file names (031 Workspace.GetPlugins), or in the assemblies beside the
// program (015 MappingBuilder). Own code, written from those callers. Modules file:
// <Modules><Module Assembly="X.dll" Enabled="true" /></Modules>; an assembly that fails to load
// is skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Lantedor.Reflection
{
    public class PluginsProvider
    {
        /// <summary>The concrete classes of type T in the enabled assemblies of the modules file;
        /// empty when there is no such file.</summary>
        public IList<Type> EnumeratePlugins<T>(string xmlFile)
        {
            var path = Path.IsPathRooted(xmlFile) ? xmlFile : Path.Combine(BaseDirectory, xmlFile);
            if (!File.Exists(path))
                return new List<Type>();

            var assemblies = XDocument.Load(path).Descendants("Module")
                .Where(module => (string)module.Attribute("Enabled") != "false")
                .Select(module => (string)module.Attribute("Assembly"))
                .Where(name => !string.IsNullOrEmpty(name))
                .Select(name => Path.IsPathRooted(name) ? name : Path.Combine(BaseDirectory, name));
            return FindTypes<T>(assemblies);
        }

        /// <summary>The concrete classes of type T in the .dll files of the program's folder.</summary>
        public static IList<Type> EnumeratePlugins<T>()
        {
            return FindTypes<T>(Directory.GetFiles(BaseDirectory, "*.dll"));
        }

        private static string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;

        private static IList<Type> FindTypes<T>(IEnumerable<string> assemblyFiles)
        {
            var types = new List<Type>();
            foreach (var file in assemblyFiles)
            {
                Type[] candidates;
                try
                {
                    candidates = Assembly.LoadFrom(file).GetTypes();
                }
                catch (Exception exception) when (exception is IOException || exception is BadImageFormatException || exception is ReflectionTypeLoadException)
                {
                    continue;
                }

                types.AddRange(candidates.Where(type => type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type)));
            }

            return types;
        }
    }
}

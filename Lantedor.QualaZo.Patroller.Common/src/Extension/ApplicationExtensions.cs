using System;
using System.IO;
using System.Reflection;

namespace Lantedor.QualaZo.Patroller.Common.Extension
{
    /// <summary>
    /// Start-up helpers shared by the applications.
    /// </summary>
    public static class ApplicationExtensions
    {
        private static bool s_cefSharpResolverAdded;

        /// <summary>
        /// Loads the CefSharp assemblies from the x86 or x64 folder under the application folder,
        /// matching the bitness of the running process.
        /// </summary>
        public static void ResolveCefSharpArchitecture()
        {
            if (s_cefSharpResolverAdded)
            {
                return;
            }

            s_cefSharpResolverAdded = true;
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveCefSharpAssembly;
        }

        private static Assembly OnResolveCefSharpAssembly(object sender, ResolveEventArgs args)
        {
            if (!args.Name.StartsWith("CefSharp", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            string assemblyName = new AssemblyName(args.Name).Name + ".dll";
            string architectureFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.Is64BitProcess ? "x64" : "x86");
            string assemblyPath = Path.Combine(architectureFolder, assemblyName);

            return File.Exists(assemblyPath) ? Assembly.LoadFile(assemblyPath) : null;
        }
    }
}

/*
 * Resolves assemblies the runtime cannot find on its own. Once Attach hooks
 * AppDomain.AssemblyResolve, ResolveAssembly first reuses an already loaded assembly with the same
 * simple name and culture, then loads one from this assembly's embedded resources, decompressing
 * Deflate-compressed data into memory and passing symbols along when a symbol resource exists.
 * Names that cannot be found are remembered in nullCache, so later requests for them return null
 * at once. The name tables are filled in the static constructor and only read afterwards, and only
 * nullCache is guarded by a lock.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;

namespace Costura
{
    static class AssemblyLoader
    {
        static object nullCacheLock;
        /// <summary>
        /// Keyed by the full requested name string, including version and key token, so only an
        /// identical request is short-circuited.
        /// </summary>
        static Dictionary<string, bool> nullCache;
        /// <summary>
        /// Maps lower-case simple names, prefixed with a culture name for satellite assemblies, to
        /// resource names; a .compressed suffix marks Deflate-compressed data.
        /// </summary>
        static Dictionary<string, string> assemblyNames;
        /// <summary>
        /// Only the names listed here get symbols loaded with their assembly.
        /// </summary>
        static Dictionary<string, string> symbolNames;

        static AssemblyLoader()
        {
            nullCacheLock = new object();
            nullCache = new Dictionary<string, bool>();
            assemblyNames = new Dictionary<string, string>();
            symbolNames = new Dictionary<string, string>();

            #region assemblyNames

            assemblyNames.Add("common.logging.core", "costura.common.logging.core.dll.compressed");
            assemblyNames.Add("common.logging", "costura.common.logging.dll.compressed");
            assemblyNames.Add("costura", "costura.costura.dll.compressed");
            assemblyNames.Add("csvhelper", "costura.csvhelper.dll.compressed");
            assemblyNames.Add("log4net", "costura.log4net.dll.compressed");
            assemblyNames.Add("nvelocity", "costura.nvelocity.dll.compressed");
            assemblyNames.Add("spring.core", "costura.spring.core.dll.compressed");

            #endregion

            #region symbolNames

            symbolNames.Add("common.logging.core", "costura.common.logging.core.pdb.compressed");
            symbolNames.Add("common.logging", "costura.common.logging.pdb.compressed");
            symbolNames.Add("spring.core", "costura.spring.core.pdb.compressed");

            #endregion
        }

        /// <summary>
        /// A null culture maps to the empty string, the invariant culture's name, so null and
        /// neutral cultures compare equal.
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }

            var assemblyName = new AssemblyName(e.Name);
            var existingAssembly = ReadExistingAssembly(assemblyName);
            if (existingAssembly != null)
            {
                return existingAssembly;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, assemblyName);
            // Failures are cached before the retargetable fallback, so that fallback runs at most
            // once per requested name.
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    nullCache[e.Name] = true;
                }
                if ((assemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    // This is a WinRT assembly. Loading via Assembly.Load
                    // causes the runtime to search in the application
                    // folder and all sub-folders for the assembly.
                    // One of the sibling sub-folders is called "NETCore",
                    // so eventually the runtime tries to load the Costura
                    // assembly from this location. An ArgumentException
                    // with a null message is thrown.
                    assembly = Assembly.Load(assemblyName);
                }
            }
            return assembly;
        }

        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var assemblyName = assembly.GetName();
                // Version and public key token are ignored, so any loaded version with the same
                // name and culture is returned.
                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) && string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        static Stream LoadStream(string fullName)
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            // Decompresses the whole resource into a MemoryStream and rewinds it; the resource and
            // Deflate streams are disposed, and the returned copy stays open for the caller.
            if (fullName.EndsWith(".compressed"))
            {
                using (var stream = executingAssembly.GetManifestResourceStream(fullName))
                using (var compressStream = new DeflateStream(stream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    CopyTo(compressStream, memStream);
                    memStream.Position = 0;
                    return memStream;
                }
            }

            return executingAssembly.GetManifestResourceStream(fullName);
        }

        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        static byte[] ReadStream(Stream stream)
        {
            // A single Read fills the buffer, which relies on a stream with a known Length that
            // returns all remaining bytes at once, as MemoryStream does.
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // Example: a request for Log4Net, Version=…, Culture=neutral looks up key log4net, and
            // an assembly Foo with culture de looks up de.foo.
            var assemblyName = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                assemblyName = requestedAssemblyName.CultureInfo.Name + "." + assemblyName;
            }

            byte[] assemblyData;
            using (var stream = LoadStream(assemblyNames, assemblyName))
            {
                if (stream == null)
                {
                    return null;
                }
                assemblyData = ReadStream(stream);
            }

            using (var stream = LoadStream(symbolNames, assemblyName))
            {
                if (stream != null)
                {
                    var symbolData = ReadStream(stream);
                    return Assembly.Load(assemblyData, symbolData);
                }
            }

            return Assembly.Load(assemblyData);
        }

        static int isAttached;

        public static void Attach()
        {
            // Exchange sets the flag and returns its previous value, so only the first call, even
            // across threads, adds the handler.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}

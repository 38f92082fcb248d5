// Stand-in for the maker's Lantedor.Windows.Data FileVersion: the name and version of each
// assembly loaded in the application domain.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Windows.Data.Application
{
    public class FileVersion
    {
        public string FileName { get; private set; }

        public string Version { get; private set; }

        public static IEnumerable<FileVersion> Files
        {
            get
            {
                return AppDomain.CurrentDomain.GetAssemblies()
                    .Select(assembly => assembly.GetName())
                    .Select(name => new FileVersion { FileName = name.Name, Version = name.Version?.ToString() })
                    .ToList();
            }
        }
    }
}

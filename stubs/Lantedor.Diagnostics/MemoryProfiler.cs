// Stand-in for the maker's Lantedor.Diagnostics memory profiler: the count of live and created
// instances per profiled type, which 030 logs on exit. Nothing in the project registers a type
// with it, so the list of profiles is empty.
using System;
using System.Collections.Generic;

namespace Lantedor.Diagnostics
{
    /// <summary>The instance counts of one profiled type.</summary>
    public sealed class MemoryProfile
    {
        public Type Type { get; set; }

        /// <summary>Instances not yet collected.</summary>
        public int Count { get; set; }

        /// <summary>Instances ever created.</summary>
        public int TotalCount { get; set; }
    }

    public static class MemoryProfiler
    {
        private static readonly List<MemoryProfile> s_profiles = new List<MemoryProfile>();

        public static IEnumerable<MemoryProfile> Profiles => s_profiles;
    }
}

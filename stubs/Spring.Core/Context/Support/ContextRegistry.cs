// Stand-in for Spring.NET (Spring.Core): the registry that builds the application context from the
// <spring><context> section of the program's config file, once per process.
using System;
using System.Configuration;

namespace Spring.Context.Support
{
    public static class ContextRegistry
    {
        private const string CONTEXT_SECTION = "spring/context";
        private static readonly object _lock = new object();
        private static IApplicationContext _context;

        public static IApplicationContext GetContext()
        {
            lock (_lock)
            {
                if (_context == null)
                {
                    _context = ConfigurationManager.GetSection(CONTEXT_SECTION) as IApplicationContext;
                    if (_context == null)
                    {
                        throw new ConfigurationErrorsException("No application context in config section '" + CONTEXT_SECTION + "'");
                    }
                }
                return _context;
            }
        }
    }
}

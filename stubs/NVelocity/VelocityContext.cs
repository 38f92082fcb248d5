// Stand-in for NVelocity: the context of named values given to Template.Merge.
using System.Collections.Generic;
using NVelocity.Context;

namespace NVelocity
{
    public class VelocityContext : IContext
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// Returns the value the key held before, or null.
        /// </summary>
        public object Put(string key, object value)
        {
            object old = Get(key);
            _values[key] = value;
            return old;
        }

        public object Get(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) ? value : null;
        }
    }
}

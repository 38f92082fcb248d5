// Stand-in for NVelocity: the context of named values given to Template.Merge.
using System.Collections.Generic;
using NVelocity.Context;

namespace NVelocity
{
    public class VelocityContext : IContext
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Put(string key, object value)
        {
            _values[key] = value;
        }

        public object Get(string key)
        {
            return _values.TryGetValue(key, out object value) ? value : null;
        }
    }
}

// Stand-in for NVelocity (Commons.Collections): the key/value settings handed to VelocityEngine.Init.
using System.Collections.Generic;

namespace Commons.Collections
{
    public class ExtendedProperties
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public void AddProperty(string key, string value)
        {
            _values[key] = value;
        }

        public string GetString(string key)
        {
            return _values.TryGetValue(key, out string value) ? value : null;
        }
    }
}

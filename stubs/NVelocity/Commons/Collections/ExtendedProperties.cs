// Stand-in for NVelocity (Commons.Collections): the key/value settings handed to VelocityEngine.Init.
using System;
using System.Collections.Generic;

namespace Commons.Collections
{
    public class ExtendedProperties
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// A later value for the same key replaces the earlier one.
        /// </summary>
        public void AddProperty(string key, object value)
        {
            _values[key] = value;
        }

        public string GetString(string key, string defaultValue = null)
        {
            object value;
            return _values.TryGetValue(key, out value) && value != null ? Convert.ToString(value) : defaultValue;
        }
    }
}

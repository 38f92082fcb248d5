// Stand-in for the maker's Lantedor.Utils type-name helper: the full name of a type as written in
// C#, generic arguments included (System.Collections.Generic.List<System.String>), used in 030's
// exit report.
using System;
using System.Linq;

namespace Lantedor.Utils
{
    public static class TypeNameExtensions
    {
        public static string GetFriendlyTypeFullName(this Type type)
        {
            if (!type.IsGenericType)
                return type.FullName ?? type.Name;

            var definition = type.GetGenericTypeDefinition();
            var name = definition.FullName ?? definition.Name;
            var tick = name.IndexOf('`');
            if (tick >= 0)
                name = name.Substring(0, tick);
            return name + "<" + string.Join(", ", type.GetGenericArguments().Select(GetFriendlyTypeFullName)) + ">";
        }
    }
}

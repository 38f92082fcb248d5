// Stand-in for the maker's Lantedor.Windows.Data command-line arguments: the options every program
// of the workspace framework takes (-Language, -Modules) and the attribute that names the options
// of a derived class. Own code, written from the callers (030, 031): "-name value", "/name value",
// "-name:value" or "-name=value"; a bool option given alone is true. Names match the attribute's
// Name or LongName, ignoring case; unknown options are skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Lantedor.Windows.Data.CommandLine
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CommandLineOptionAttribute : Attribute
    {
        public string Name { get; set; }

        public string LongName { get; set; }

        public string Description { get; set; }
    }

    public class DefaultCommandLineArguments
    {
        [CommandLineOption(Name = "l", LongName = "Language", Description = "Culture of the user interface")]
        public string Language { get; set; }

        [CommandLineOption(Name = "m", LongName = "Modules", Description = "Modules to load")]
        public string Modules { get; set; }

        /// <summary>Sets the options found in the arguments.</summary>
        public void Parse(IEnumerable<string> arguments)
        {
            var options = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(property => new { Property = property, Option = property.GetCustomAttribute<CommandLineOptionAttribute>() })
                .Where(entry => entry.Option != null && entry.Property.CanWrite)
                .ToList();
            var list = arguments.ToList();

            for (var index = 0; index < list.Count; index++)
            {
                var argument = list[index];
                if (argument.Length < 2 || (argument[0] != '-' && argument[0] != '/'))
                    continue;

                var name = argument.TrimStart('-', '/');
                string value = null;
                var separator = name.IndexOfAny(new[] { ':', '=' });
                if (separator > 0)
                {
                    value = name.Substring(separator + 1);
                    name = name.Substring(0, separator);
                }

                var entry = options.FirstOrDefault(candidate =>
                    string.Equals(candidate.Option.Name, name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(candidate.Option.LongName, name, StringComparison.OrdinalIgnoreCase));
                if (entry == null)
                    continue;

                var type = entry.Property.PropertyType;
                if (value == null)
                {
                    var hasNext = index + 1 < list.Count && !list[index + 1].StartsWith("-") && !list[index + 1].StartsWith("/");
                    if (type == typeof(bool) && !(hasNext && bool.TryParse(list[index + 1], out _)))
                        value = bool.TrueString;
                    else if (hasNext)
                        value = list[++index];
                    else
                        continue;
                }

                entry.Property.SetValue(this, Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
            }
        }
    }
}

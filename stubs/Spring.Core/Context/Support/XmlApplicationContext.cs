// Stand-in for Spring.NET (Spring.Core): an application context built from <objects> XML. It reads
// <object id|name type singleton> definitions and builds them on first GetObject through their
// parameterless constructor, then sets their <property>s: value text converted to the property's
// type, ref to another object, an inner <object>, <null/>, and <list> of any of these. Singletons
// (the default) are built once and shared by every reference.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Spring.Context.Support
{
    public class XmlApplicationContext : IApplicationContext
    {
        private const BindingFlags MEMBER_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly Dictionary<string, XmlElement> _definitions = new Dictionary<string, XmlElement>();
        private readonly Dictionary<XmlElement, object> _singletons = new Dictionary<XmlElement, object>();

        public XmlApplicationContext(IEnumerable<XmlElement> objectsElements)
        {
            foreach (XmlElement objects in objectsElements)
            {
                foreach (XmlElement def in objects.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "object"))
                {
                    foreach (string name in GetNames(def))
                    {
                        _definitions[name] = def;
                    }
                }
            }
        }

        public object GetObject(string name)
        {
            XmlElement def;
            if (name == null || !_definitions.TryGetValue(name, out def))
            {
                throw new ArgumentException("No object named '" + name + "' is defined");
            }
            return GetObject(def);
        }

        private object GetObject(XmlElement def)
        {
            bool singleton = !"false".Equals(def.GetAttribute("singleton"), StringComparison.OrdinalIgnoreCase);
            object obj;
            if (singleton && _singletons.TryGetValue(def, out obj))
            {
                return obj;
            }
            obj = Instantiate(def);
            if (singleton)
            {
                _singletons[def] = obj;
            }
            SetProperties(obj, def);
            return obj;
        }

        private static IEnumerable<string> GetNames(XmlElement def)
        {
            var names = new List<string>();
            if (def.HasAttribute("id"))
            {
                names.Add(def.GetAttribute("id"));
            }
            if (def.HasAttribute("name"))
            {
                names.AddRange(def.GetAttribute("name").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            return names;
        }

        private static object Instantiate(XmlElement def)
        {
            return Activator.CreateInstance(ResolveType(def.GetAttribute("type")), true);
        }

        private void SetProperties(object obj, XmlElement def)
        {
            Type type = obj.GetType();
            foreach (XmlElement propElem in def.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "property"))
            {
                string name = propElem.GetAttribute("name");
                PropertyInfo prop = type.GetProperty(name, MEMBER_FLAGS);
                if (prop == null || !prop.CanWrite)
                {
                    throw new MissingMemberException(type.FullName, name);
                }
                prop.SetValue(obj, ResolveValue(propElem, prop.PropertyType), null);
            }
        }

        /// <summary>
        /// Value of a property: its value or ref attribute, else its first child element.
        /// </summary>
        private object ResolveValue(XmlElement holder, Type target)
        {
            if (holder.HasAttribute("value"))
            {
                return ConvertText(holder.GetAttribute("value"), target);
            }
            if (holder.HasAttribute("ref"))
            {
                return GetObject(holder.GetAttribute("ref"));
            }
            XmlElement child = holder.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (child == null)
            {
                throw new ArgumentException("No value given for '" + holder.GetAttribute("name") + "'");
            }
            return ResolveElement(child, target);
        }

        private object ResolveElement(XmlElement elem, Type target)
        {
            switch (elem.LocalName)
            {
                case "value":
                    return ConvertText(elem.InnerText, target);
                case "ref":
                    return GetObject(elem.HasAttribute("object") ? elem.GetAttribute("object") : elem.GetAttribute("local"));
                case "object":
                    return GetObject(elem);
                case "null":
                    return null;
                case "list":
                    return BuildList(elem, target);
                default:
                    throw new ArgumentException("Unknown value element <" + elem.LocalName + ">");
            }
        }

        private object BuildList(XmlElement listElem, Type target)
        {
            Type enumerable = target.IsGenericType && target.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? target
                : target.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            Type itemType = enumerable != null ? enumerable.GetGenericArguments()[0] : typeof(object);
            IList list = target.IsInterface || target.IsAbstract || target == typeof(object)
                ? (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType))
                : (IList)Activator.CreateInstance(target, true);
            foreach (XmlElement item in listElem.ChildNodes.OfType<XmlElement>())
            {
                list.Add(ResolveElement(item, itemType));
            }
            return list;
        }

        private static object ConvertText(string text, Type target)
        {
            if (target == typeof(string) || target == typeof(object))
            {
                return text;
            }
            Type underlying = Nullable.GetUnderlyingType(target);
            if (underlying != null)
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    return null;
                }
                target = underlying;
            }
            text = text.Trim();
            if (target.IsEnum)
            {
                return Enum.Parse(target, text, true);
            }
            return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "Namespace.Type, Assembly" or a bare full name looked up in the loaded assemblies.
        /// </summary>
        private static Type ResolveType(string typeName)
        {
            Type type = Type.GetType(typeName, false);
            if (type == null)
            {
                string bare = typeName.Split(',')[0].Trim();
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(bare, false)).FirstOrDefault(t => t != null);
            }
            if (type == null)
            {
                throw new TypeLoadException("Type '" + typeName + "' not found");
            }
            return type;
        }
    }
}

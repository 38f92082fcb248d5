// Stand-in for Spring.NET (Spring.Core): the section handler of <spring><context>. Each
// <resource uri="config://..."/> names another section of the same config file that holds
// <objects> definitions, e.g. config://spring/objects.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;

namespace Spring.Context.Support
{
    public class ContextHandler : IConfigurationSectionHandler
    {
        private const string CONFIG_PREFIX = "config://";

        public object Create(object parent, object configContext, XmlNode section)
        {
            var definitions = new List<XmlElement>();
            foreach (XmlNode node in section.ChildNodes)
            {
                var resource = node as XmlElement;
                if (resource == null || resource.LocalName != "resource")
                {
                    continue;
                }
                string uri = resource.GetAttribute("uri");
                if (!uri.StartsWith(CONFIG_PREFIX, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ConfigurationErrorsException("Only config:// resources are supported: " + uri, section);
                }
                string sectionName = uri.Substring(CONFIG_PREFIX.Length);
                var objects = ConfigurationManager.GetSection(sectionName) as XmlElement;
                if (objects == null)
                {
                    throw new ConfigurationErrorsException("Config section '" + sectionName + "' not found", section);
                }
                definitions.Add(objects);
            }
            return new XmlApplicationContext(definitions);
        }
    }
}

// Stand-in for Spring.NET (Spring.Core): the section handler of <spring><objects>; it hands the
// section's XML over as it stands, for ContextHandler to read the object definitions from.
using System.Configuration;
using System.Xml;

namespace Spring.Context.Support
{
    public class DefaultSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            return section;
        }
    }
}

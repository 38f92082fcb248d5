/*
 * Loads and saves the permit groups held in ZoneManager.This.GroupsOfPermits as group elements.
 * Each element carries a name attribute and a content attribute, whose permits
 * XmlPermitsSerializer encodes and decodes.
 */
using System.Xml;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.Matching.Xml
{
    internal static class XmlGroupsSerializer
    {
        private const string AttributeContent = "content";
        private const string AttributeName = "name";
        private const string NodeEntryName = "group";
        private const string NodeMainName = "groupOfPermits";

        internal static void Load(XmlNode pDocumentNode)
        {
            // Cleared first, so a document without a groupOfPermits element leaves the list empty,
            // which matches Save writing nothing for an empty list.
            ZoneManager.This.GroupsOfPermits.Clear();

            XmlNode node = pDocumentNode.SelectSingleNode("//" + NodeMainName);
            if (node == null)
                return;

            // The query starts with // and so matches every group element in the document, not
            // only those under the node just found.
            foreach (XmlNode subNode in node.SelectNodes("//" + NodeEntryName))
            {
                // A group element lacking a name or content attribute makes the indexer return
                // null, and this line then throws NullReferenceException.
                var groupOfPermits = new GroupOfPermits(subNode.Attributes[AttributeName].Value);

                XmlPermitsSerializer.DecodePermits(subNode.Attributes[AttributeContent].Value, groupOfPermits.Permits);

                ZoneManager.This.GroupsOfPermits.Add(groupOfPermits);
            }
        }

        internal static void Save(XmlDocument pDocument)
        {
            if (ZoneManager.This.GroupsOfPermits.Count == 0)
                return;

            XmlElement mainNode = pDocument.CreateElement(NodeMainName);
            // Requires the document to already have a first child to attach the section to.
            pDocument.FirstChild.AppendChild(mainNode);

            foreach (GroupOfPermits groupOfPermits in ZoneManager.This.GroupsOfPermits)
            {
                XmlElement node = pDocument.CreateElement(NodeEntryName);

                node.SetAttribute(AttributeName, groupOfPermits.Name);

                node.SetAttribute(AttributeContent, XmlPermitsSerializer.EncodePermits(groupOfPermits.Permits));

                mainNode.AppendChild(node);
            }
        }
    }
}

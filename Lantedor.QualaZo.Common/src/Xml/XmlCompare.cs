/*
 * Decides whether two XML strings carry the same content by canonicalizing each with C14N and
 * comparing SHA-1 digests of the results. Formatting differences such as attribute order, quote
 * style, insignificant whitespace and comments don't count, while element order, text and
 * namespaces do.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Lantedor.QualaZo.Common.Xml
{
    /// <summary>
    /// Compare Xml files individually. Not as character by characters comparison.
    /// </summary>
    public static class XmlCompare
    {
        /// <summary>
        /// Compare Xml file individually. Not as character by characters comparison.
        /// </summary>
        /// <param name="xml1">first xml</param>
        /// <param name="xml2">second xml</param>
        /// <returns>true if they are the same, false otherwise</returns>
        public static bool AreEquivalent(string xml1, string xml2)
        {
            // One document and one transform are reused: each LoadXml replaces the content and
            // each LoadInput replaces the transform's input. Malformed XML throws XmlException.
            XmlDocument xmlDocument = new XmlDocument { PreserveWhitespace = false };
            XmlDsigC14NTransform xmlDsigC14NTransform = new XmlDsigC14NTransform(false);
            using (SHA1 sha1 = SHA1.Create())
            {
                xmlDocument.LoadXml(xml1);
                xmlDsigC14NTransform.LoadInput(xmlDocument);
                var outputForFile1 = xmlDsigC14NTransform.GetDigestedOutput(sha1);

                xmlDocument.LoadXml(xml2);
                xmlDsigC14NTransform.LoadInput(xmlDocument);
                var outputForFile2 = xmlDsigC14NTransform.GetDigestedOutput(sha1);
                return outputForFile1.SequenceEqual(outputForFile2);
            }
        }
    }
}

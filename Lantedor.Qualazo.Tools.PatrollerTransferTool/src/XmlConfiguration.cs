/*
 * Reads and writes a small, flat XML file of key elements under one root, stored under a relative
 * file name in the current working directory. CreateXmlConfigurationFile must run before SetValue
 * can store anything, because SetValue never creates the file or a missing element. GetValue
 * handles a missing file by returning an empty string. Each call loads the whole file afresh, so a
 * value written by SetValue is seen by the next GetValue without any cache.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool
{
    /// <summary>
    /// This class allows to read/write the xml configuration file of this tool.
    /// </summary>
    public static class XmlConfiguration
    {
        /// <summary>
        /// Creates the xml configuration file if it doesn't exist yet.
        /// </summary>
        public static void CreateXmlConfigurationFile()
        {
            // An existing file is never overwritten or checked, so a file that lacks either key
            // element keeps lacking it.
            if (File.Exists(GlobalConstants.XmlConfigurationFileName))
            {
                return;
            }

            XmlWriterSettings writerSettings = new XmlWriterSettings { Indent = true };
            // Writes an indented Configuration root holding empty ToolLocation and LprmRootFolder
            // elements; GetValue reads both as empty strings.
            using (XmlWriter xmlWriter = XmlWriter.Create(GlobalConstants.XmlConfigurationFileName, writerSettings))
            {
                xmlWriter.WriteStartElement(GlobalConstants.XmlConfigurationRootElementName);
                xmlWriter.WriteStartElement(GlobalConstants.ToolLocationKey);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement(GlobalConstants.LprmRootFolderKey);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Gets the value associated to a key in the xml file.
        /// If the key is not present in the file, returns an empty string.
        /// </summary>
        /// <param name="key"> The key of the file we want to get the value from. </param>
        /// <returns></returns>
        public static string GetValue(string key)
        {
            try
            {
                XmlDocument xmlConfiguration = new XmlDocument();
                xmlConfiguration.Load(GlobalConstants.XmlConfigurationFileName);
                // For the key ToolLocation the query is /Configuration/ToolLocation. A key that is
                // not a valid XPath step throws an XPathException, which is caught below. An
                // XmlException from a malformed file is not caught.
                XmlNode result = xmlConfiguration.SelectSingleNode("/" + GlobalConstants.XmlConfigurationRootElementName + "/" + key);
                // An absent element and an empty element both return an empty string, so callers
                // cannot tell the two apart.
                return result != null ? result.InnerText : String.Empty;
            }
            catch (FileNotFoundException)
            {
                return String.Empty;
            }
            catch (XPathException)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Sets the value of the provided key in the xml file.
        /// If the key is not present in the file, nothing about it is written in the file.
        /// </summary>
        /// <param name="key"> The key to modify the value of. </param>
        /// <param name="value"> The value we want the to replace the previous value with. </param>
        public static void SetValue(string key, string value)
        {
            try
            {
                XmlDocument xmlConfiguration = new XmlDocument();
                xmlConfiguration.Load(GlobalConstants.XmlConfigurationFileName);
                XmlNode result = xmlConfiguration.SelectSingleNode("/" + GlobalConstants.XmlConfigurationRootElementName + "/" + key);
                // An unknown key is skipped without notice, yet the file is still saved, which
                // rewrites it in XmlDocument's own formatting.
                if (result != null)
                {
                    result.InnerText = value;
                }
                xmlConfiguration.Save(GlobalConstants.XmlConfigurationFileName);
            }
            catch (FileNotFoundException)
            {
                // When the file is missing, the value is dropped without notice. Other failures,
                // such as a read-only file on Save, propagate to the caller.
                return;
            }
            catch (XPathException)
            {
                return;
            }
        }
    }
}

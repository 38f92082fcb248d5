using System;
using System.Linq;
using System.Xml;
using Lantedor.QualaZo.Common.IO;

namespace QualaZo.Settings.UpdateTool.Upgrades
{
    /// <summary>
    /// From 6.1 pay-by-plate runs as an internal context of the patroller: a pay-by-plate context
    /// file named in Mobile.Context.FileName is taken out of that list, and the feature is turned
    /// on through Hit.PayByPlate.UsePayByPlate instead.
    /// </summary>
    public sealed class UpdatePbpContextToPatroller61
    {
        private const string ContextFileNameKey = "Mobile.Context.FileName";
        private const string UsePayByPlateKey = "Hit.PayByPlate.UsePayByPlate";
        private const string PayByPlateContextPattern = "PayByPlate";

        private readonly LogFile m_logFile;
        private readonly string m_sourceFolder;
        private readonly string m_destinationFolder;
        private readonly XmlDocument m_configurationDocument;

        public UpdatePbpContextToPatroller61(LogFile logFile, string sourceFolder, string destinationFolder, XmlDocument configurationDocument)
        {
            m_logFile = logFile;
            m_sourceFolder = sourceFolder;
            m_destinationFolder = destinationFolder;
            m_configurationDocument = configurationDocument;
        }

        /// <summary>
        /// Updates the document in memory; the caller saves it.
        /// </summary>
        public void Execute()
        {
            m_logFile.WriteLine("UpdatePbpContextToPatroller61: source = " + m_sourceFolder + ", destination = " + m_destinationFolder);

            var contextSetting = m_configurationDocument.SelectSingleNode("//add[@key='" + ContextFileNameKey + "']") as XmlElement;
            if (contextSetting == null)
            {
                m_logFile.WriteLine("UpdatePbpContextToPatroller61: no " + ContextFileNameKey + " setting.");
                return;
            }

            // Same split as the context manager: files separated by ':'.
            var contextFiles = contextSetting.GetAttribute("value").Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            var otherContextFiles = contextFiles
                .Where(file => file.IndexOf(PayByPlateContextPattern, StringComparison.OrdinalIgnoreCase) < 0)
                .ToArray();
            if (otherContextFiles.Length == contextFiles.Length)
            {
                m_logFile.WriteLine("UpdatePbpContextToPatroller61: no pay-by-plate context to update.");
                return;
            }

            contextSetting.SetAttribute("value", string.Join(":", otherContextFiles));
            m_logFile.WriteLine("UpdatePbpContextToPatroller61: " + ContextFileNameKey + " = " + contextSetting.GetAttribute("value"));

            var usePayByPlateSetting = m_configurationDocument.SelectSingleNode("//add[@key='" + UsePayByPlateKey + "']") as XmlElement;
            if (usePayByPlateSetting == null)
            {
                usePayByPlateSetting = m_configurationDocument.CreateElement("add");
                usePayByPlateSetting.SetAttribute("key", UsePayByPlateKey);
                contextSetting.ParentNode.AppendChild(usePayByPlateSetting);
            }
            usePayByPlateSetting.SetAttribute("value", true.ToString());
            m_logFile.WriteLine("UpdatePbpContextToPatroller61: " + UsePayByPlateKey + " = True");
        }
    }
}

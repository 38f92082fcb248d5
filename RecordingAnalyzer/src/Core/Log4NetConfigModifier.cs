/*
 * Replaces the $CWD placeholder in the value attribute of every element named file inside the
 * log4net configuration section with the process's current directory, walking the section
 * recursively. Only the in-memory section element is changed, not the config file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;

namespace RecordingAnalyzer.Core
{
	class Log4NetConfigModifier
	{
		private const string LOG4NET_SECTION = "log4net";

		private const string NODE_FILE = "file";
		private const string ATTR_VALUE = "value";

		private const String PROP_CWD = "$CWD";

		public static void SubstituteVariables()
		{
			XmlElement log4netSection = ConfigurationManager.GetSection(LOG4NET_SECTION) as XmlElement;

			if (log4netSection != null)
			{
				ProcessElement(log4netSection);
			}
		}

		private static void ProcessElement(XmlElement xmlElement)
		{
			if (xmlElement == null)
			{
				return;
			}

			if (NODE_FILE.Equals(xmlElement.Name))
			{
				String value = xmlElement.GetAttribute(ATTR_VALUE);
				if (value != null && value.Contains(PROP_CWD))
				{
					value = value.Replace(PROP_CWD, Directory.GetCurrentDirectory());
					xmlElement.SetAttribute(ATTR_VALUE, value);
				}
			}
			else
			{
				// Non-element children such as comments and text become null here and are skipped
				// by the check at the top.
				foreach (Object o in xmlElement.ChildNodes)
				{
					ProcessElement(o as XmlElement);
				}
			}
		}
	}
}

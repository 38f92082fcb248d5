/*
 * Keeps one process-wide XML document of custom settings in memory, under an AppConfig root
 * element, and mirrors every change to a settings file. All reads and writes take the same static
 * lock, so callers on different threads see whole updates. The lock is re-entrant, which lets
 * Initialize call SetSectionValue while it already holds the lock. Paths from callers are relative
 * to the root. Every setter saves the whole document before it returns.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Lantedor.LicensePlateManagement.Common.Xml;
using System.Security.Cryptography;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;

namespace Lantedor.LicensePlateManagement.Common.Configuration
{
    public class AppConfigManagerCustom
    {
        private const string MainTag = "AppConfig";
        /// <summary>
        /// Guards s_doc and every read or write of it; it is static because the document and the
        /// file are shared by the whole process.
        /// </summary>
        private static readonly object DocSyncRoot = new object();
        /// <summary>
        /// Load replaces this document rather than editing it in place; when the file is missing it
        /// stays an empty document with no root until a setter creates one.
        /// </summary>
        private static XmlDocument s_doc;

        private static string s_filename;
        public static string Filename
        {
            get { return s_filename; }
            // Assigning a new name reloads from that file at once and discards the current
            // document; the setters have already saved its contents to the previous file.
            set { s_filename = value; Load(); }
        }

        static AppConfigManagerCustom()
        {
            // The settings file name is the product location string with .custom.config appended.
            s_filename = Lantedor.QualaZo.Common.Configuration.Product.Location + ".custom.config";
            Load();
        }

        /// <summary>
        /// Get a section's values.
        /// </summary>
        /// <param name="path">path to section</param>
        /// <returns>section values</returns>
        public static string[] GetSectionArrayValues(string path)
        {
            lock (DocSyncRoot)
            {
                // Example: path Camera/Port becomes the XPath /AppConfig/Camera/Port; path can be
                // any XPath fragment, so a wildcard or predicate returns every node it matches.
                path = string.Format("/{0}/{1}", MainTag, path);
                XmlNodeList nodes = s_doc.SelectNodes(path);
                if (nodes == null || nodes.Count == 0)
                {
                    // No match yields an empty array rather than null, so callers can iterate
                    // without checks.
                    return new string[0];
                }
                string[] results = new string[nodes.Count];
                int i = 0;
                foreach (XmlNode node in nodes)
                {
                    results[i] = node.InnerText;
                    i++;
                }
                return results;
            }
        }

        /// <summary>
        /// Get a section's value.
        /// </summary>
        /// <param name="path">path to section</param>
        /// <returns>section value</returns>
        public static string GetSectionValue(string path)
        {
            lock (DocSyncRoot)
            {
                path = string.Format("/{0}/{1}", MainTag, path);
                XmlNodeList nodes = s_doc.SelectNodes(path);
                if (nodes == null || nodes.Count == 0)
                {
                    // A missing setting and an empty one both read as an empty string, so callers
                    // can't tell them apart.
                    return string.Empty;
                }
                // Only the first match is read when the path selects several nodes.
                return nodes[0].InnerText;
            }
        }

        /// <summary>
        /// Initializes the custom configuration file.
        /// </summary>
        /// <param name="initialValues">A dictionary containing the Xml paths and initial values.</param>
        public static void Initialize(Dictionary<string, string> initialValues)
        {
            lock (DocSyncRoot)
            {
                // Seeding happens only when no file exists yet; an existing file is left untouched
                // even if it lacks some of the given paths.
                if (File.Exists(Filename))
                {
                    return;
                }

                foreach (string key in initialValues.Keys)
                {
                    // Each call saves the file on its own, so the file is written once per key and
                    // then again below.
                    AppConfigManagerCustom.SetSectionValue(key, initialValues[key]);
                }
                s_doc.SaveAtomically(Filename, ".new.tmp");
            }
        }

        /// <summary>
        /// Reload the configuration manager.
        /// </summary>
        public static void Reload()
        {
            // Rebuilds the document from whatever the file now holds, which picks up changes made
            // outside this process.
            Load();
        }

        /// <summary>
        /// Set a section's values.
        /// </summary>
        /// <param name="path">path to section</param>
        /// <param name="values">values to return</param>
        public static void SetSectionArrayValues(string path, string[] values)
        {
            lock (DocSyncRoot)
            {
                string correctPath = string.Format("/{0}/{1}", MainTag, path);
                XmlNodeList nodes = s_doc.SelectNodes(correctPath);
                if (nodes == null)
                {
                    return;
                }
                XmlNodeList headerNodes = s_doc.SelectNodes(string.Format("/{0}", MainTag));
                XmlElement header;
                // With no root yet (empty or missing file), XmlUtility.GetHeader is asked for one
                // before anything is added.
                if (headerNodes == null || headerNodes.Count == 0)
                {
                    header = XmlUtility.GetHeader(s_doc, MainTag);
                }
                else // return the root node which is at top element in the array list
                {
                    header = (XmlElement)headerNodes[0];
                }
                if (header != null)
                {
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        // RemoveChild only accepts direct children of the root, so path must name
                        // elements directly under AppConfig.
                        header.RemoveChild(nodes[i]);
                    }

                    // All old entries are removed first, so the values array fully replaces them;
                    // an empty array leaves none.
                    foreach (string value in values)
                    {
                        XmlUtility.CreateElementAndSetValue(s_doc, header, path, value);
                    }
                }
                // The document is saved through SaveAtomically with the .new.tmp suffix even when
                // no root was obtained and nothing changed.
                s_doc.SaveAtomically(Filename, ".new.tmp");
            }
        }

        /// <summary>
        /// Set the specified setting.
        /// </summary>
        /// <param name="path">key for the setting</param>
        /// <param name="value">sets the setting key with the specified value</param>
        public static void SetSectionValue(string path, string value)
        {
            lock (DocSyncRoot)
            {
                string correctPath = string.Format("/{0}/{1}", MainTag, path);
                XmlNodeList nodes = s_doc.SelectNodes(correctPath);
                if (nodes == null)
                {
                    return;
                }
                // The element is created only when nothing matches; otherwise the first match is
                // overwritten and any further matches keep their old values.
                if (nodes.Count == 0)
                {
                    XmlNodeList headerNodes = s_doc.SelectNodes(string.Format("/{0}", MainTag));
                    XmlElement header;
                    if (headerNodes == null || headerNodes.Count == 0)
                    {
                        header = XmlUtility.GetHeader(s_doc, MainTag);
                    }
                    else // return the root node which is at top element in the array list
                    {
                        header = (XmlElement)headerNodes[0];
                    }
                    if (header != null)
                    {
                        XmlUtility.CreateElementAndSetValue(s_doc, header, path, value);
                    }
                }
                else
                {
                    // Assigning InnerText stores value as plain text, escaping < and & as needed.
                    nodes[0].InnerText = value;
                }
                s_doc.SaveAtomically(Filename, ".new.tmp");
            }
        }

        public static void SetSectionValue<T>(string path, T value)
        {
            // Relies on ToString, so numbers follow the current culture (1.5 may be stored as
            // 1,5), and a null reference-type value throws NullReferenceException.
            SetSectionValue(path, value.ToString());
        }


        /// <summary>
        /// Load the xml file.
        /// </summary>
        private static void Load()
        {
            lock (DocSyncRoot)
            {
                // A fresh document replaces the old one even when the file is absent, so a missing
                // file resets every setting to empty.
                s_doc = new XmlDocument();
                // With a null resolver, XmlDocument won't fetch external DTDs or entities while
                // loading.
                s_doc.XmlResolver = null;
                if (File.Exists(Filename))
                {
                    // Malformed XML makes Load throw; when that happens in the static constructor,
                    // it surfaces as TypeInitializationException on first use of the class.
                    s_doc.Load(Filename);
                }
            }
        }
    }
}

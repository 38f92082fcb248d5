using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Xml.Serialization;
using HitData = Lantedor.QualaZo.Common.Services.GeneratedProxy.HitData;
using PatrollerInfo = Lantedor.QualaZo.Common.Services.GeneratedProxy.PatrollerInfo;
using OffloadDataType = Lantedor.LicensePlateManagement.Common.Enumerations.OffloadDataType;
using UserLoginData = Lantedor.LicensePlateManagement.Common.Entities.UserLoginData;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload
{
    /// <summary>
    /// Writes the offload session in an Xml file formatted for our own consumption.
    /// </summary>
    /// <remarks>
    /// <para>
    /// To use this file writer strategy, create and instance of this class, call SelectDataType
    /// for the first data type to key in the stream, add data with Append and
    /// dispose the instance to close the file.
    /// </para>
    /// <para>
    /// You cannot call SelectDataType for the same data type twice. Although it would be
    /// possible, readers would reject such a file because they might not be able to cope with
    /// multiple data sections of the same type.
    /// </para>
    /// <para>
    /// Under the right conditions (e.g., if you are using this class manually from your code),
    /// this class can be (and should be) reused for appending different data types to the
    /// offload file. If the current collection (e.g., hits) reaches its limit, you can close
    /// the file by disposing this instance.
    /// </para>
    /// </remarks>
    internal sealed class XmlFileWriterStrategy : IFileWriterStrategy, IDisposable
    {
        #region Private fields

        private readonly XmlWriter m_xmlWriter;

        /// <summary>
        /// Buffered position data waiting to be written.
        /// </summary>
        private readonly List<PositionData> m_bufferedPositions = new List<PositionData>();

        /// <summary>
        /// Buffered patroller read data waiting to be written.
        /// </summary>
        private readonly Dictionary<Guid, PatrollerReadData> m_bufferedReads = new Dictionary<Guid, PatrollerReadData>();

        /// <summary>
        /// Object used for thread synchronisation for the Xml writer.
        /// </summary>
        private readonly object m_xmlWriterSyncRoot = new object();

        /// <summary>
        /// Current offload data type being written.
        /// </summary>
        private OffloadDataType m_currentOffloadDataType = OffloadDataType.None;

        /// <summary>
        /// If we have been Disposed or not.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// The folder in which images should be written
        /// </summary>
        private string m_imagesFolder;

        /// <summary>
        /// The folder in which to write the file.
        /// </summary>
        private string m_outputFolder;

        #endregion Private fields

        #region Constructor / destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlFileWriterStrategy"/> class.
        /// </summary>
        /// <param name="patrollerInfo">Information about the patroller.</param>
        /// <exception cref="ArgumentNullException"><paramref name="patrollerInfo"/> is <c>null</c>.</exception>
        /// <exception cref="IOException">The folder or file could not be created.</exception>
        public XmlFileWriterStrategy(PatrollerInfo patrollerInfo)
        {
            if (patrollerInfo == null)
                throw new ArgumentNullException("patrollerInfo");

            SetupFolders();

            XmlWriterSettings settings = new XmlWriterSettings
            {
                NamespaceHandling = NamespaceHandling.OmitDuplicates,
                ConformanceLevel = ConformanceLevel.Document,
                Indent = true,
                IndentChars = "\t",
                Encoding = System.Text.Encoding.UTF8
            };

            // The file is created only after SetupFolders has made the dated folder and copied the
            // stylesheet, so the relative href written below resolves next to Offload.xml.
            m_xmlWriter = XmlWriter.Create(FilePath, settings);

            try
            {
                // The processing instruction has to precede the root element, so the stylesheet
                // directive is written before the Offload tag.
                WriteStylesheetDirective();
                WriteOffloadTag(patrollerInfo);
            }
            catch
            {
                // Dispose the writer in case of failure to clean up the XML file.
                m_xmlWriter.Dispose();
                // Rethrowing after disposal leaves no writer holding the file open; a half-built
                // instance is never returned to the caller.
                throw;
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes this
        /// </summary>
        /// <param name="disposing">Indicates whether it should really dispose.</param>
        private void Dispose(bool disposing)
        {
            // Dispose is idempotent: a second call returns here without touching the writer.
            if (m_disposed)
                return;

            // The flag is set before any writing, so if WriteEndElement throws, later calls still
            // see the instance as disposed.
            m_disposed = true;

            if (!disposing)
                return;

            // Lock the xml writer.
            lock (m_xmlWriterSyncRoot)
            {
                // With ConformanceLevel.Document, closing the writer completes the document; the
                // finally block still releases the file handle when the explicit end element
                // fails.
                try
                {
                    // Close the current element.
                    m_xmlWriter.WriteEndElement();
                    m_xmlWriter.Flush();
                }
                finally
                {
                    // And finally close the writer.
                    m_xmlWriter.Close();
                }
            }
        }

        #endregion Constructor / destructor

        #region Writing And Closing

        /// <summary>
        /// Appends the specified HitData to the file.
        /// </summary>
        /// <param name="hitData">The <see cref="HitData"/> to append.</param>
        /// <exception cref="IOException">An error occured while appending.</exception>
        /// <exception cref="InvalidOperationException">No kind of data has been selected for insertion yet or selected data type is not Hit.</exception>
        /// <exception cref="ObjectDisposedException">This object has been disposed.</exception>
        public void Append(HitData hitData)
        {
            lock (m_xmlWriterSyncRoot)
            {
                if (m_disposed)
                    throw new ObjectDisposedException("XmlFileWriterStrategy has been disposed.");

                if (m_currentOffloadDataType != OffloadDataType.Hit)
                {
                    throw new InvalidOperationException(string.Format("Select Hit data type before adding hit data. Current data type is {0}",
                        m_currentOffloadDataType));
                }

                var hitXml = XmlConverter.Convert(hitData);
                hitXml.Serialize(m_xmlWriter);

                // A hit carries up to two reads; they are buffered by ReadId so a read shared by
                // several hits is merged only once through GetReads.
                if (hitData.Read1 != null && !m_bufferedReads.ContainsKey(hitData.Read1.ReadId))
                {
                    m_bufferedReads.Add(hitData.Read1.ReadId, hitData.Read1);
                }

                if (hitData.Read2 != null && !m_bufferedReads.ContainsKey(hitData.Read2.ReadId))
                {
                    m_bufferedReads.Add(hitData.Read2.ReadId, hitData.Read2);
                }
            }
        }

        /// <summary>
        /// Appends the specified patroller read to the file.
        /// </summary>
        /// <param name="patrollerReadData">The <see cref="PatrollerReadData"/> to append.</param>
        /// <exception cref="IOException">An error occured while appending.</exception>
        /// <exception cref="InvalidOperationException">No kind of data has been selected for insertion yet or selected data type is not Reads.</exception>
        /// <exception cref="ObjectDisposedException">This object has been disposed.</exception>
        public void Append(PatrollerReadData patrollerReadData)
        {
            lock (m_xmlWriterSyncRoot)
            {
                if (m_disposed)
                    throw new ObjectDisposedException("XmlFileWriterStrategy has been disposed.");

                if (m_currentOffloadDataType != OffloadDataType.Read)
                {
                    throw new InvalidOperationException(String.Format("Select Read data type before adding read data. Current data type is {0}",
                        m_currentOffloadDataType));
                }

                AppendRead(patrollerReadData);
            }
        }

        /// <summary>
        /// Appends the specified position data to the file.
        /// </summary>
        /// <param name="positionData">The <see cref="PositionData"/> to append.</param>
        /// <exception cref="IOException">An error occured while appending.</exception>
        /// <exception cref="InvalidOperationException">No kind of data has been selected for insertion yet or selected data type is not Positions.</exception>
        /// <exception cref="ObjectDisposedException">This object has been disposed.</exception>
        public void Append(PositionData positionData)
        {
            lock (m_xmlWriterSyncRoot)
            {
                if (m_disposed)
                    throw new ObjectDisposedException("XmlFileWriterStrategy has been disposed.");

                if (m_currentOffloadDataType != OffloadDataType.PatrollerPosition)
                {
                    throw new InvalidOperationException(String.Format("Select Patroller position data type before adding position data. Current data type is {0}",
                        m_currentOffloadDataType));
                }

                AppendPosition(positionData);
            }
        }

        /// <summary>
        /// Appends the specified user login data to the file.
        /// </summary>
        /// <param name="userLoginData">The <see cref="UserLoginData"/> to append.</param>
        /// <exception cref="IOException">An error occured while appending.</exception>
        /// <exception cref="InvalidOperationException">No kind of data has been selected for insertion yet or selected data type is not user logins.</exception>
        /// <exception cref="ObjectDisposedException">This object has been disposed.</exception>
        public void Append(UserLoginData userLoginData)
        {
            lock (m_xmlWriterSyncRoot)
            {
                if (m_disposed)
                    throw new ObjectDisposedException("XmlFileWriterStrategy has been disposed.");

                if (m_currentOffloadDataType != OffloadDataType.UserLogin)
                {
                    throw new InvalidOperationException(String.Format("Select UserLogin data type before adding activity data. Current data type is {0}",
                        m_currentOffloadDataType));
                }

                foreach (var activityXml in XmlConverter.Convert(userLoginData))
                {
                    activityXml.Serialize(m_xmlWriter);
                }
            }
        }

        #endregion Writing And Closing

        #region IFileWriterStrategy Members

        /// <summary>
        /// Finishes the file.
        /// </summary>
        /// <param name="header">Unused on this offload type.</param>
        /// <exception cref="InvalidOperationException">Always. Use Dispose() instead since this object should no be reused.</exception>
        public void Close(OffloadHeader header)
        {
            throw new InvalidOperationException("An XML file writer can't just close the file. It has to be disposed because it should not be reused.");
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath { get; private set; }

        /// <summary>
        /// Indicates the offload file size limit was reached.
        /// </summary>
        /// <value>The limit reached.</value>
        public bool LimitReached => false;

        /// <summary>
        /// Methods called to insert/merge new position data with data currently pending in the memory buffers.
        /// </summary>
        /// <param name="positions">New set of position data to merge with existing buffered data.</param>
        /// <returns>Data yielded back to by the syncrhonizer.</returns>
        public IEnumerable<PositionData> GetPositions(IEnumerable<PositionData> positions)
        {
            // Buffered positions are ordered by timestamp before merging, matching the order the
            // synchronizer expects from its sources.
            return GetData(positions, m_bufferedPositions.OrderBy(prd => prd.TimestampUtc), new PositionDataComparer());
        }

        /// <summary>
        /// Method called to insert/merge new read data with pending data currently in the buffers.
        /// </summary>
        /// <param name="reads">New set of data to merge with existing buffered data.</param>
        /// <returns>Data yielded back to by the synchronizer.</returns>
        public IEnumerable<PatrollerReadData> GetReads(IEnumerable<PatrollerReadData> reads)
        {
            // Values of the dictionary have no defined order, so sorting by timestamp is needed
            // before merging with the incoming reads.
            return GetData(reads, m_bufferedReads.Values.OrderBy(prd => prd.TimestampUtc), new PatrollerReadDataComparer());
        }

        #endregion IFileWriterStrategy Members

        #region Other methods

        /// <summary>
        /// Selects the type of data you will append to the file using Append.
        /// </summary>
        /// <param name="offloadDataType">Type of the offload data.</param>
        /// <exception cref="ArgumentException">offloadDataType is OffloadDataType.None</exception>
        /// <exception cref="IOException">An error occured writing to the file.</exception>
        public void SelectDataType(OffloadDataType offloadDataType)
        {
            lock (m_xmlWriterSyncRoot)
            {
                if (m_disposed)
                    throw new ObjectDisposedException("XmlFileWriterStrategy has been disposed.");

                // Selecting the current type again is a no-op; selecting a new one closes the open
                // collection element first.
                StartElementIfNecessary(offloadDataType);
            }
        }

        /// <summary>
        /// Lazily merges the new data with the pending buffered data through SourcesSynchronizer;
        /// nothing runs until the result is enumerated.
        /// </summary>
        private static IEnumerable<TData> GetData<TData>(IEnumerable<TData> newData, IEnumerable<TData> pendingData,
            IComparer<TData> dataComparer) where TData : class
        {
            var sync = new SourcesSynchronizer<TData>(newData, pendingData, dataComparer);

            foreach (var datum in sync)
            {
                yield return datum;
            }
        }

        /// <summary>
        /// Maps a data type to the name of its collection element; None or any unlisted type throws
        /// NotSupportedException.
        /// </summary>
        private static string GetXmlElementCollectionName(OffloadDataType dataType)
        {
            switch (dataType)
            {
                case OffloadDataType.UserLogin: return "Activities";
                case OffloadDataType.Read: return "Reads";
                case OffloadDataType.PatrollerPosition: return "Positions";
                case OffloadDataType.Hit: return "Hits";
                default:
                    throw new NotSupportedException(string.Format("OffloadDataType {0} is not supported", dataType));
            }
        }

        private void AppendPosition(PositionData positionData)
        {
            PositionXml positionXml = XmlConverter.Convert(positionData);
            positionXml.Serialize(m_xmlWriter);
        }

        private void AppendRead(PatrollerReadData patrollerReadData)
        {
            // Each image is written to its own file in the Images folder, and only its file name
            // is kept in the read's XML; a missing image gives an empty name.
            string contextFileName = WriteImage(patrollerReadData.ReadId, "Context", patrollerReadData.ContextImage);
            string lprFileName = WriteImage(patrollerReadData.ReadId, "Lpr", patrollerReadData.LprImage);
            string tireFileName = WriteImage(patrollerReadData.ReadId, "Tire", patrollerReadData.OverviewOrTireImage);

            ReadXml readXml = XmlConverter.Convert(patrollerReadData, contextFileName, lprFileName, tireFileName);

            // A plate position is synthesized from the read's own X and Y and timestamp, with a
            // new id, so the read can point at it; heading and speed are NaN when the read has no
            // position data.
            var positionData = new PositionData
            {
                Heading = patrollerReadData.PositionData?.Heading ?? double.NaN,
                PositionId = Guid.NewGuid(),
                X = patrollerReadData.X,
                Y = patrollerReadData.Y,
                Speed = patrollerReadData.PositionData?.Speed ?? double.NaN,
                TimestampUtc = patrollerReadData.TimestampUtc
            };
            // Links the read to the synthesized position, which is buffered so it can later be
            // returned through GetPositions.
            readXml.PlatePositionId = positionData.PositionId;

            // The synthesized position is buffered for every read, and the read's own position
            // data, when present, is buffered as a second entry.
            m_bufferedPositions.Add(positionData);

            readXml.Serialize(m_xmlWriter);

            if (patrollerReadData.PositionData != null)
            {
                m_bufferedPositions.Add(patrollerReadData.PositionData);
            }
        }

        /// <summary>
        /// Nothing to close before the first section is selected, since only the root element is
        /// open then.
        /// </summary>
        private void CloseCurrentElement()
        {
            if (m_currentOffloadDataType != OffloadDataType.None)
                m_xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Setups the folders needed for the Xml export.
        /// </summary>
        private void SetupFolders()
        {
            // A folder per offload, named from local time down to milliseconds, so successive
            // offloads do not overwrite each other; for example "05 Mar 2014 13-07-42-123".
            m_outputFolder = Path.Combine(OffloadAdapter.OffloadFolder,
                DateTime.Now.ToString("dd MMM yyyy HH-mm-ss-fff"));
            if (!Directory.Exists(m_outputFolder))
                Directory.CreateDirectory(m_outputFolder);

            // create the folder for the images
            m_imagesFolder = Path.Combine(m_outputFolder, "Images");
            if (!Directory.Exists(m_imagesFolder))
                Directory.CreateDirectory(m_imagesFolder);

            // get the path to the output file
            FilePath = Path.Combine(m_outputFolder, "Offload.xml");

            // Copy stylesheet and supporting files
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Lantedor.QualaZo.Patroller.Core.Resources.Offload.Offload.xslt"))
            {
                // A missing embedded resource returns null rather than throwing, hence the
                // explicit check.
                if (stream == null)
                {
                    throw new InvalidOperationException("Unable to find resource 'Offload.xslt'.");
                }

                // The stylesheet, the css and the png it uses are copied beside Offload.xml so the
                // file renders in a browser.
                using (Stream file = File.Create(Path.Combine(m_outputFolder, "Offload.xslt")))
                    stream.CopyTo(file);
            }

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Lantedor.QualaZo.Patroller.Core.Resources.Offload.style.css"))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("Unable to find resource 'style.css'.");
                }

                using (Stream file = File.Create(Path.Combine(m_outputFolder, "style.css")))
                    stream.CopyTo(file);
            }

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Lantedor.QualaZo.Patroller.Core.Resources.Offload.blank.png"))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("Unable to find resource 'blank.png'.");
                }

                using (Stream file = File.Create(Path.Combine(m_outputFolder, "blank.png")))
                    stream.CopyTo(file);
            }
        }

        /// <summary>
        /// Starts a new section of the offload file if the requested offload data differs from the current one.
        /// </summary>
        /// <param name="offloadDataType">Nature of the offload data for the new section.</param>
        private void StartElementIfNecessary(OffloadDataType offloadDataType)
        {
            // None cannot open a section; the guard rejects it before any element is written.
            Guard.IsNot(offloadDataType, OffloadDataType.None, "offloadDataType");

            if (m_currentOffloadDataType != offloadDataType)
            {
                CloseCurrentElement();
                m_currentOffloadDataType = offloadDataType;
                // Every collection element uses the same prefix and namespace as the root element,
                // and OmitDuplicates keeps the namespace declaration from being repeated.
                m_xmlWriter.WriteStartElement("av1", GetXmlElementCollectionName(m_currentOffloadDataType),
                    "http://www.vendor.example/QualaZo/2014/03");
            }
        }

        /// <summary>
        /// Returns the image file name relative to the Images folder, or an empty string when there
        /// is no image data.
        /// </summary>
        private string WriteImage(Guid readId, string imageType, byte[] imageData)
        {
            if (imageData == null)
                return string.Empty;

            string fileName = Constants.BuildImageFileName(readId, imageType);

            // The bytes are written through a ".new.tmp" temporary file, so a partial image is not
            // left under the final name.
            Lantedor.IO.FileManager.WriteAllBytesAtomically(Path.Combine(m_imagesFolder, fileName), imageData, ".new.tmp");

            return fileName;
        }

        /// <summary>
        /// Writes the opening offload tag with its attributes.
        /// </summary>
        private void WriteOffloadTag(PatrollerInfo patrollerInfo)
        {
            m_xmlWriter.WriteStartElement("av1", "Offload",
                "http://www.vendor.example/QualaZo/2014/03");
            // The timestamp is UTC, and the local time zone name is written alongside it.
            m_xmlWriter.WriteAttributeString("Timestamp", DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            m_xmlWriter.WriteAttributeString("Timezone", System.TimeZoneInfo.Local.DisplayName);
            m_xmlWriter.WriteAttributeString("PatrollerName", patrollerInfo.PatrollerName);
        }

        /// <summary>
        /// Writes the stylesheet directive.
        /// </summary>
        /// <exception cref="IOException">An error occurred while writing the directive.</exception>
        private void WriteStylesheetDirective()
        {
            m_xmlWriter.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"Offload.xslt\"");
        }

        #endregion Other methods
    }
}

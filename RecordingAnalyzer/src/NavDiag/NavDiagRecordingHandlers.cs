/*
 * Runs one recording of logged web request/response rows through a pipeline. Initialize indexes
 * the configured response parsers by protocol and path. HandleRecording reads the file list from
 * metadata, creates a fresh shared context, initializes parsers and then processors, and feeds
 * every row of every file through them. It then closes processors before parsers and copies the
 * produced output names to the caller. For each row, the matching parser turns the response into
 * the context's parsed record, which each processor then reads or changes in list order.
 */
using CsvHelper;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace RecordingAnalyzer.NavDiag
{
    public class NavDiagRecordingHandlers : IRecordingHandler
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string PROP_RECORDING_FILES = "recording.nav_diag.files";
        private const string PROP_RECORDING_FILE_COUNT = "recording.nav_diag.files.count";
        private const string PROP_ELAPSED_TIME_OFFSET_SEC = "recording.nav_diag.elapsed_time_offset_sec";
        /// <summary>
        /// These are column positions in each CSV row. MAX_FIELD is the minimum column count a row
        /// needs.
        /// </summary>
        private const int FIELD_TIMESTAMP = 0;
        private const int FIELD_METHOD = 1;
        private const int FIELD_URL = 2;
        private const int FIELD_STATUS_CODE = 3;
        private const int FIELD_RESPONSE = 4;
        private const int MAX_FIELD = 5;

        private NavDiagProcessContext _procCtxt;

        /// <summary>
        /// Lookup goes by protocol first, then by the exact path string taken from the URL.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, IResponseParser>> _mapProt2Uri2Parser = new Dictionary<string, Dictionary<string, IResponseParser>>();

        public List<IResponseParser> ResponseParsers { get; set; } = new List<IResponseParser>();

        public List<IRecordProcessor> RecordProcessors { get; set; } = new List<IRecordProcessor>();

        public NavDiagRecordingHandlers() { }

        public void Initialize()
        {
            _mapProt2Uri2Parser.Clear();

            // A later parser with the same protocol and path replaces an earlier one in the map.
            foreach (IResponseParser parser in ResponseParsers)
            {
                string protocol = parser.GetProtocol();
                string uri = parser.GetURI();
                LOGGER.Info("Adding parser for protocol='" + protocol + "' and uri='" + uri + "'");
                AddMapParser(protocol, uri, parser);
            }
        }

        public void HandleRecording(string path, Properties metadata, string outDir, List<string> imageFiles)
        {
            string[] inputFiles = GetRecordingFiles(metadata);
            // The count is written before processing, so processors can read it.
            metadata.PutProperty(PROP_RECORDING_FILE_COUNT, inputFiles.Length.ToString());

            // A new context per recording means record numbers and outputs never carry over
            // between recordings.
            _procCtxt = new NavDiagProcessContext();
            _procCtxt.OutputDirectory = outDir;
            _procCtxt.IsRecordDiscarded = false;
            _procCtxt.ElapsedTimeOffsetSec = metadata.GetProperty(PROP_ELAPSED_TIME_OFFSET_SEC, 0.0);

            foreach (IResponseParser parser in ResponseParsers)
            {
                parser.Initialize(metadata);
            }

            foreach (IRecordProcessor proc in RecordProcessors)
            {
                proc.Initialize(metadata, _procCtxt);
            }

            // Each file name is joined to the recording path with a backslash. Files are processed
            // in listed order and share one context, so RecordNumber keeps counting across files.
            try
            {
                foreach (string inputFile in inputFiles)
                {
                    ProcessInputFiles(path + "\\" + inputFile );
                }
            }
            finally
            {
                foreach (IRecordProcessor proc in RecordProcessors)
                {
                    proc.Close();
                }

                foreach (IResponseParser parser in ResponseParsers)
                {
                    parser.Close();
                }
            }

            imageFiles.AddRange(_procCtxt.OutputImageFiles);
        }

        private void ProcessInputFiles(string inputfile)
        {
            using (StreamReader sr = new StreamReader(new FileStream(inputfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                CsvParser parser = new CsvParser(sr);
                // The first row is read and discarded as a header.
                string[] fields = parser.Read();
                while ((fields = parser.Read()) != null)
                {
                    // Short rows are skipped silently and are not numbered.
                    if (fields.Length < MAX_FIELD)
                        continue;

                    _procCtxt.RawTimestamp = fields[FIELD_TIMESTAMP];
                    _procCtxt.RawMethod = fields[FIELD_METHOD];
                    _procCtxt.RawUrl = fields[FIELD_URL];
                    _procCtxt.RawStatusCode = fields[FIELD_STATUS_CODE];
                    _procCtxt.RawResponse = fields[FIELD_RESPONSE];
                    // A non-OK row's raw fields stay in the context until the next row overwrites
                    // them. No processor runs for that row and it is not numbered.
                    if (_procCtxt.RawStatusCode != "OK")
                        continue;

                    ++_procCtxt.RecordNumber;

                    // A URL without "://" gives a null protocol, so no parser matches and the
                    // record is null.
                    string prot = GetProtocol(_procCtxt.RawUrl);
                    string uri = GetURI(_procCtxt.RawUrl);
                    IResponseParser respParser = GetResponseParser(prot, uri);
                    if (respParser != null)
                    {
                        try
                        {
                            // A parse failure leaves a null record, but the row still reaches the
                            // processors, just like a row with no matching parser.
                            _procCtxt.ParsedRecord = respParser.ParseResponse(_procCtxt.RawResponse);
                        }
                        catch (Exception e)
                        {
                            _procCtxt.ParsedRecord = null;
                            LOGGER.Warn("Failed to parse HTTP response for URI=" + uri);
                            LOGGER.Debug("_procCtxt.RawResponse=" + _procCtxt.RawResponse, e);
                        }
                    }
                    else
                        _procCtxt.ParsedRecord = null;

                    foreach (IRecordProcessor proc in RecordProcessors)
                    {
                        // TimestampParser runs on every row, and the others are skipped while
                        // IsRecordDiscarded is set. This loop never clears the flag, so it stays
                        // set until some processor clears it.
                        if (proc is Processor.TimestampParser)
                            proc.Process();
                        else if (!_procCtxt.IsRecordDiscarded)
                            proc.Process();
                    }
                }
            }
        }


        private string GetProtocol(string url)
        {
            int posProt = url.IndexOf("://");
            if (posProt < 0)
                return null;
            return url.Substring(0, posProt);
        }

        private static string GetURI(string url)
        {
            int posProt = url.IndexOf("://");
            if (posProt < 0)
                return null;
            int posURI = url.IndexOf('/', posProt + 3);
            if (posURI < 0)
                return null;
            return url.Substring(posURI);
        }

        private static string[] GetRecordingFiles(Core.Properties metadata)
        {
            // A missing property logs a warning, while an empty one quietly means no files.
            string filesStr = metadata.GetProperty(PROP_RECORDING_FILES);
            if (filesStr == null)
            {
                LOGGER.Warn("Unable to find property 'recording.nav_diag.files' in input metadata");
                return new string[] { };
            }
            if (filesStr.Length == 0)
                return new string[] { };

            return StringUtil.SplitSpaceSeparatedList(filesStr);
        }

        private void AddMapParser(string prot, string uri, IResponseParser parser)
        {
            Dictionary<string, IResponseParser> mapUri2Parser;
            // The inner map is created on first use of a protocol.
            if (!_mapProt2Uri2Parser.TryGetValue(prot, out mapUri2Parser))
            {
                mapUri2Parser = new Dictionary<string, IResponseParser>();
                _mapProt2Uri2Parser[prot] = mapUri2Parser;
            }
            mapUri2Parser[uri] = parser;
        }

        private IResponseParser GetResponseParser(string prot, string uri)
        {
            // A null path means the URL had no path part, so no parser applies.
            if (prot == null || uri == null)
                return null;

            Dictionary<string, IResponseParser> mapUri2Parser;
            if (_mapProt2Uri2Parser.TryGetValue(prot, out mapUri2Parser))
            {
                IResponseParser parser;
                if (mapUri2Parser.TryGetValue(uri, out parser))
                    return parser;
            }
            return null;
        }
    }
}

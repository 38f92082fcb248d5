/*
 * Base class for processors that write one tab-separated data file into the output directory and
 * then plot it with gnuplot. Initialize extracts the embedded scripts named in GnuplotPltFiles,
 * opens the data file and lets the subclass write its header. The subclass then writes rows
 * through WriteField and WriteLine and sets _hasData. Close closes the file and, if there is data
 * and plotting is not disabled in the app config, runs each script and adds the images it reports
 * to the process context.
 */
using System;
using System.IO;
using System.Collections.Generic;
using log4net;
using System.Reflection;
using System.Diagnostics;

namespace RecordingAnalyzer.Core
{
	public abstract class BaseGraphProcessor : IRecordProcessor
	{
		private static readonly log4net.ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private const string DEFAULT_TERMINAL = "png";
        private const string APP_CONFIG_DISABLE_GNUPLOT = "BaseGraphProcessor.DISABLE_GNUPLOT";
        private const UInt32 DEFAULT_GNUPLOT_MAX_WAIT_TIME_SEC = 30;

        /// <summary>
        /// Must be filled before Initialize, which extracts each named script; Close passes the
        /// same names to gnuplot.
        /// </summary>
        public List<string> GnuplotPltFiles { get; set; } = new List<string>();

        public String GnuplotOutputTerminal { get; set; } = DEFAULT_TERMINAL;

        public UInt32 GnuplotMaxWaitTimeSec { get; set; } = DEFAULT_GNUPLOT_MAX_WAIT_TIME_SEC;

        private readonly String _dataFileName;
        private StreamWriter _swDataFile;

        protected Properties _metadata;
        protected BaseProcessContext _procCtxt;
        protected bool _hasData;
        private readonly bool _disableGnuplot;

		public BaseGraphProcessor(String dataFileName)
		{
			if (dataFileName == null) {
				throw new Exception("dataFileName cannot be null");
			}
			_dataFileName = dataFileName;
            // Read once here, so changing the setting later has no effect on this instance.
            _disableGnuplot = ConfigUtil.GetConfig(APP_CONFIG_DISABLE_GNUPLOT, false);
		}
		
		public virtual void Initialize(Properties metadata, BaseProcessContext procCtxt)
		{
			_metadata = metadata;
			_procCtxt = procCtxt;

            foreach(String gnuGraphScriptResName in GnuplotPltFiles)
            {
                this.ExtractEmbeddedResource(gnuGraphScriptResName, _procCtxt.OutputDirectory);
            }

			// Scripts and the data file both go to the output directory, which is also gnuplot's
			// working directory, so scripts find the data by its bare file name.
			String dataFile = _procCtxt.OutputDirectory + "\\" + this._dataFileName;
			LOGGER.Info("Creating data file " + dataFile);
			this._swDataFile = new StreamWriter(dataFile);
			this.WriteHeaders();
			// Close skips plotting unless a subclass sets this after writing data.
			_hasData = false;
		}

		public virtual void Close()
		{
			_swDataFile.Close();
			_swDataFile = null;

			if (_hasData)
			{
                if (!_disableGnuplot)
                {
                    GenerateImageFiles();
                }
			}
			else
			{
				LOGGER.Warn("No data processed, skip plotting for " + this.GetType().Name);
			}
			_metadata = null;
			_procCtxt = null;
		}

		protected abstract void WriteHeaders();
		public abstract void Process();

		/// <summary>
		/// Null is written as 0, and every field, the last one included, is followed by a tab.
		/// </summary>
		protected void WriteField(Object value)
		{
			if (value == null)
			{
				value = 0;
			}
			_swDataFile.Write(value);
			_swDataFile.Write('\t');
		}

		protected void WriteLine()
		{
			_swDataFile.Write('\n');
		}

        private void GenerateImageFiles()
        {
            foreach (String gnuPlotScriptFileName in GnuplotPltFiles)
            {
                var images = new List<String>();
                int result = this.ExecuteGnuplot(gnuPlotScriptFileName, _dataFileName, images);
                if (result == 0) // success
                {
                    // Images are kept only when gnuplot exits with code 0.
                    _procCtxt.OutputImageFiles.AddRange(images);
                }
            }
        }

		private void ExtractEmbeddedResource(String resName, String outDir)
		{
            // Looks the resource up under the namespace of the runtime subclass plus .Resources.,
            // so a subclass in another namespace needs its scripts there; a missing resource only
            // logs a warning and no file is written.
            String fqResName = this.GetType().Namespace + ".Resources." + resName;
            LOGGER.Debug("fqResName=" + fqResName);
            Stream inStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(fqResName);
            if (inStream == null)
            {
                LOGGER.Warn("Failed to extract embedded resource from assembly, fqResName=" + fqResName);
                return;
            }
			using (Stream outStream = new FileStream(outDir + "\\" + resName, FileMode.Create))
			{
				byte[] buffer = new byte[1024];
				int read;

				while ((read = inStream.Read(buffer, 0, buffer.Length)) != 0)
				{
					outStream.Write(buffer, 0, read);
				}
			}
			inStream.Close();
		}

		private int ExecuteGnuplot(String pathGnuplotScript, String pathData, List<String> generatedImages)
		{
			LOGGER.Debug("Launching GNUPLOT (" + pathGnuplotScript + ")...");
			Process gnuProcess = new Process();
			gnuProcess.StartInfo.FileName = "gnuplot";
			// gnuplot -c runs the script with the data file name and the output terminal as its
			// first and second arguments.
			gnuProcess.StartInfo.Arguments = "-c \"" + pathGnuplotScript + "\" \"" + pathData + "\" " + GnuplotOutputTerminal;
			gnuProcess.StartInfo.RedirectStandardInput = false;
			gnuProcess.StartInfo.RedirectStandardOutput = true;
			gnuProcess.StartInfo.CreateNoWindow = false;
			gnuProcess.StartInfo.UseShellExecute = false;
			gnuProcess.StartInfo.WorkingDirectory = this._procCtxt.OutputDirectory;

			gnuProcess.Start();
			var outputTask = gnuProcess.StandardOutput.ReadToEndAsync();

			bool isExited = false;
			uint remainingTime = this.GnuplotMaxWaitTimeSec;
			// Waits in one-second steps; the post-decrement check allows GnuplotMaxWaitTimeSec + 1
			// waits, e.g. 31 seconds for the default of 30, before the method gives up with -1.
			do
			{
				isExited = gnuProcess.WaitForExit(1000);
				if (isExited)
				{
					break;
				}
			}
			while (remainingTime-- > 0);

			if (!isExited)
			{
				LOGGER.Warn("GNUPLOT failed to exit (" + pathGnuplotScript + ") after " + this.GnuplotMaxWaitTimeSec + " seconds");
				try
				{
					gnuProcess.Kill();
				}
				catch (Exception ex)
				{
					LOGGER.Warn("Failed to kill GNUPLOT process (" + pathGnuplotScript + ")", ex);
				}
				gnuProcess.Close();
				return -1;
			}

			String output;
			// Output is drained while gnuplot runs and parsed after exit; the script reports each image by printing
			// image_output=<name>, and the trimmed text after the first = is collected.
			StringReader outputReader = new StringReader(outputTask.Result);
			while ((output = outputReader.ReadLine()) != null)
			{
				if (output.StartsWith("image_output="))
				{
					try
					{
						String generatedImage = GetValue(output);
						LOGGER.Debug("Adding image: " + generatedImage);
						generatedImages.Add(generatedImage);
					}
					catch (Exception ex)
					{
						LOGGER.Warn("Failed to detect image file(s) generated by GNUPLOT script '" + pathGnuplotScript + "'", ex);
					}
				}
			}

			int exitCode = gnuProcess.ExitCode;
			LOGGER.Debug("gnuplot.exe exit code=" + exitCode);
			gnuProcess.Close();

			return exitCode;
		}

		private String GetValue(String str)
		{
			int index = str.IndexOf('=');
			if (index < 0)
			{
				throw new Exception("No equal sign found in string '" + str + "'");
			}

			return str.Substring(index + 1).Trim();
		}
	}
}

/*
 * Builds a diagnostic zip on the user's desktop in a background task. ZipBuilderFactory is
 * configured with an error log name, the executable folder as source, several Include options and
 * two generated XML entries; the callbacks GenerateFileVersions and GenerateSystemInfos fill those
 * entries. Only after the build has finished is the archive reopened in Update mode to add one
 * package downloaded over HTTP from each connected camera. The outcome, file name and a folder are
 * then passed to GenerateZipFileCompleted. The readonly fields set by the constructor are the only
 * state the steps share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Lantedor.Windows.Data.Application;
using Microsoft.VisualBasic.Devices;

namespace Lantedor.QualaZo.Patroller.Core.Diagnostics
{
    internal class DiagnosticZipFileGenerator
    {
        /// <summary>
        /// Enumerated once per camera step; only entries with IsConnected true are contacted, and
        /// each Name serves both as the host in the request URL and as the base of the zip entry
        /// name.
        /// </summary>
        private readonly IEnumerable<PlateReaderInfo> m_cameraInfos;
        /// <summary>
        /// Serves as the ZipBuilder source folder and as the folder whose top-level exe and dll
        /// files are listed by GenerateFileVersions.
        /// </summary>
        private readonly string m_executableFolder;
        /// <summary>
        /// Only decides which folder value the completion event carries.
        /// </summary>
        private readonly bool m_supportWheelImaging;

        /// <summary>
        /// Invoked at the end of each background run that gets past the zip build, whether or not
        /// the camera step threw.
        /// </summary>
        public EventHandler<GenerateZipFileEventArgs> GenerateZipFileCompleted;

        /// <summary>
        /// Only stores values; no file, counter or network work happens until GenerateZipFileAsync.
        /// </summary>
        public DiagnosticZipFileGenerator(bool supportWheelImaging, IEnumerable<PlateReaderInfo> cameraInfos)
        {
            m_executableFolder = PatrollerKnownFolders.PatrollerExecutable;
            m_supportWheelImaging = supportWheelImaging;
            m_cameraInfos = cameraInfos;
        }

        /// <summary>
        /// Invoked synchronously on the caller's thread, which is the background task here; with no
        /// subscriber nothing happens.
        /// </summary>
        private void OnGenerateZipFileCompleted(GenerateZipFileEventArgs eventArgs)
        {
            if (GenerateZipFileCompleted != null)
            {
                GenerateZipFileCompleted(this, eventArgs);
            }
        }

        /// <summary>
        /// Returns at once without exposing the task, so the only way to learn the outcome is
        /// GenerateZipFileCompleted.
        /// </summary>
        public void GenerateZipFileAsync()
        {
            // Work runs on a background task; completion is reported through
            // GenerateZipFileCompleted on that thread, not on the UI thread.
            Task.Factory.StartNew(() =>
            {
                // Hyphens replace colons in the time because colons are not allowed in Windows
                // file names.
                var now = string.Format(@"[{0}]", DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
                // Gives names such as "PatrollerDiagnostic [yyyy-MM-dd HH-mm-ss].zip", unique to
                // the second.
                var fileName = string.Format("PatrollerDiagnostic {0}.zip", now);
                // The full desktop path is used for building and reopening the zip; only the bare
                // file name goes into the event arguments.
                var sourcePath = string.Format(@"{0}\{1}", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fileName);

                // Each custom file callback is handed a StreamWriter for the entry content and a
                // TextWriter for errors.
                ZipBuilder zipBuilder = ZipBuilderFactory.New(config =>
                {
                    config.UsingErrorLogFileName("PatrollerDiagnostic.log");
                    config.UsingSourceFolder(m_executableFolder);
                    config.IncludeLogs();
                    config.IncludeMobileClient();
                    config.IncludeApplicationData();
                    config.IncludeCustomFile("AssembliesVersions.xml", GenerateFileVersions);
                    config.IncludeCustomFile("SystemInfos.xml", GenerateSystemInfos);
                });

                // If the build task faults, Wait throws AggregateException, which ends the
                // background task before any event is raised.
                Task<CreationResult> createQualazoDiagnosticTask = zipBuilder.BuildAsync(sourcePath);
                // The main zip must be fully written before the camera entries are appended to it
                // in Update mode.
                createQualazoDiagnosticTask.Wait();
                // Starts as the builder's outcome and can only be lowered to PartiallySucceeded by
                // the camera step below.
                var result = createQualazoDiagnosticTask.Result;

                try
                {
                    // Runs even when the build reported Failed; only WebException is handled
                    // inside, so other errors land in the catch here.
                    GenerateCameraDiagnostics(sourcePath);
                }
                catch (Exception)
                {
                    // A zip that could not be opened again, or a camera package that could not be
                    // added, is still reported: failed if the zip itself failed, else partial.
                    if (result != CreationResult.Failed)
                    {
                        // Example: Succeeded plus a camera exception gives PartiallySucceeded,
                        // while Failed stays Failed.
                        result = CreationResult.PartiallySucceeded;
                    }
                }

                // A shared folder is passed only when wheel imaging is supported; otherwise it is
                // empty.
                var sharedFolder = m_supportWheelImaging ? SettingsManager.SettingFolder : string.Empty;
                //Gets highest level folder path for debugging live images
                OnGenerateZipFileCompleted(new GenerateZipFileEventArgs(result, fileName, sharedFolder)); 
            });
        }

        /// <summary>
        /// Takes at least one second because of the sampling sleep. The output mixes XML elements
        /// with plain "Name : value" text lines inside each Process element, and values are written
        /// unescaped.
        /// </summary>
        private static void GenerateSystemInfos(StreamWriter streamWriter, TextWriter errorLogger)
        {
            // The first NextValue of a rate counter returns 0, so every counter is primed here and
            // read again after the 1 second sleep.
            var availableRam = new PerformanceCounter("Memory", "Available MBytes");
            availableRam.NextValue();

            // The "_Total" instance covers all processors together.
            var totalProcessorTime = new PerformanceCounter("Processor", "% Processor Time", "_Total");
            totalProcessorTime.NextValue();

            var processorCount = Environment.ProcessorCount;
            // One counter per logical processor, with instance names "0" to count minus one.
            var processorPerformanceCounters = new PerformanceCounter[processorCount];
            for (int i = 0; i < processorCount; i++)
            {
                processorPerformanceCounters[i] = new PerformanceCounter("Processor", "% Processor Time", i.ToString(CultureInfo.InvariantCulture));
                processorPerformanceCounters[i].NextValue();
            }
            
            // A null value marks a process whose CPU counter could not be created.
            var processes = new Dictionary<Process, PerformanceCounter>();
            // Fetched once and reused for every process, so GetProcessInstanceName does not
            // re-list the category.
            var instanceNames = new PerformanceCounterCategory("Process").GetInstanceNames();
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    // The resolved instance name matters because processes with the same name get
                    // suffixed instances such as "svchost#1".
                    var processCpu = new PerformanceCounter("Process", "% Processor Time", GetProcessInstanceName(process, instanceNames));
                    processCpu.NextValue();
                    processes.Add(process, processCpu);
                }
                catch (Exception e)
                {
                    errorLogger.WriteLine(e);
                    // A process without a counter is still listed, just without its CPU line.
                    processes.Add(process, null);
                }
            }
            // Gives the primed counters a one-second sample window.
            System.Threading.Thread.Sleep(1000);

            streamWriter.WriteLine(@"<SystemInfos>");

            // OS
            streamWriter.WriteLine(@"<OS Name=""{0}"" Version=""{1}"" />", GetOsFriendlyName(), Environment.OSVersion);

            streamWriter.WriteLine(@"<SystemPerformances>");
            streamWriter.WriteLine(@"<CpusUsage Unit=""%"">");
            // Cpus
            for (int i = 0; i < processorCount; i++)
            {
                string cpuName = processorPerformanceCounters[i].InstanceName;
                // This second read returns the average over the window since the priming read.
                streamWriter.WriteLine(@"<Cpu Name=""{0}"" Usage=""{1}"" />", cpuName, processorPerformanceCounters[i].NextValue());
            }
            streamWriter.WriteLine(@"<Cpu Name=""{0}"" Usage=""{1}"" />", totalProcessorTime.InstanceName, totalProcessorTime.NextValue());
            streamWriter.WriteLine(@"</CpusUsage>");

            // Memory
            streamWriter.WriteLine(@"<Memory Unit=""MB"">");
            // TotalPhysicalMemory is in bytes; for example 8,589,934,592 / 1,048,576 gives 8192
            // MB.
            streamWriter.WriteLine("<RamsUsage AvailableSpace=\"{0}\" TotalSpace=\"{1}\" />",
                availableRam.NextValue(),
                new ComputerInfo().TotalPhysicalMemory / (1024 * 1024));
            streamWriter.WriteLine(@"<Drives>");
            // Only fixed drives are listed; free and total sizes are truncated to whole MB.
            foreach (var driveInfo in DriveInfo.GetDrives().Where(driveInfo => driveInfo.DriveType == DriveType.Fixed))
            {
                string driveName = driveInfo.Name;
                streamWriter.WriteLine("<Drive Name=\"{0}\" FreeSpace=\"{1}\" TotalSpace=\"{2}\" />",
                    driveName,
                    driveInfo.TotalFreeSpace / (1024 * 1024),
                    driveInfo.TotalSize / (1024 * 1024));
            }
            streamWriter.WriteLine(@"</Drives>");
            streamWriter.WriteLine(@"</Memory>");
            streamWriter.WriteLine(@"</SystemPerformances>");

            //Processes
            streamWriter.WriteLine(@"<Processes>");
            foreach (var kvp in processes)
            {
                // If any property read throws, the error is logged and the closing tag is still
                // written, so each Process element stays closed, possibly with only some of its
                // lines.
                try
                {
                    var process = kvp.Key;
                    var processCpu = kvp.Value;
                    streamWriter.WriteLine(@"<Process>");
                    streamWriter.WriteLine("Name : " + process.ProcessName);
                    streamWriter.WriteLine("Status : " + (process.Responding ? "Running" : "Not Responding"));
                    if (processCpu != null)
                    {
                        // A process counter can exceed 100 on multi-core machines, so it is
                        // divided by the core count, e.g. 200 on 4 cores shows 50.
                        streamWriter.WriteLine("Cpu usage (%) : " + (processCpu.NextValue() / Environment.ProcessorCount));
                    }
                    // Working set values are bytes divided down to whole MB, truncated.
                    streamWriter.WriteLine("Physical memory usage (MB) : " + process.WorkingSet64 / (1024 * 1024));
                    streamWriter.WriteLine("Peak physical memory usage (MB) : " + process.PeakWorkingSet64 / (1024 * 1024));
                    streamWriter.WriteLine(@"</Process>");
                }
                catch (Exception e)
                {
                    errorLogger.WriteLine(e);
                    streamWriter.WriteLine(@"</Process>");
                }
            }
            streamWriter.WriteLine(@"</Processes>");

            streamWriter.WriteLine(@"</SystemInfos>");

            availableRam.Dispose();
            totalProcessorTime.Dispose();
            foreach (var counter in processorPerformanceCounters)
            {
                counter.Dispose();
            }
            foreach (var counter in processes.Values.Where(counter => counter != null))
            {
                counter.Dispose();
            }
        }

        /// <summary>
        /// Matches a process to its performance counter instance by comparing each candidate's "ID
        /// Process" value with the process id. Candidates are the bare name or the name followed by
        /// "#", so for two "chrome" processes both "chrome" and "chrome#1" are checked.
        /// </summary>
        private static string GetProcessInstanceName(Process process, string[] instanceNames)
        {
            foreach (var instance in instanceNames.Where(n => n == process.ProcessName || n.StartsWith(process.ProcessName + "#", StringComparison.Ordinal)))
            {
                // The final true opens the counter read-only; RawValue holds the process id for
                // that instance.
                using (var idCounter = new PerformanceCounter("Process", "ID Process", instance, true))
                {
                    if (idCounter.RawValue == process.Id)
                    {
                        return instance;
                    }
                }
            }
            // With no id match, the bare process name is returned.
            return process.ProcessName;
        }

        private static
            string GetOsFriendlyName()
        {
            string result = string.Empty;
            // Queries WMI for the Caption of Win32_OperatingSystem; both the searcher and the
            // result collection are disposed.
            using (var searcher = new System.Management.ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
            using (var results = searcher.Get())
            {
                // Only the first result is used; the string stays empty if there is none.
                foreach (System.Management.ManagementObject os in results)
                {
                    result = os["Caption"].ToString();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The whole zip is open in Update mode for every camera. Each camera's response is
        /// buffered fully in memory before its entry is written. A WebException skips only that
        /// camera; any other exception leaves the method and is handled by the caller.
        /// </summary>
        private void GenerateCameraDiagnostics(string filePath)
        {
            using (var zip = ZipFile.Open(filePath, ZipArchiveMode.Update))
            {
                foreach (var cameraInfo in m_cameraInfos)
                {
                    // Only connected cameras are asked for a package, each stored as "<camera
                    // name>.zip".
                    if (cameraInfo.IsConnected)
                    {
                        Uri camUri = new Uri("http://" + cameraInfo.Name + "/portal/Diagnostics.zip");

                        try
                        {
                            // An http URI makes WebRequest.Create return an HttpWebRequest, so the
                            // cast after GetResponse is expected to succeed.
                            WebRequest req = WebRequest.Create(camUri);

                            // Header given in "name:value" form, which WebHeaderCollection.Add
                            // parses.
                            req.Headers.Add("includeBigFiles:true");

                            // GetResponse throws WebException for error status codes, which the
                            // catch below treats as a camera without diagnostics.
                            using (WebResponse response = req.GetResponse() as HttpWebResponse)
                            using (MemoryStream memStream = new MemoryStream())
                            {
                                // The cast gives null for non-HTTP responses, which are skipped.
                                if (response == null) continue;

                                byte[] buffer;
                                using (var readStream = response.GetResponseStream())
                                {
                                    // A 1 MB buffer is allocated for each camera download.
                                    buffer = new byte[1048576];
                                    if (readStream != null)
                                    {
                                        // Copied in 1 MB chunks into memory before the zip entry
                                        // is written.
                                        var bytesRead = readStream.Read(buffer, 0, buffer.Length);
                                        while (bytesRead != 0)
                                        {
                                            memStream.Write(buffer, 0, bytesRead);
                                            bytesRead = readStream.Read(buffer, 0, buffer.Length);
                                        }
                                    }
                                    // The entry is created even when the response stream is null,
                                    // giving an empty entry; a camera named "cam1" yields
                                    // "cam1.zip".
                                    var entry = zip.CreateEntry(cameraInfo.Name + ".zip");
                                    using (var zipStream = entry.Open())
                                    {
                                        // Writing left the position at the end, so without this
                                        // rewind CopyTo would copy nothing.
                                        memStream.Position = 0;
                                        memStream.CopyTo(zipStream);
                                    }
                                }
                            }
                        }
                        catch (WebException)
                        {
                            // Camera diagnostics are not available on some cameras.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes three sections: exe and dll files on disk with their file versions, then the
        /// versions listed by FileVersion.Files. A file without a version resource gets a null
        /// FileVersion, which string.Format writes as an empty value.
        /// </summary>
        private void GenerateFileVersions(StreamWriter streamWriter, TextWriter errorLogger)
        {
            streamWriter.WriteLine(@"<Assemblies>");
            //All executables in folder
            streamWriter.WriteLine(@"<AllExe>");

            // Top-level files only; subfolders of the executable folder are not scanned.
            foreach (var exe in Directory.GetFiles(m_executableFolder, "*.exe", SearchOption.TopDirectoryOnly))
            {
                var fileVersion = FileVersionInfo.GetVersionInfo(exe).FileVersion;
                streamWriter.WriteLine(@"<File name=""{0}"" version=""{1}"" />", Path.GetFileName(exe), fileVersion);
            }
            streamWriter.WriteLine(@"</AllExe>");

            streamWriter.WriteLine(@"<AllDll>");
            foreach (var dll in Directory.GetFiles(m_executableFolder, "*.dll", SearchOption.TopDirectoryOnly))
            {
                var fileVersion = FileVersionInfo.GetVersionInfo(dll).FileVersion;
                streamWriter.WriteLine(@"<File name=""{0}"" version=""{1}"" />", Path.GetFileName(dll), fileVersion);
            }
            streamWriter.WriteLine(@"</AllDll>");

            // Loaded Version info
            streamWriter.WriteLine(@"<Loaded>");
            // Lists the assembly versions recorded by FileVersion, alongside the on-disk versions
            // above.
            foreach (var file in FileVersion.Files)
            {
                streamWriter.WriteLine(@"<Assembly name=""{0}"" version=""{1}"" />", file.FileName, file.Version);
            }
            streamWriter.WriteLine(@"</Loaded>");

            streamWriter.WriteLine(@"</Assemblies>");
        }
    }
}

/*
 * Fixes the names and locations of files that separate tools write and read to pass results to one
 * another: batch summary and frame-rate logs, reads lists, classifier files, training data and
 * exception notes. Most members return bare file names that callers combine with a folder
 * themselves, while OutputDirectory is the shared LprInformation folder beside the executable.
 * GetFrameRate is the one reader here; it pulls a frame rate back out of a summary log.
 */
using System;
using System.Globalization;
using System.IO;

using Lantedor.QualaZo.Common.Reflection;

namespace QualaZo.Common.Utilities.Files
{
    public static class InterApplicationExchangeFiles
    {
        /// <summary> directory to write the output to. readable by other aplications </summary>
        public static string OutputDirectory = Path.Combine(AssemblyUtil.ExecutableDirectoryPath, "LprInformation");

        /// <summary>Performance Summary File</summary>
        public static string PerformanceSummaryFileOneLinePerLprFilesRun(bool noPlate)
        {
            // noPlate selects a separate summary log name, so the two kinds of run write to
            // different files.
            return noPlate ? "NoPlateLprBatchSummary.log" : "LprBatchSummary.log";
        }

        /// <summary>
        /// A field rather than a constant, so any code can reassign the name for every other user.
        /// </summary>
        public static string FrameRateSummaryFileOneLinePerLprFilesRun = "LprBatchFrameRate.log";

        /// <summary>
        /// Built on data from X files as pointed out by
        /// <see cref="InterApplicationExchangeFiles.PerformanceSummaryFileOneLinePerLprFilesRun"/> summary file.
        /// </summary>
        public static int NumberOfReadsFieldIndex = 4;

        /// <summary>
        /// Built on data from X files as pointed out by
        /// <see cref="InterApplicationExchangeFiles.PerformanceSummaryFileOneLinePerLprFilesRun"/> summary file.
        /// </summary>
        public static int NumberOfPerfectFieldIndex = 6;

        /// <summary>
        /// Returns the frame rate from the general LPR Files Summary File that contains the frame rate information.
        /// This file is created by GetLprFilesSummary.  The frame rate is parsed from the first line it occurs.
        /// If it is not found, returns 0.
        /// </summary>
        public static float GetFrameRate(string filename)
        {
            // File.OpenText reads the file as UTF-8 and throws if the file does not exist; the
            // using block closes the file on every return path.
            using (StreamReader reader = File.OpenText(filename))
            {
                string line = reader.ReadLine();
                while (line != null)
                {
                    // The marker includes its trailing space, so the number must start right after
                    // it. Example: "Number of images per second: 12.5 fps" leaves "12.5 fps", and
                    // its first token, 12.5, is returned.
                    const string FrameRateString = "Number of images per second: ";
                    int i = line.IndexOf(FrameRateString);
                    if (i != -1)
                    {
                        i += FrameRateString.Length;
                        string subString = line.Substring(i);
                        // Splitting on a single space means a double space after the marker yields
                        // an empty first token, which fails to parse.
                        string[] tokens = subString.Split(new char[] { ' ' });
                        Single output;
                        // Single.TryParse uses the invariant culture's number format. A line whose
                        // value fails to parse is passed over, and scanning continues with the
                        // next line.
                        if (tokens.Length > 0 && Single.TryParse(tokens[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out output))
                        {
                            return output;
                        }
                    }
                    line = reader.ReadLine();
                }
            }
            // Zero is returned both when the marker never appears and when every occurrence fails
            // to parse, so a real rate of 0 cannot be told apart from either case.
            return 0;

        }

        /// <summary>
        /// when boxer runs offline, it can store all the reads in a file, along with the name of the file where the plate was found
        /// This name will be ReadsWithImageFilename_X.txt, where _X is optional and is the identifier for the file.  This
        /// allows for multiple boxer sessions to contribute.
        ///
        /// From boxer: The format of the file is:
        ///
        /// <para>ImageFilename;PlateState;Rect.X,Rect.H;Rect.W,Rect.H;PlateNumberText;Map.NodeIdStart;Map.BlobIdStart;Map.NodeIdEnd;Map.BlobIdEnd;Heading;Longitude;Latitude;Speed;" </para>
        /// <para>Each column is separated by ';' and each row is delimited by CR-LF (carriage return - line feed).</para>
        ///
        /// Example of data:
        ///
        /// <para> C:\Images0\10h09m22s_warsaw1\000019.tiff;0;1;2;3;4;5;6;7;5;23.0;24.3;56.2 </para>
        /// </summary>
        /// <param name="version">optional string to identify the run.  Allows for multiple versions of the file</param>
        public static string ReadsWithImageFilenameFilename(string version)
        {
            // version is appended as is, with no separator, so the caller supplies any underscore:
            // "_3" gives ReadsWithImageFilename_3.txt.
            return "ReadsWithImageFilename" + version + ".txt";
        }

        /// <summary> The processor provides a human vetted best read file.  This is the name of that file.</summary>
        public static string BestReadsFilename(string version)
        {
            // Same naming scheme: "_3" gives BestReads_3.txt.
            return "BestReads" + version + ".txt";
        }

        /// <summary>
        /// Derives all three classifier file paths from one folder, so the caller only passes the
        /// folder where those files were stored.
        /// </summary>
        public class FalsePositiveRejectionClassifierPaths
        {
            //   Classifer.txt contains semi-colon separated weights.  Its path is
            //   returned, so a person calling AppendIdProcessor::Create(char const*)
            //   is responsible for :
            //   1. Storing the weights a file.
            //   2. Storing the feature scale(s) in a file.
            //   3. Call GetFalsePostitivRejectionClassifierPaths with the directory
            //      the classifier and scale files are stored in and pass the
            //      return to AppendIdProcessor::Create

            public readonly string ClassifierPath;
            public readonly string ScalePath;
            public readonly string ThresholdsPath;

            /// <summary>
            /// The file names are fixed and only the folder varies; when the folder is relative,
            /// Path.Combine leaves the resulting paths relative too.
            /// </summary>
            public FalsePositiveRejectionClassifierPaths(string directory)
            {
                ClassifierPath = Path.Combine(directory, "Classifier.txt");
                ScalePath = Path.Combine(directory, "ClassifierScale.txt");
                ThresholdsPath = Path.Combine(directory, "ClassifierThresholds.txt");
            }
        }

        /// <summary>
        /// If one wants to use TestReadFalsePositiveRejection to run finite state machine offline 
        /// with the training data set, models have to be build using SVMLight code found in
        /// svm_light_boxer. 
        /// As LprSP2 contains svm_model only from one machine,
        /// models have to be created from every machine.  Every mc might have a different hardware set
        /// running LprDotNet and so it is exected that LPR resutls differ within mcs.
        /// 
        /// This file name and and this directory need to be sent to excute machines (from config file).
        /// </summary>
        public const string FalsePositiveRejectionTrainingDataDirectory = "FalsePositiveRejectionTrainingData";
        public const string FalsePositiveRejectionTrainingDataSvmFilename = "SvmInput.txt";

        /// <summary>
        /// The result is relative, e.g. FalsePositiveRejectionTrainingData\SvmInput.txt, so it
        /// resolves against whatever folder the caller combines it with, or else against the
        /// current working directory.
        /// </summary>
        public static string FalsePositiveRejectionTrainingDataSvmPath
        {
            get { return Path.Combine(FalsePositiveRejectionTrainingDataDirectory, FalsePositiveRejectionTrainingDataSvmFilename); }
        }

        /// <summary>
        /// Appending it to a full file name gives, for example, image.jpg.exception.txt;
        /// Path.GetExtension on such a name returns ".txt".
        /// </summary>
        public const string ExceptionDescriptionExtension = ".exception.txt";
    }
}

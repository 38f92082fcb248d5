/*
 * Manages the .data files kept beside a plate list text file. Clear and IsAvailable derive the
 * same directory and file name pattern from the text file path, so Clear removes exactly the files
 * that IsAvailable looks for. The PlateListVersion overloads first resolve that path through
 * LocalFilePathBuilder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Matching.Entities;

namespace Lantedor.QualaZo.Matching.IO
{
    internal static class MatcherData
    {
        public static void Clear(PlateListVersion plateListVersion)
        {
            var plateListTextFile = LocalFilePathBuilder.BuildPlateListTextFilePath(plateListVersion);
            Clear(plateListTextFile);
        }

        public static void Clear(string plateListTextFile)
        {
            if (string.IsNullOrEmpty(plateListTextFile))
            {
                return;
            }

            var parentDir = Path.GetDirectoryName(plateListTextFile);
            // For C:\lists\abc.txt the search runs in C:\lists with pattern abc*.data, which
            // matches abc.data and any other .data file whose name starts with abc.
            var searchPattern = $"{Path.GetFileNameWithoutExtension(plateListTextFile)}*.data";
            var oldFileArray = Directory.GetFiles(parentDir, searchPattern);

            foreach (var file in oldFileArray)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception e)
                {
                    // A file that cannot be deleted is logged and skipped, so the remaining files
                    // are still tried and no exception leaves Clear.
                    Logger.Matching.TraceEvent(TraceEventType.Error, 0, string.Format("Unable to delete file {0}. Matcher will not have the latest information. {1}", Path.GetFileName(file), e.Message));
                }
            }
        }

        public static bool IsAvailable(PlateListVersion plateListVersion)
        {
            var plateListTextFile = LocalFilePathBuilder.BuildPlateListTextFilePath(plateListVersion);
            var parentDir = Path.GetDirectoryName(plateListTextFile);
            var searchPattern = $"{Path.GetFileNameWithoutExtension(plateListTextFile)}*.data";

            // True as soon as one matching file exists.
            return Directory.GetFiles(parentDir, searchPattern).Length != 0;
        }
    }
}

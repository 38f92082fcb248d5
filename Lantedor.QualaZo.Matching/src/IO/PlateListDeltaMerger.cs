using System.IO;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.Matcher.IO;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.IO
{
    /// <summary>
    /// Builds an up-to-date plate list by walking the sorted target list and the sorted delta file
    /// together in one pass.
    /// </summary>
    internal static class PlateListDeltaMerger
    {
        public static string Merge(PlateListIdentity identity, PlateListSchema schema, string targetFileName, string deltaFileName, out DeltaCounters deltaCounters)
        {
            // Both paths must be non-empty, and both files must exist before the temporary output
            // file is created.
            Guard.ArgumentNotNullOrEmptyString(targetFileName, "targetFileName");
            Guard.ArgumentNotNullOrEmptyString(deltaFileName, "deltaFileName");

            if (!File.Exists(targetFileName))
            {
                throw new FileNotFoundException("Target file not found.", targetFileName);
            }

            if (!File.Exists(deltaFileName))
            {
                throw new FileNotFoundException("Delta file not found.", deltaFileName);
            }

            // The merged list is written to a new temporary file whose path is returned; the
            // caller owns that file and the target file is left as it is.
            string mergeFilename = Path.GetTempFileName();

            try
            {
            using (IPlateListReader reader = PlateListReaderFactory.New(identity, schema, targetFileName))
            {
                using (IPlateListWriter writer = PlateListWriterFactory.New(schema, mergeFilename))
                {
                    using (FileStream deltaFileStream = new FileStream(deltaFileName, FileMode.Open, FileAccess.Read))
                    {
                        using (IDeltaParser deltaFileReader = DeltaParserFactory.New(schema, deltaFileStream))
                        {
                            deltaCounters = Merge(reader, deltaFileReader, writer);
                        }
                    }
                }
            }
            }
            catch
            {
                File.Delete(mergeFilename);
                throw;
            }
            return mergeFilename;
        }

        /// <summary>
        /// Evaluates every pla/rae entry one by one in the outdated plate list, adding them at the end of the up-to-date plate list, when necessary. 
        /// </summary>
        /// <param name="outdatedPlateListReader">The reader for the current plate list, which we are updating</param>
        /// <param name="deltaFileReader">The delta file. It has the list of changes to be applied to the current plate list.</param>
        /// <param name="upToDatePlateListWriter"> Used to write the current plate list up-to-date content to the new plate list. </param>
        private static DeltaCounters Merge(IPlateListReader outdatedPlateListReader, IDeltaParser deltaFileReader, IPlateListWriter upToDatePlateListWriter)
        {
            // The first list entry and the first delta line are read before the loop, so each
            // iteration compares two current items.
            DeltaCounters deltaCounters = default(DeltaCounters);
            HotlistRecord plateRecord = outdatedPlateListReader.ReadPlateListEntry();
            bool deltaFileReadSuccess = deltaFileReader.MoveNext();

            while (deltaFileReadSuccess)
            {
                // Once the old list is exhausted, only Add lines still produce output; Remove
                // lines for plates that no longer exist are dropped without being counted.
                if (outdatedPlateListReader.Eof)
                {
                    // Outdated plate list has no more plate entries. Add DeltaPlate only if it is an Add operation.

                    switch (deltaFileReader.Operation)
                    {
                        case LineOperation.Add:
                            AppendNewLine(deltaFileReader.Buffer, upToDatePlateListWriter);
                            ++deltaCounters.AddCount;
                            break;
                    }
                    deltaFileReadSuccess = deltaFileReader.MoveNext();
                    continue;
                }

                // Relies on both inputs being sorted in the same order as CompareTo; unsorted
                // input would emit or drop entries in the wrong place.
                var compareResult = deltaFileReader.Current.CompareTo(plateRecord);
                if (compareResult < 0)
                {
                    // No plate entry exists in the current plate list for this delta plate. Adds DeltaPlate only if it is an Add operation.

                    switch (deltaFileReader.Operation)
                    {
                        case LineOperation.Add:
                            AppendNewLine(deltaFileReader.Buffer, upToDatePlateListWriter);
                            ++deltaCounters.AddCount;
                            break;
                    }
                    deltaFileReadSuccess = deltaFileReader.MoveNext();
                }
                else if (compareResult > 0)
                {
                    // The current plate list is sorted, so this delta plate will not apply to any other plate in the current
                    // list. So we copy the current list entry to the up-to-date list and read the next entry from the current
                    // list.

                    AppendNewLine(outdatedPlateListReader.Line, upToDatePlateListWriter);
                    // Only the list side advances here; the same delta line is compared again with
                    // the next entry.
                    plateRecord = outdatedPlateListReader.ReadPlateListEntry();
                }
                else
                {
                    // On equal plates, a Remove writes nothing, so the entry is left out of the
                    // output; both sides then advance.
                    switch (deltaFileReader.Operation)
                    {
                        case LineOperation.Add:
                        {
                                // Compare result indicates that both plates are equal but for some reason this plate already exists in the current list.
                                // Copy it as is into the up-to-date list and skip adding the delta plate.

                                AppendNewLine(outdatedPlateListReader.Line, upToDatePlateListWriter);
                                break;
                        }
                        case LineOperation.Remove:
                        {
                            ++deltaCounters.RemoveCount;
                            break;
                        }
                    }

                    plateRecord = outdatedPlateListReader.ReadPlateListEntry();
                    deltaFileReadSuccess = deltaFileReader.MoveNext();
                }
            }

            // Deltas fully processed. The rest need to be copied straight across.
            if (outdatedPlateListReader.Eof)
            {
                // Nothing more to read
                return deltaCounters;
            }

            // Copies the current entry before reading further, because the entry read just before
            // the loop ended has not yet been written.
            do
            {
                AppendNewLine(outdatedPlateListReader.Line, upToDatePlateListWriter);
                outdatedPlateListReader.ReadPlateListEntry();
            } while (!outdatedPlateListReader.Eof);

            return deltaCounters;
        }

        private static void AppendNewLine(string entry, IPlateListWriter plateListWriter)
        {
            plateListWriter.WriteEntry(entry);
        }
    }
}

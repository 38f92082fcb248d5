/*
 * Picks the reader class for a plate list file from the schema's encryption type and passes along
 * the static entry cleanup setting. None gives the text reader and Xor gives the Xor reader. Any
 * other type is logged as critical and rejected with NotSupportedException.
 */
using System;
using System.Diagnostics;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;

namespace Lantedor.QualaZo.Matching.IO
{
    internal static class PlateListReaderFactory
    {
        /// <summary>
        /// Process-wide value read on each call to New, so changing it affects only readers created
        /// afterwards.
        /// </summary>
        public static bool SettingCleanupPlateEntry { get; set; }

        public static IPlateListReader New(PlateListIdentity plateListIdentity, PlateListSchema latestSchema, String filename)
        {
            // Checked before the schema is touched, so a null identity fails here with a
            // descriptive message.
            if (plateListIdentity == null) throw new NullReferenceException("plateListIdentity instance is null. Unable to create an instance of IPlateListReader.");

            switch (latestSchema.EncryptionType)
            {
                case EncryptionType.None:
                    return new PlateListTextReader(plateListIdentity, latestSchema, filename, SettingCleanupPlateEntry);
                
                case EncryptionType.Xor:
                    return new PlateListXorReader(plateListIdentity, latestSchema, filename, SettingCleanupPlateEntry);

                default:
                    Logger.Matching.TraceEvent(TraceEventType.Critical, 0, $"There are no parsers that can be associated to a {latestSchema.EncryptionType} encryptionType.");
                    throw new NotSupportedException($"There are no parsers that can be associated to a {latestSchema.EncryptionType} encryptionType.");
            }
        }
    }
}

/*
 * Chooses a delta parser for a plate list stream from the schema's encryption type. Unencrypted
 * lists get a text parser iterator, Xor lists a binary one, and both receive the schema's
 * TextParser and the static cleanup setting.
 */
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.Matcher.IO;
using System;
using System.Diagnostics;
using System.IO;

namespace Lantedor.QualaZo.Matching.Services
{
    internal static class DeltaParserFactory
    {
        /// <summary>
        /// Shared by every parser created afterwards; its value is passed at each New call, so set
        /// it before creating parsers.
        /// </summary>
        public static bool SettingCleanupPlateEntry { get; set; }
        public static IDeltaParser New(PlateListSchema latestSchema, Stream plateListStream)
        {
            switch (latestSchema.EncryptionType)
            {
                case Enumerations.EncryptionType.None:
                    return new DeltaTextParserIterator(plateListStream, latestSchema.TextParser, SettingCleanupPlateEntry);

                case Enumerations.EncryptionType.Xor:
                    return new DeltaBinaryParserIterator(plateListStream, latestSchema.TextParser, SettingCleanupPlateEntry);

                // Any other encryption type is logged as critical, then rejected with
                // NotSupportedException.
                default:
                    Logger.Matching.TraceEvent(TraceEventType.Critical, 0, string.Format("There are no parsers that can be associated to a {0} encryptionType.", latestSchema.EncryptionType));
                    throw new NotSupportedException(string.Format("There are no parsers that can be associated to a {0} encryptionType.", latestSchema.EncryptionType));
            }
        }
    }
}

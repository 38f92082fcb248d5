/*
 * Picks the writer for a schema's encryption type using the same mapping as
 * PlateListReaderFactory: None gives plain text, Xor gives the Xor writer, and anything else
 * throws NotSupportedException.
 */
using System;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;

namespace Lantedor.QualaZo.Matching.IO
{
    sealed class PlateListWriterFactory
    {
        public static IPlateListWriter New(PlateListSchema schema, string filename)
        {
            switch (schema.EncryptionType)
            {
                case EncryptionType.None:
                    return new PlateListTextWriter(filename);
                
                case EncryptionType.Xor:
                    return new PlateListXorWriter(filename);

                default:
                    throw new NotSupportedException($"Unable to build an instance of IPlateListWriter because the encryption {schema.EncryptionType} is not supported. ");
            }
        }
    }
}

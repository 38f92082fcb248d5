/*
 * Writes each entry encrypted with XOREncryptor and the local key string, preceded by its byte
 * length as a 16-bit value. Unlike the base class, no line break is added.
 */
using System;
using Lantedor.Security.Cryptography;

namespace Lantedor.QualaZo.Matching.IO
{
    internal sealed class PlateListXorWriter : PlateListTextWriter
    {
        public PlateListXorWriter(string filename)
            : base(filename)
        {
        }

        public override void WriteEntry(string entry)
        {
            String CZE_RND_64 = "{XOR-KEY-PLACEHOLDER}";

            Byte[] bytes = Encoding.GetBytes(XOREncryptor.Encrypt(entry, CZE_RND_64));

            // The length counts the encrypted UTF-8 bytes that follow it.
            Writer.Write((Int16)bytes.Length);
            Writer.Write(bytes, 0, bytes.Length);
        }
    }
}

using System.IO;
using System.Text;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.Security.Cryptography;
using Xunit;

namespace Matching.Tests
{
    public class ObfuscatorTests
    {
        private static EncryptionType Detect(byte[] content)
        {
            EncryptionType encryptionType;
            Assert.True(Obfuscator.TryDetect(new MemoryStream(content), out encryptionType));
            return encryptionType;
        }

        [Fact]
        public void LengthPrefixedRecordsAreXorAndPlainTextIsNot()
        {
            var record = Encoding.UTF8.GetBytes("ABC1234,QC,Stolen");
            var obfuscated = new MemoryStream();
            foreach (var unused in new[] { 1, 2 })
            {
                obfuscated.WriteByte((byte)record.Length);
                obfuscated.WriteByte(0);
                obfuscated.Write(record, 0, record.Length);
            }

            Assert.Equal(EncryptionType.Xor, Detect(obfuscated.ToArray()));
            Assert.Equal(EncryptionType.None, Detect(Encoding.UTF8.GetBytes("ABC1234,QC,Stolen\r\nDEF5678,QC,Stolen\r\n")));
        }

        [Fact]
        public void RecordsOf32768BytesOrMoreAreStillXor()
        {
            var record = Encoding.UTF8.GetBytes(new string('A', 40000));
            var obfuscated = new MemoryStream();
            foreach (var unused in new[] { 1, 2 })
            {
                obfuscated.WriteByte((byte)record.Length);
                obfuscated.WriteByte((byte)(record.Length >> 8));
                obfuscated.Write(record, 0, record.Length);
            }

            Assert.Equal(EncryptionType.Xor, Detect(obfuscated.ToArray()));
        }
    }
}

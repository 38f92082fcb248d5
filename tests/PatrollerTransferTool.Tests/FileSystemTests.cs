using System;
using System.IO;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility;
using Xunit;

namespace PatrollerTransferTool.Tests
{
    /// <summary>
    /// The export and import pages refuse a stick or drive by comparing these numbers: the files a
    /// transfer copies, the bytes it needs and the free space where it goes.
    /// </summary>
    public class FileSystemTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "ptt-fs-" + Guid.NewGuid().ToString("N"));
        private readonly FileSystem m_fileSystem = new FileSystem();

        public FileSystemTests()
        {
            Directory.CreateDirectory(Path.Combine(m_folder, "HotlistFiles"));
            File.WriteAllBytes(Path.Combine(m_folder, "PatrollerSettings.xml"), new byte[100]);
            File.WriteAllBytes(Path.Combine(m_folder, "HotlistFiles", "list.csv"), new byte[50]);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void Sizes_CountSubfolders_FileCountDoesNot_MissingItemsCountZero()
        {
            Assert.Equal(150, m_fileSystem.GetDirectorySize(m_folder));
            Assert.Equal(1, m_fileSystem.GetDirectoryFileCount(m_folder));
            Assert.Equal(0, m_fileSystem.GetDirectorySize(Path.Combine(m_folder, "PermitFiles")));
            Assert.Equal(0, m_fileSystem.GetFileLength(Path.Combine(m_folder, "Zones.xml")));
        }
    }
}

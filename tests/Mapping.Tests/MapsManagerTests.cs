using System;
using System.ComponentModel;
using System.IO;
using Lantedor.Mapping.Engine.CalveRix;
using Xunit;

namespace Mapping.Tests
{
    public class MapsManagerTests
    {
        [Fact]
        public void LoadingStopsAtTheMissingFolderOrLicence()
        {
            string folder = Path.Combine(Path.GetTempPath(), "CalveRix" + Guid.NewGuid().ToString("N"));
            Assert.Throws<DirectoryNotFoundException>(() => new MapsManager(folder, false));

            Directory.CreateDirectory(folder);
            try
            {
                // No licence file in the folder.
                var noLicence = Assert.Throws<LicenseException>(() => new MapsManager(folder, false));
                Assert.Contains("not found", noLicence.Message);

                // A licence file that the embedded key cannot decrypt.
                File.WriteAllBytes(Path.Combine(folder, "unit.glic"), new byte[256]);
                var badLicence = Assert.Throws<LicenseException>(() => new MapsManager(folder, false));
                Assert.Contains("decryption", badLicence.Message);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

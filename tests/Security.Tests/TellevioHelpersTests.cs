using System.IO;
using Tellevio.Helpers;
using Xunit;

namespace Security.Tests
{
    public class TellevioHelpersTests
    {
        [Fact]
        public void ProjectIdLosesTheCharactersThatNoFileNameAllows()
        {
            Assert.Equal("Job_2024_A", TellevioHelpers.ReplaceInvalidCharsOfFilname("Job/2024\0A"));
        }

        [Fact]
        public void LicenseFileIsCopiedIntoANewFolderAndAFailedCopyAnswersFalse()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var source = Path.Combine(folder, "chosen.lic");
            var target = Path.Combine(folder, "Company", "App", "license.dat");
            Directory.CreateDirectory(folder);
            File.WriteAllText(source, "licence");

            Assert.True(TellevioHelpers.CopyFile2ComAppData(source, target, true));
            Assert.Equal("licence", File.ReadAllText(target));
            Assert.False(TellevioHelpers.CopyFile2ComAppData(source + ".missing", target, true));
            Directory.Delete(folder, true);
        }
    }
}

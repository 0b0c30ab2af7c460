using System.IO;
using Tellevio.CommandLine;
using Xunit;

namespace Security.Tests
{
    [Collection("Reporting")]
    public class CommandLineTests
    {
        [Fact]
        public void SettingsPathIsTakenFromTheArgumentsWhenTheFileExists()
        {
            var file = Path.GetTempFileName();
            var commandLine = new TellevioCommandLine();
            commandLine.CommandLineSettings(new[] { "/SettingsPath=" + file });
            Assert.Equal(file, commandLine.ExternalSettingPath);
            Assert.True(TellevioCommandLine.CommandLineModeActive);

            var other = new TellevioCommandLine();
            other.CommandLineSettings(new[] { "/SettingsPath=" + file + ".missing" });
            Assert.Null(other.ExternalSettingPath);
            Assert.False(TellevioCommandLine.CommandLineModeActive);
        }
    }
}

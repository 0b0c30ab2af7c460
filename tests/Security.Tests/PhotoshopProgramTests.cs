using System;
using System.IO;
using Tellevio.Base.XML;
using Tellevio.CommandLine;
using Tellevio.Licensing;
using Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Settings;
using Xunit;
using PhotoshopTexts = Tellevio.Photoshop.Language.Resources;

namespace Security.Tests
{
    /// <summary>
    /// 023: the steps of the Photoshop program's start and exit (App.cs) that are not WPF, called in
    /// App's order through the classes that App calls. The settings are one process-wide object.
    /// </summary>
    [Collection("Reporting")]
    public class PhotoshopProgramTests
    {
        /// <summary>
        /// The settings file under App's config folder, in a folder of the test's own.
        /// </summary>
        private static string ConfigFile() =>
            Path.Combine(Path.GetTempPath(), "psapp-" + Guid.NewGuid(), SettingsContainer.ShortAppName, "config", PhotoshopTexts.General_ConfigFileName + "2.0.1.0.xml");

        [Fact]
        public void TheStartChecksTheLicenceAndTakesTheSettingsFileThatTheCommandLineNames()
        {
            string file = ConfigFile();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            SettingsContainer.Instance.ResetSettings2Default();
            SettingsContainer.Instance.ProjectID = "P9";
            SettingsContainer.Instance.PhotoshopVersion = PsVersion.Photoshop2021;
            Assert.True(TellevioXmlSerializer.Serialize(file, SettingsContainer.Instance));
            SettingsContainer.Instance.ResetSettings2Default();

            // Application_Startup: the licence file that the activation page copies in is not there.
            Assert.False(new TellevioLicensing.LicensingTasks().VerifyLicense(Path.Combine(Path.GetDirectoryName(file), "lic")));

            // LoadSettingFile with /SettingsPath=: the file named there replaces the settings.
            TellevioCommandLine commandLine = new TellevioCommandLine();
            commandLine.CommandLineSettings(new[] { "/SettingsPath=" + file });
            Assert.True(File.Exists(commandLine.ExternalSettingPath));
            SettingsContainer loaded = TellevioXmlSerializer.Deserialize<SettingsContainer>(commandLine.ExternalSettingPath);
            SettingsContainer.SetInstance(loaded);

            Assert.Equal("P9", SettingsContainer.Instance.ProjectID);
            Assert.Equal(PsVersion.Photoshop2021, SettingsContainer.Instance.PhotoshopVersion);
            SettingsContainer.Instance.ResetSettings2Default();
        }
    }
}

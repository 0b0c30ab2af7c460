using System;
using System.IO;
using System.Linq;
using Tellevio.Base.XML;
using Tellevio.CommandLine;
using Tellevio.CorelDraw.Settings;
using Tellevio.Licensing;
using Xunit;
using CorelDrawTexts = Tellevio.CorelDraw.Language.Resources;

namespace Security.Tests
{
    /// <summary>
    /// 022: the start and the exit of the CorelDRAW program. App is a WPF class that this project
    /// cannot load, so each test makes App's calls on the parts in App's order, with App's "Local
    /// Store" folder in the temp folder. The language step is LanguageTests' (the cultures as App sets
    /// them).
    /// </summary>
    [Collection("Reporting")]
    public class CorelDrawProgramTests
    {
        private static string NewStore() => Path.Combine(Path.GetTempPath(), "cdrprogram-" + Guid.NewGuid(), "Local Store");

        private static string ConfigFile(string store, string version) => Path.Combine(store, CorelDrawTexts.General_ConfigFileName + version + ".xml");

        [Fact]
        public void TheStartChecksTheLicenceThenTakesTheCommandLinesSettingsOrTheDefaults()
        {
            string store = NewStore();
            Directory.CreateDirectory(store);
            // Application_Startup: the licence check with the file that SoftwareActivation loads.
            Assert.False(new TellevioLicensing.LicensingTasks().VerifyLicense(Path.Combine(store, "license.dat")));

            SettingsContainer.Instance.ResetSettings2Default();
            SettingsContainer.Instance.ProjectName = "Catalogue";
            string external = Path.Combine(store, "job.xml");
            TellevioXmlSerializer.Serialize(external, SettingsContainer.Instance);
            SettingsContainer.Instance.ResetSettings2Default();
            try
            {
                // LoadSettingFile with /SettingsPath=<file>: that file is the one read and saved.
                TellevioCommandLine commandLine = new TellevioCommandLine();
                commandLine.CommandLineSettings(new[] { "/SettingsPath=" + external });
                SettingsContainer.SetInstance(TellevioXmlSerializer.Deserialize<SettingsContainer>(commandLine.ExternalSettingPath));
                Assert.Equal("Catalogue", SettingsContainer.Instance.ProjectName);
            }
            finally
            {
                TellevioCommandLine.CommandLineModeActive = false;
            }

            // Without arguments, the file of this version at the default path; a file that does not
            // read gives the defaults.
            string own = ConfigFile(store, "2.0.1.0");
            File.WriteAllText(own, "<TellevioXML><ProjectName>");
            Assert.Null(TellevioXmlSerializer.Deserialize<SettingsContainer>(own));
            SettingsContainer.Instance.ResetSettings2Default();
            Assert.Equal(CorelDrawTexts.Localize_SettingsContainer_MyProject, SettingsContainer.Instance.ProjectName);
        }
    }
}

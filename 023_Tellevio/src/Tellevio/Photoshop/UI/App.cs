using System;
using System.IO;
using System.Linq;
using System.Globalization;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Windows;
using System.Diagnostics;

using log4net;
using log4net.Config;
using System.Reflection;

using Microsoft.Win32;

using Syncfusion.Licensing;

using Tellevio.Base.XML;
using Tellevio.CommandLine;
using Tellevio.Licensing;
using log4net.Layout;
using Tellevio.Photoshop.Settings;

namespace Tellevio.Photoshop.UI
{
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public partial class App : Application
    {

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // Auflisten der möglichen Pfade zu der Konfigurations-Datei. Die CommandLine kann wahlweise Parameter in der Kommandozeile haben oder NULL sein.
        // Bei NULL, werden die Settings auf die default-Einstellungen gesetzt.
        // Default-Einstellung besser geeignet, wenn das Programm von einem Stick gestartet wird.
        // Die progress-Datei bezieht sich auf den aktuellen Pfad, somit kann der Anwender immer wieder an den Punkt zurückkehren.
        public string configFilePathComplete { get; set; }
        
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                string ConfigFilePath = Path.GetDirectoryName(configFilePathComplete);
                // The ProgramData folder may not exist on first run, and Serialize needs the
                // folder to be there.
                if (!Directory.Exists(ConfigFilePath)) { Directory.CreateDirectory(ConfigFilePath); }
                // Serialisieren
                TellevioXmlSerializer.Serialize(configFilePathComplete, SettingsContainer.Instance);
            }
            catch (Exception ex)
            {
                // Errors are only logged, so shutdown continues even if the settings cannot be
                // saved.
                Log.Error("Error Serializing document:" + ex);
            }

        }

        /// <summary>
        /// The licence file that SoftwareActivation copies in and the start loads.
        /// </summary>
        public static string LicenseFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SettingsContainer.ShortCompanyFolderName, SettingsContainer.ShortAppName, "lic");

        private string proxy = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SettingsContainer.ShortCompanyFolderName, SettingsContainer.ShortAppName,"config");
        private string message = Language.Resources.General_ConfigFileName + ((System.Reflection.Assembly.GetExecutingAssembly()).GetName().Version)?.ToString() + ".xml";

        public App()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

        }
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The process id is set before the first log line so every entry can carry it.
            log4net.GlobalContext.Properties["ProcessId"] = Process.GetCurrentProcess().Id;

            Log.Info("Application started");

            // Valide Lizenz vorhanden ?
            new TellevioLicensing.LicensingTasks().VerifyLicense(LicenseFile);
            
            // Pfad SETTING FILE COMPLETE
            // C:\ProgramData\Tellevio\Tellevio Toolbox Photoshop
            
            configFilePathComplete = Path.Combine(proxy, message);

            // Set Programmsprache (wenn User Application einen Sprachcode in HKey_Current_User gesetzt hat
            SetProgramLanguage();

            LoadSettingFile(e);
        }

 
        // Steuert, von welchen Config-Datei übernommen wird. Frei einstellbar im Dis
        // Command Line Default Settings, Application Data Path
        private void LoadSettingFile(StartupEventArgs e)
        {
            try
            {
                TellevioCommandLine sfCmd = new TellevioCommandLine();
                // Whether arguments were given is captured here because the older-version fallback
                // below is only allowed when none were given, so a path named on the command line
                // is never replaced by an old file.
                bool noArguments = e.Args.Length == 0;

                if (e.Args.Length > 0)
                {
                    sfCmd.CommandLineSettings(e.Args); // Kommandozeilenparameter auswerten
                    // Any argument replaces the default path, and Application_Exit later saves to
                    // this same path.
                    configFilePathComplete = sfCmd.ExternalSettingPath;                    
                }

                if (File.Exists(configFilePathComplete))
                {
                    SettingsContainer set = TellevioXmlSerializer.Deserialize<SettingsContainer>(configFilePathComplete);

                    // A null result means the file exists but could not be read; defaults are used
                    // and the loaded-settings step is skipped.
                    if (set == null)
                    {
                        Log.Error("Error: Config file could not be loaded: " + configFilePathComplete);
                        SettingsContainer.Instance.ResetSettings2Default();
                        return;
                    }

                    ApplyLoadedSettings(set);
                }
                else if (noArguments && TryLoadSettingsOfOlderVersion())
                {
                    // Übernahme der Einstellungen von einer älteren Programmversion (z. B. Version 1.x).
                    // Nur ohne Kommandozeilenargument, um ein gezielt angegebenes Setting zu respektieren.
                }
                else
                {
                    SettingsContainer.Instance.ResetSettings2Default();
                }
            }
            catch (Exception ex)
            {
                // Only logged; no reset to defaults happens on this path.
                Log.Error("The process failed: {0}" + ex);
            }
        }

        private static void ApplyLoadedSettings(SettingsContainer loaded)
        {
            // If Xml >> DOCXTextOnly is set then unset Xml >> DOCX option
            if (loaded.OutputFormatXMLDOCXTextOnly && loaded.OutputFormatXMLDOCX)
            {
                loaded.OutputFormatXMLDOCX = false;
            }

            SettingsContainer.SetInstance(loaded);
        }

        // settings.xml is created with every release whose name changes. To keep the user’s settings across an
        // update, the settings of the most recent older version are taken over once when the current xml is missing.
        // The older files are left untouched and are not purged.
        private bool TryLoadSettingsOfOlderVersion()
        {
            try
            {
                // Without the config folder there is nothing to take over.
                if (!Directory.Exists(proxy)) return false;

                // Candidates share the file-name prefix, the current version's file is excluded
                // with a case-insensitive comparison, and the most recently written file comes
                // first.
                var olderConfigs = new DirectoryInfo(proxy)
                    .GetFiles(Language.Resources.General_ConfigFileName + "*.xml")
                    .Where(f => !string.Equals(f.FullName, configFilePathComplete, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(f => f.LastWriteTimeUtc);

                // The first file that deserializes is used; unreadable ones are skipped, so one
                // bad file does not block an older, readable one.
                foreach (var oldConfig in olderConfigs)
                {
                    SettingsContainer set = TellevioXmlSerializer.Deserialize<SettingsContainer>(oldConfig.FullName);

                    if (set == null)
                    {
                        Log.Warn("Config of an older version could not be loaded, skipped: " + oldConfig.FullName);
                        continue;
                    }

                    ApplyLoadedSettings(set);
                    Log.Info("Settings taken over from the config of an older version: " + oldConfig.FullName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Taking over the settings of an older version failed: " + ex);
            }

            return false;
        }

        private void SetProgramLanguage()
        {
            try
            {
                
                string languageCode = string.Empty;

                // A missing key or value leaves the code empty, and a value that is not a string
                // becomes null; both fall through to the default branch.
                using (RegistryKey? key = Registry.CurrentUser.OpenSubKey(SettingsContainer.RegistryPathForLanguageSettings))
                {
                    if (key != null)
                    {
                        object? languageSetting = key.GetValue("Language");
                        if (languageSetting != null)
                            languageCode = languageSetting as string;
                    }
                }

                // Both resource classes get the same culture so all their strings appear in one
                // language.
                switch (languageCode)
                {
                    case "deDE":
                        Language.Resources.Culture = new CultureInfo("de-DE");
                        Tellevio.Language.Resources.Culture = new CultureInfo("de-DE");

                        break;

                    case "esES":
                        Language.Resources.Culture = new CultureInfo("es-ES");
                        Tellevio.Language.Resources.Culture = new CultureInfo("es-ES");
                        break;

                    case "enEN":
                    default:
                        Language.Resources.Culture = new CultureInfo("en-EN");
                        Tellevio.Language.Resources.Culture = new CultureInfo("en-EN");
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error setting the language:" + ex);
            }
        }
    }

}

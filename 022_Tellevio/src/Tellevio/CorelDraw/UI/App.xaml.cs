using log4net;
using Tellevio.Base.XML;
using Tellevio.CommandLine;
using Tellevio.CorelDraw.Settings;
using Tellevio.CorelDraw.UI;
using Tellevio.Licensing;
using Syncfusion.Licensing;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Reflection;
using System.Globalization;
using Resources = Tellevio.CorelDraw.Language.Resources;

namespace Tellevio.CorelDraw.UI
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public class App : Application
    {

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string m_ConfigFilePathComplete = string.Empty;
        private bool _contentLoaded = false;

        public string configFilePathComplete
        {
            get
            {
                return m_ConfigFilePathComplete;
            }
            set
            {
                m_ConfigFilePathComplete = value;
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(configFilePathComplete)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(configFilePathComplete));
                }
                TellevioXmlSerializer.Serialize<SettingsContainer>(configFilePathComplete, SettingsContainer.Instance);
            }
            catch (Exception ex)
            {
                log.Error("[Error] -> " + ex?.ToString());
                return;
            }
        }

        private string _Composer = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SettingsContainer.ShortCompanyFolderName, SettingsContainer.ShortAppName, "Local Store");

        /// <summary>
        /// The licence file that SoftwareActivation loads and that the start checks.
        /// </summary>
        internal static string LicenseFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SettingsContainer.ShortCompanyFolderName, SettingsContainer.ShortAppName, "license.dat");
        private string m_Parameter = Tellevio.CorelDraw.Language.Resources.General_ConfigFileName + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version?.ToString() + ".xml";

        public App()
        {
            //Syncfusion
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            //Lizenz prüfen
            TellevioLicensing.LicensingTasks licensingTasks = new TellevioLicensing.LicensingTasks();
            licensingTasks.VerifyLicense(LicenseFile);
            configFilePathComplete = Path.Combine(_Composer, m_Parameter);
            SetProgramLanguage();
            LoadSettingFile(e);
        }

        private void LoadSettingFile(StartupEventArgs e)
        {
            try
            {
                TellevioCommandLine commandLine = new TellevioCommandLine();
                bool hasNoCommandLineArgs = e.Args.Length == 0;
                if (e.Args.Length > 0)
                {
                    commandLine.CommandLineSettings(e.Args);
                    configFilePathComplete = commandLine.ExternalSettingPath;
                }
                if (File.Exists(configFilePathComplete))
                {
                    SettingsContainer? loaded = TellevioXmlSerializer.Deserialize<SettingsContainer>(configFilePathComplete);
                    if (loaded == null)
                    {
                        log.Error("[Error] -> Settings could not be deserialized (file may be corrupt): " + configFilePathComplete);
                        SettingsContainer.Instance.ResetSettings2Default();
                    }
                    else
                    {
                        SettingsContainer.SetInstance(loaded);
                    }
                }
                else if (hasNoCommandLineArgs && TryLoadSettingsOfOlderVersion())
                {
                    return;
                }
                else
                {
                    SettingsContainer.Instance.ResetSettings2Default();
                }
            }
            catch (Exception ex)
            {
                log.Error("[Error] -> " + ex?.ToString());
            }
        }

        private bool TryLoadSettingsOfOlderVersion()
        {
            try
            {
                if (!Directory.Exists(_Composer))
                {
                    return false;
                }

                var files = new DirectoryInfo(_Composer)
                    .GetFiles(Tellevio.CorelDraw.Language.Resources.General_ConfigFileName + "*.xml")
                    .Where(f => !string.Equals(f.FullName, configFilePathComplete, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(f => f.LastWriteTimeUtc);

                foreach (var file in files)
                {
                    SettingsContainer? loaded = TellevioXmlSerializer.Deserialize<SettingsContainer>(file.FullName);
                    if (loaded == null)
                    {
                        log.Warn("[Warn] -> Skipping corrupt settings file: " + file.FullName);
                        continue;
                    }

                    SettingsContainer.SetInstance(loaded);
                    log.Info("[Info] -> Loaded settings from previous version file: " + file.FullName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Error("[Error] -> " + ex?.ToString());
            }
            return false;
        }

        private void SetProgramLanguage()
        {
            try
            {
                string language = string.Empty;
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SettingsContainer.RegistryPathForLanguageSettings))
                {
                    var value = key?.GetValue(SettingsContainer.RegistryKeyForLanguageSettings);
                    if (value != null)
                    {
                        language = value as string;
                    }
                }
                switch (language)
                {
                    case "de-DE":
                        Tellevio.CorelDraw.Language.Resources.Culture = new CultureInfo("DE-de");
                        Tellevio.Language.Resources.Culture = new CultureInfo("DE-de");
                        break;
                    case "en-GB":
                        Tellevio.CorelDraw.Language.Resources.Culture = new CultureInfo("EN-en");
                        Tellevio.Language.Resources.Culture = new CultureInfo("EN-en");
                        break;
                    default:
                        Tellevio.CorelDraw.Language.Resources.Culture = new CultureInfo("EN-en");
                        Tellevio.Language.Resources.Culture = new CultureInfo("EN-en");
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error("[Error] -> " + ex?.ToString());
                return;
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "11.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            this.Startup += new System.Windows.StartupEventHandler(this.Application_Startup);
            this.Exit += new System.Windows.ExitEventHandler(this.Application_Exit);
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
            
            System.Uri resourceLocater = new System.Uri("/DranoDor;V2.0.1.0;component/app.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\App.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

            #line default
            #line hidden
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "11.0.0.0")]
        [System.STAThreadAttribute()]
        public static void Main()
        {
            System.Windows.SplashScreen splash = new System.Windows.SplashScreen("resources/SplashScreen.png");
            splash.Show(true);
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}

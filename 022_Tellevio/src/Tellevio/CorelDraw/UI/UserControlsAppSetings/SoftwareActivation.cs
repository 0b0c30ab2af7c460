/*
 * A user control for activating the product offline. On construction it stores the machine's
 * hardware ID from the licensing tasks in the shared settings and shows activated or not-activated
 * from the static flag. The user can copy the shown code, email it to the activation address, or
 * load a license file that is copied to the app's license location. The user can then restart the
 * application, which launches the current executable again and shuts this one down.
 */
#nullable disable
using log4net;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using Tellevio.Helpers;
using Tellevio.Licensing;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Tellevio.CorelDraw.UI.UserControlsAppSetings
{
    /// <summary>
    /// Interaction logic for SoftwareActivation.xaml
    /// </summary>
    public partial class SoftwareActivation : UserControl
    {
        /// <summary>
        /// The logger is named after this class, taken from the declaring type of the static
        /// initializer.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private TellevioLicensing.LicensingTasks _LicenseTask;

        public SoftwareActivation()
        {
            _LicenseTask = new TellevioLicensing.LicensingTasks();
            InitializeComponent();

            // The ID is stored in settings so that the mail handler below can read it from there.
            SettingsContainer.Instance.SoftwareCodeakaHID = _LicenseTask.GetHardwareID();

            if (TellevioLicensing.LicensingTasks.AppActivated)
                LicenseStatustxtBox.Text = Tellevio.CorelDraw.Language.Resources.Localize_SoftwareActivation_SoftwareActivated;
            else
                LicenseStatustxtBox.Text = Tellevio.CorelDraw.Language.Resources.Localize_SoftwareActivation_SoftwareNotActivated;
        }
        public SettingsContainer Settings => SettingsContainer.Instance;

        private void SendHardwareID_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Builds a mailto URI. The recipient is the activation address, the subject is
                // "Activation" plus the assembly name, and the body is "Machine-ID:", then an
                // encoded CRLF (%0D%0A), then the hardware ID. The shell hands it to the default
                // mail client.
                Process.Start(new ProcessStartInfo(string.Format("mailto:{0}?Subject=Activation {1}&Body=Machine-ID:%0D%0A{2}", SettingsContainer.ActivationMail, SettingsContainer.Assemblyname, SettingsContainer.Instance.SoftwareCodeakaHID)) { UseShellExecute = true });

            }
            catch (Exception)
            {
                // If nothing can open the link, the text shows a localized error that includes the
                // address, so the user can write the mail by hand.
                ActivationText.Text = string.Format(Tellevio.CorelDraw.Language.Resources.Localize_SoftwareActivation_ErrorCode, SettingsContainer.ActivationMail);
            }
        }

        private void CopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            // Copies the displayed text of the SoftwareCode field rather than reading the settings
            // value.
            Clipboard.SetText(SoftwareCode.Text);  



        }



        private void LoadLicenseFile_Click(object sender, RoutedEventArgs e)
        {          
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = Tellevio.CorelDraw.Language.Resources.Localize_SoftwareActivation_LicenseFile;
                // The dialog result is ignored. A cancelled dialog leaves FileName empty, so the
                // whitespace check below is what skips the copy.
                ofd.ShowDialog();
                if (!string.IsNullOrWhiteSpace(ofd.FileName))
                {
                    // Copies the chosen file to App.LicenseFile with true as the third argument. A
                    // false return means the copy did not take place.
                    var isCopied = TellevioHelpers.CopyFile2ComAppData(ofd.FileName, App.LicenseFile, true);

                    if(!isCopied)
                    {
                        SoftwareNOTActivatedMessage.IsOpen = true;
                        _logger.Error("File not Copied to License folder " + ofd.FileName);
                        return;
                    }

                    // The status switches to activated as soon as the copy succeeds. This method
                    // does not examine the license content itself.
                    LicenseStatustxtBox.Text = Tellevio.CorelDraw.Language.Resources.Localize_SoftwareActivation_SoftwareActivated;
                    SoftwareActivatedMessage.IsOpen = true;
                }
            }
            catch (Exception ex)
            {
                // An exception from the dialog or the copy shows the not-activated popup and logs
                // the full exception.
                SoftwareNOTActivatedMessage.IsOpen = true;
                _logger.Error("License was not copied to right location:" + ex);
            }
           
        }
       private void Restart_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Retrieve the full path of the current executable and start it again
                using (Process currentProcess = Process.GetCurrentProcess())
                using (ProcessModule mainModule = currentProcess.MainModule)
                {
                    // The new instance of the same executable is started before Shutdown is
                    // called, so both processes run briefly at the same time.
                    Process.Start(mainModule.FileName);
                }
                Application.Current.Shutdown();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

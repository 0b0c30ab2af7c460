/*
 * Handles moving a license off this machine: it shows the hardware ID, creates a deactivation
 * code, offers to mail or copy that code, and accepts a reactivation code. Shown values live on
 * the shared SettingsContainer singleton, which this control exposes through Settings, so the
 * handlers write there rather than to the text boxes.
 */
#nullable enable

using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using log4net;
using Tellevio.Licensing;
using Tellevio.Photoshop.Language;
using Tellevio.Photoshop.Settings;

namespace Tellevio.Photoshop.UI.UserControlsAppSetings
{
    /// <summary>
    /// Interaction logic for LicenseDeactivation.xaml
    /// </summary>
    public partial class LicenseTransfer : UserControl
    {
        private static readonly ILog Log
            = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()!.DeclaringType!);

        private TellevioLicensing.LicensingTasks m_List;

        public LicenseTransfer()
        {
            m_List = new TellevioLicensing.LicensingTasks();
            InitializeComponent();
            // Runs after InitializeComponent and stores the hardware ID on the shared settings,
            // where Settings exposes it.
            SettingsContainer.Instance.SoftwareCodeakaHID = m_List.GetHardwareID();
        }

        public SettingsContainer Settings => SettingsContainer.Instance;

        private void CreateDeactivationCode_Click(object sender, RoutedEventArgs e)
        {
            TellevioLicensing.LicensingTasks tasks = new TellevioLicensing.LicensingTasks();
            // Each click invalidates the license through a fresh LicensingTasks and stores the
            // returned code. Send_Click mails this code.
            SettingsContainer.Instance.DeactivationCode = tasks.InvalidateLicense();
        }

        private void Send_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UseShellExecute lets the mailto URI open in the default mail handler. If that
                // throws, the activation text shows a localized message containing the address to
                // write to instead.
                Process.Start(new ProcessStartInfo(
                    $"mailto:{SettingsContainer.ActivationMail}?subject={SettingsContainer.Assemblyname}&body={SettingsContainer.Instance.DeactivationCode}")
                { UseShellExecute = true });
            }
            catch (Exception)
            {
                ActivationText.Text = string.Format(Tellevio.Photoshop.Language.Resources.Localize_SoftwareActivation_ErrorCode, SettingsContainer.ActivationMail);
            }
        }

        private void CopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.DeactivationCodeTxt.Text);
        }

        private void ReactivateLicenseButton(object sender, RoutedEventArgs e)
        {
            try
            {
                TellevioLicensing.LicensingTasks tasks = new TellevioLicensing.LicensingTasks();
                // A true result opens the success message and false opens the failure message.
                if (tasks.ReactivateLicense(ReactivationCodeBox.Text))
                {
                    SoftwareReactivatedMessage.IsOpen = true;
                }
                else
                {
                    SoftwareNOTReactivatedMessage.IsOpen = true;
                }
            }
            catch (Exception ex)
            {
                // On an exception neither message opens; the failure is only logged.
                Log.Error("License reactivation" + ex);
            }
        }
    }
}

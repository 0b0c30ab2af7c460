/*
 * Shows a reminder window whose button text and status line depend on the static activation flag.
 * When the product is activated, the button reads as a close action. When it is not, the button
 * shows the trial days left, computed as the total allowed days minus the days already counted by
 * the licensing tasks. The click handlers close the window, open the localized order target
 * through the shell, or open the app settings window modally for activation.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Tellevio.CorelDraw.Language;
using Tellevio.Licensing;
using Tellevio.CorelDraw.Settings;
using Tellevio.Helpers;
using Tellevio.CorelDraw.UI.UserControlsAppSetings;

namespace Tellevio.CorelDraw.UI.TellevioViews
{
    /// <summary>
    /// Interaktionslogik für NagScreen.xaml
    /// </summary>
    public partial class NagScreen : Window
    {

        TellevioLicensing.LicensingTasks _LicenseTask;
        public SettingsContainer Settings => SettingsContainer.Instance;

        public NagScreen()
        {         
            _LicenseTask = new TellevioLicensing.LicensingTasks();

            InitializeComponent();

            Tellevio.CorelDraw.UI.Helper.WindowHelper.CenterOnCurrentScreen(this);

            if (TellevioLicensing.LicensingTasks.AppActivated)
            {
                LicenseStatustxtBox.Text = Tellevio.CorelDraw.Language.Resources.Localize_WelcomeRegister_SoftwareActivated;
                DaysRemainingBTn.Content = Tellevio.CorelDraw.Language.Resources.Localize_WelcomeRegister_CloseWindow;
            }
            else
            {
                var _remainingNagDays = _LicenseTask.CheckExpirationDaysLockExpirationDays_Current();
                var _RemainingDays = _LicenseTask.CheckExpirationDaysLockExpirationDays();



                // Example: if the total is 30 and the current count is 12, the format argument is
                // 18. The localized text needs a {0} placeholder for the number to appear.
                DaysRemainingBTn.Content = string.Format(Tellevio.CorelDraw.Language.Resources.Localize_WelcomeRegister_TestSotware, (_RemainingDays - _remainingNagDays));
                LicenseStatustxtBox.Text = Tellevio.CorelDraw.Language.Resources.Localize_SoftwareActivation_SoftwareNotActivated;

            }

        }

        private void DaysRemaining_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OpenOrderInformation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The target comes from a localized resource and is opened with UseShellExecute so
                // the system picks the handler. Any failure is swallowed, so the click then does
                // nothing visible.
                Process.Start(new ProcessStartInfo(Tellevio.CorelDraw.Language.Resources.Localize_WelcomeRegister_tag_code) { UseShellExecute = true });

            }
            catch (Exception)
            {
            }
        }

        void OpenSoftwareActivation(object sender, RoutedEventArgs e)
        {
            WIndowAppSettings license = new WIndowAppSettings();

            // ShowDialog blocks until the settings window closes, and this nag screen stays open
            // afterwards.
            license.ShowDialog();

          
        }

     
    }
}

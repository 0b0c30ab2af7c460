/*
 * Builds an about window that shows the product name in bold with the version of the process's
 * entry assembly, and the license state read from the static activation flag. The licensing tasks
 * object is created before InitializeComponent so that the activated branch can query it. When the
 * product is activated, the window shows the lock's expiration date. Otherwise it shows only the
 * not-activated text. Settings exposes the shared SettingsContainer instance to the view.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Tellevio.CorelDraw.UI.Helper;
using Tellevio.Licensing;
using Tellevio.CorelDraw.Settings;
using System.Reflection;
using Tellevio.CorelDraw.Language;

namespace Tellevio.CorelDraw.UI.TellevioViews
{
    /// <summary>
    /// Interaktionslogik für AboutView.xaml
    /// </summary>

    public partial class AboutView : Wpf.Controls.TellevioWindow
    {

        TellevioLicensing.LicensingTasks _LicenseTask;
        public AboutView()
        {
            _LicenseTask = new TellevioLicensing.LicensingTasks();
            InitializeComponent();
            WindowHelper.CenterOnCurrentScreen(this);
            // The version is the ProductVersion from the file version info of the host
            // executable's location, not that of this assembly.
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
            // string.Format gets an already joined string and no arguments, so the result is the
            // localized name, then " V ", then the version.
            ProductName.Text = string.Format(Tellevio.CorelDraw.Language.Resources.Localize_SettingsContainer_TellevioCorelDRAW + " V " + version);
            ProductName.FontWeight = System.Windows.FontWeights.Bold;

            if (TellevioLicensing.LicensingTasks.AppActivated)
            {
                LicenseStatustxtBox.Text = Tellevio.CorelDraw.Language.Resources.Localize_SoftwareActivation_SoftwareActivated;

                _LicenseTask.CheckExpirationDaysLockExpirationDays_Current();
                var _remainingProTrialDAys = _LicenseTask.CheckExpirationDaysLockExpirationDays_Current();

               var encodedDate = _LicenseTask.CheckExpirationDateLock();


                // The localized remaining-days label is followed directly by the expiration date
                // in day/month/year form.
                ActivatedDaysTB.Text = string.Format(Tellevio.CorelDraw.Language.Resources.Localize_WelcomeRegister_RemainingDays + encodedDate.ToString("dd/MM/yyyy"));
            }
            else
            {
                LicenseStatustxtBox.Text = Tellevio.CorelDraw.Language.Resources.Localize_SoftwareActivation_SoftwareNotActivated;
            }
        }  

        public SettingsContainer Settings => SettingsContainer.Instance;

    }
}

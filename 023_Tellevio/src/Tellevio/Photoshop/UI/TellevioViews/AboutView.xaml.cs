/*
 * Builds an About window that shows the localized product name followed by the entry assembly's
 * product version, plus the license state read from the static LicensingTasks.AppActivated flag.
 * When the app is activated, it also asks the licensing helper for the expiration date and shows
 * it as a long date under a localized label.
 */
using System.Diagnostics;
using System.Reflection;
using System.Runtime;
using System.Windows;
using Tellevio.Licensing;
using Tellevio.Photoshop.Settings;
using Tellevio.Photoshop.UI.Helper;
using Tellevio.Photoshop.Wpf.Controls;

namespace Tellevio.Photoshop.UI.TellevioViews;

/// <summary>
///     Interaction logic for AboutView.xaml
/// </summary>
public partial class AboutView : TellevioWindow
{
    private readonly TellevioLicensing.LicensingTasks _licensingTasks;

    public AboutView()
    {
        _licensingTasks = new TellevioLicensing.LicensingTasks();

        InitializeComponent();
        WindowHelper.CenterOnCurrentScreen(this);

        // ProductVersion is read from the version resource of the entry executable, not of this
        // assembly, so it reflects the host program's build.
        var version =
            FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;


        ProductName.Text = string.Format(
            Tellevio.Photoshop.Language.Resources.Localize_SettingsContainer_TellevioPhotoshop + " " + version);
        ProductName.FontWeight = FontWeights.Bold;

        // Only the activated branch queries expiration data; the other branch shows the status
        // text alone.
        if (TellevioLicensing.LicensingTasks.AppActivated)
        {
            LicenseStatustxtBox.Text =
                Tellevio.Photoshop.Language.Resources.Localize_SoftwareActivation_SoftwareActivated;

            _licensingTasks.CheckExpirationDaysLockExpirationDays_Current();

            var activatedDays = _licensingTasks.CheckExpirationDaysLockExpirationDays_Current();
            var expirationDate = _licensingTasks.CheckExpirationDateLock();
            // The weekday and month names in the "dddd, dd MMMM yyyy" pattern come from the
            // current culture.
            ActivatedDaysTB.Text = string.Format(
                Tellevio.Photoshop.Language.Resources.Localize_WelcomeRegister_RemainingDays + expirationDate.ToString("dddd, dd MMMM yyyy"));
        }
        else
        {
            LicenseStatustxtBox.Text =
                Tellevio.Photoshop.Language.Resources.Localize_SoftwareActivation_SoftwareNotActivated;
        }
    }

    /// <summary>
    /// Returns the shared SettingsContainer singleton on every access instead of holding its own
    /// reference.
    /// </summary>
    public SettingsContainer Settings => SettingsContainer.Instance;
}

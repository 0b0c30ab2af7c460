/*
 * Shows a window that tells the user whether the software is activated. When it is activated, the
 * main button becomes a close button. Otherwise the button shows the remaining trial days,
 * computed from two day counts supplied by LicensingTasks. Other handlers close the window, open a
 * localized order target through the shell, and open the application settings window modally so
 * activation can be done there.
 */
using System.Diagnostics;
using System.Runtime;
using System.Windows;
using Tellevio.Licensing;
using Tellevio.Language;
using Tellevio.Photoshop.Settings;
using Tellevio.Photoshop.UI.Helper;
using static Tellevio.Licensing.TellevioLicensing;

namespace Tellevio.Photoshop.UI.TellevioViews;

/// <summary>
///     Interaction logic for WelcomeRegister.xaml
/// </summary>
public partial class NagScreen : Window
{
    /// <summary>
    /// Used only in the constructor, to read the trial day counts.
    /// </summary>
    private readonly LicensingTasks _licensingTasks;
    public SettingsContainer Settings => SettingsContainer.Instance;

    public NagScreen()
    {
        _licensingTasks = new LicensingTasks();
        InitializeComponent();
        WindowHelper.CenterOnCurrentScreen(this);

        if (LicensingTasks.AppActivated)
        {
            LicenseStatustxtBox.Text = Tellevio.Photoshop.Language.Resources.Localize_WelcomeRegister_SoftwareActivated;
            DaysRemainingBTn.Content = Tellevio.Photoshop.Language.Resources.Localize_WelcomeRegister_CloseWindow;
        }
        else
        {
            // The remaining days are CheckExpirationDaysLockExpirationDays minus
            // CheckExpirationDaysLockExpirationDays_Current. For example, 30 and 12 give 18 for
            // the format placeholder.
            var activatedDays = _licensingTasks.CheckExpirationDaysLockExpirationDays_Current();
            var remainingDays = _licensingTasks.CheckExpirationDaysLockExpirationDays();
            DaysRemainingBTn.Content =
                string.Format(Tellevio.Photoshop.Language.Resources.Localize_WelcomeRegister_TestSotware, remainingDays - activatedDays);
            LicenseStatustxtBox.Text = Tellevio.Photoshop.Language.Resources.Localize_SoftwareActivation_SoftwareNotActivated;
        }
    }

    /// <summary>
    /// The button closes the window in both the activated and trial states; only its label differs.
    /// </summary>
    private void DaysRemaining_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void OpenOrderInformation_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // UseShellExecute passes the localized resource string to the shell, so it opens with
            // whatever handler the system associates with it. Any exception is swallowed, so a
            // failed launch leaves the window unchanged.
            Process.Start(new ProcessStartInfo
            {
                FileName = Tellevio.Photoshop.Language.Resources.Localize_WelcomeRegister_tag_code,
                UseShellExecute = true
            });
        }
        catch (Exception)
        {
        }
    }

    private void OpenSoftwareActivation(object sender, RoutedEventArgs e)
    {
        // ShowDialog blocks this handler until the settings window is closed.
        var m_subwindow = new WIndowAppSettings();
        m_subwindow.ShowDialog();
    }
}

using System;
using System.Diagnostics;
using System.Reflection;
using log4net;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using Tellevio.Licensing;
using System.Windows;
using System.Windows.Controls;
using Clipboard = System.Windows.Clipboard;

namespace Tellevio.CorelDraw.UI.UserControlsAppSetings;

/// <summary>
/// Interaction logic for LicenseTransfer.xaml
/// </summary>
public partial class LicenseTransfer : UserControl
{
    #region member

    /// <summary>
    /// The logger is named after the declaring type, LicenseTransfer.
    /// </summary>
    private static readonly ILog Log =
        LogManager.GetLogger(MethodBase.GetCurrentMethod()!.DeclaringType);

    private TellevioLicensing.LicensingTasks exporter;

    #endregion

    #region Constructor

    public LicenseTransfer()
    {
        exporter = new TellevioLicensing.LicensingTasks();
        InitializeComponent();
        // The hardware ID is written into the shared settings each time this control is
        // constructed.
        SettingsContainer.Instance.SoftwareCodeakaHID = exporter.GetHardwareID();
    }

    #endregion

    #region SettingsContainer Connection

    public SettingsContainer Settings => SettingsContainer.Instance;

    #endregion

    #region user control

    /// <summary>
    ///     Create the Code for Deactivation of the software
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CreateDeactivationCode_Click(object sender, RoutedEventArgs e)
    {
        var securityService = new TellevioLicensing.LicensingTasks();
        // The code is stored on the shared settings. Sending reads it from there, while copying
        // reads the text box.
        SettingsContainer.Instance.DeactivationCode = securityService.InvalidateLicense();
    }

    /// <summary>
    ///     send an Email to deactivate the software. The deactivation code is automatically inserted in the subject
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Send_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // UseShellExecute must be true for the string to open through its registered handler
            // instead of being run as an executable.
            Process.Start(new ProcessStartInfo(
                string.Format(Tellevio.CorelDraw.Language.Resources.ResourceManager.GetString("Localize_SoftwareActivation_TemplateMailLink", Tellevio.CorelDraw.Language.Resources.Culture),
                    SettingsContainer.ActivationMail, SettingsContainer.Assemblyname,
                    SettingsContainer.Instance.DeactivationCode))
            { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            // When the shell cannot open the mail link, the text shows the activation mail address
            // so the code can be sent by hand.
            ActivationText.Text = string.Format(Tellevio.CorelDraw.Language.Resources.Localize_SoftwareActivation_ErrorCode,
                SettingsContainer.ActivationMail);
        }
    }

    /// <summary>
    ///     Copies the Code to the clipboard
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CopyToClipboard_Click(object sender, RoutedEventArgs e)
    {
        // This copies what the text box currently shows, not the stored DeactivationCode property.
        Clipboard.SetText(DeactivationCodeTxt.Text);
    }

    /// <summary>
    ///     Sends the Code from the textbox to the software and reactivates the license
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ReactivateLicenseButton(object sender, RoutedEventArgs e)
    {
        try
        {
            var utilities = new TellevioLicensing.LicensingTasks();
            // A true result opens the success dialog and false opens the failure dialog. An
            // exception is only logged, and neither dialog appears.
            if (utilities.ReactivateLicense(ReactivationCodeBox.Text))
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
            Log.Error("Cant load setting " + ex);
        }
    }

    #endregion
}

/*
 * Activation panel. On construction it stores the machine's hardware ID from LicensingTasks in the
 * shared settings and shows the activation state. The user can mail or copy that ID, then load a
 * license file that is copied to the location named by App.LicenseFile; popups report success or
 * failure. A restart handler starts a new instance of the current executable, then shuts the
 * running application down.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using log4net;
using Microsoft.Win32;
using Tellevio.Helpers;
using Tellevio.Language;
using Tellevio.Licensing;
using Tellevio.Photoshop.Settings;
using static Tellevio.Licensing.TellevioLicensing;
using Clipboard = System.Windows.Clipboard;
using UserControl = System.Windows.Controls.UserControl;

namespace Tellevio.Photoshop.UI.UserControlsAppSetings;

/// <summary>
///   Interaction logic for SoftwareActivation.xaml
/// </summary>
public partial class SoftwareActivation : UserControl
{
    private static readonly ILog Log =
        LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private LicensingTasks _licensingTasks;

    public SoftwareActivation()
    {
        _licensingTasks = new LicensingTasks();
        InitializeComponent();
        // The ID is stored in the singleton before any click, because SendHardwareID_Click reads
        // it from there.
        SettingsContainer.Instance.SoftwareCodeakaHID = _licensingTasks.GetHardwareID();

        if (LicensingTasks.AppActivated)

            LicenseStatustxtBox.Text = Tellevio.Photoshop.Language.Resources.Localize_SoftwareActivation_SoftwareActivated;
        else
            LicenseStatustxtBox.Text = Tellevio.Photoshop.Language.Resources.Localize_SoftwareActivation_SoftwareNotActivated;
    }

    public SettingsContainer Settings => SettingsContainer.Instance;

    private void SendHardwareID_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Builds a mailto URI with the activation address as recipient, the assembly name as
            // subject and the hardware ID as body, then lets the shell open the default mail
            // client.
            Process.Start(new ProcessStartInfo(
                $"mailto:{SettingsContainer.ActivationMail}?subject={SettingsContainer.Assemblyname}&body={SettingsContainer.Instance.SoftwareCodeakaHID}")
            {
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            // If no mail handler can be launched, the panel shows a localized message containing
            // the activation address, so the ID can be sent by hand.
            ActivationText.Text = string.Format(Tellevio.Photoshop.Language.Resources.Localize_SoftwareActivation_ErrorCode,
                SettingsContainer.ActivationMail);
        }
    }

    private void CopyToClipboard_Click(object sender, RoutedEventArgs e)
    {
        // Copies whatever text SoftwareCode currently displays, not the settings value itself.
        Clipboard.SetText(SoftwareCode.Text);
    }

    private void LoadLicenseFile_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var clickFileDialog = new OpenFileDialog
            {
                Filter = Tellevio.Photoshop.Language.Resources.Localize_SoftwareActivation_LicenseFile
            };
            clickFileDialog.ShowDialog();

            // A cancelled dialog leaves FileName empty, so nothing is copied and no popup opens.
            if (!string.IsNullOrWhiteSpace(clickFileDialog.FileName))
            {
                // The helper's boolean result alone decides which popup opens and whether the
                // failure is logged.
                var Loaded = TellevioHelpers.CopyFile2ComAppData(clickFileDialog.FileName, App.LicenseFile, true);

                if (!Loaded)
                {
                    SoftwareNOTActivatedMessage.IsOpen = true;
                    Log.Error("Error: License file could not be loaded: " + clickFileDialog.FileName);
                }
                else
                {
                    // Only the status text changes here; this handler does not touch the static
                    // AppActivated flag.
                    LicenseStatustxtBox.Text = Tellevio.Photoshop.Language.Resources.Localize_SoftwareActivation_SoftwareActivated;
                    SoftwareActivatedMessage.IsOpen = true;
                }
            }
        }
        catch (Exception er)
        {
            // An exception from either the dialog or the copy opens the failure popup and logs the
            // full exception.
            SoftwareNOTActivatedMessage.IsOpen = true;
            Log.Error("Error: License file could not be opened:" + er);
        }
    }

    private void Restart_Clicked(object sender, RoutedEventArgs e)
    {
        try
        {
            // The process and module objects are disposed once the new process has been started
            // from the main module's file path.
            using (var curProcess = Process.GetCurrentProcess())
            using (var curModule = curProcess.MainModule)
            {
                Process.Start(curModule.FileName);
            }

            // Shutdown runs only after the new process has started. If starting throws, the
            // exception is rethrown and the application keeps running.
            System.Windows.Application.Current.Shutdown();
        }
        catch (Exception ex)
        {
            throw;
        }
    }
}

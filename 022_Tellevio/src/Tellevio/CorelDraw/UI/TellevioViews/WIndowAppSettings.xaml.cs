/*
 * Shows the application settings window centred on the current screen, with the first tree entry
 * expanded and selected. Each change of tree selection puts a new user control into the content
 * area; the control is picked by the selected item's Name.
 */
using Tellevio.CorelDraw.UI.UserControlsAppSetings;
using System.Windows;
using System.Windows.Controls;

namespace Tellevio.CorelDraw.UI.TellevioViews;

public partial class WIndowAppSettings : Wpf.Controls.TellevioWindow
{
    public WIndowAppSettings()
    {
        InitializeComponent();
        Helper.WindowHelper.CenterOnCurrentScreen(this);
        (AppSettingsTrv.Items[0] as TreeViewItem).IsExpanded = true;
        (AppSettingsTrv.Items[0] as TreeViewItem).IsSelected = true;
    }

    /// <summary>
    /// Exposes the shared settings singleton as a property on the window.
    /// </summary>
    public Settings.SettingsContainer Settings => Tellevio.CorelDraw.Settings.SettingsContainer.Instance;

    private void TaskSettingsApp_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        // Only the three listed item names swap the content. Any other name leaves the control
        // that is already shown.
        switch ((e.NewValue as TreeViewItem).Name)
        {
            case "ActivationTreev":
                {
                    SoftwareActivation softwareActivation = new SoftwareActivation();
                    UserControlDisplay.Content = softwareActivation;
                    break;
                }
            case "TransferLicense":
                {
                    var languageSetting = new LicenseTransfer();
                    UserControlDisplay.Content = languageSetting;
                    break;
                }
            case "LanguageTreev":
                {
                    var languageSetting = new Language_Settings();
                    UserControlDisplay.Content = languageSetting;
                    break;
                }
        }
    }
}

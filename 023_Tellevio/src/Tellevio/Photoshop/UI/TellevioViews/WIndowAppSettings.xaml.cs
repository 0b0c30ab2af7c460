/*
 * Shows a settings window that centers itself on the current screen and opens with the first tree
 * node expanded and selected. Each selection change builds a new panel for the chosen node and
 * puts it in the content area.
 */
using System.Windows;
using System.Windows.Controls;



namespace Tellevio.Photoshop.UI.TellevioViews
{
    /// <summary>
    /// Interaction logic for WIndowAppSettings.xaml
    /// </summary>
    public partial class WIndowAppSettings : Tellevio.Photoshop.Wpf.Controls.TellevioWindow
    {
        /// <summary>
        /// Selecting the first node here raises SelectedItemChanged, so the handler runs during
        /// construction.
        /// </summary>
        public WIndowAppSettings()
        {
            InitializeComponent();
            Helper.WindowHelper.CenterOnCurrentScreen(this);
            //set Expand
            (AppSettingsTrv.Items[0] as TreeViewItem).IsExpanded = true;
            (AppSettingsTrv.Items[0] as TreeViewItem).IsSelected = true;

        }

        /// <summary>
        /// Reads the shared singleton on each access instead of holding its own reference.
        /// </summary>
        public Settings.SettingsContainer Settings { get { return Photoshop.Settings.SettingsContainer.Instance; } }


        private void TaskSettingsApp_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var oldValue = e.OldValue;

            // Chooses the panel by the selected node's Name. Each match creates a new control,
            // replacing the previous panel.
            switch ((e.NewValue as TreeViewItem).Name)
            {
                case "ActivationTreev":
                    var f = new UserControlsAppSetings.SoftwareActivation();
                    UserControlDisplay.Content = f;
                    break;

                case "TransferLicenseTreev":
                    var licenseTransfer = new UserControlsAppSetings.LicenseTransfer();
                    UserControlDisplay.Content = licenseTransfer;
                    break;

                case "LanguageTreev":

                    var language_Settings = new UserControlsAppSetings.Language_Settings();
                    UserControlDisplay.Content = language_Settings;

                    break;

                // Nodes with other names leave the current panel in place.
                default:
                    break;
            }

        }
    }
}

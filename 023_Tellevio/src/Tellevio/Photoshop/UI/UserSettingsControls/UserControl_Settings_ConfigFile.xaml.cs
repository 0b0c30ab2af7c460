using System.Windows;
using System.Windows.Controls;
using Tellevio.Photoshop.Settings;

namespace Tellevio.Photoshop.UI.UserSettingsControls {
    /// <summary>
    /// Interaction logic for UserControl_Settings_ConfigFile.xaml
    /// </summary>
    public partial class UserControl_Settings_ConfigFile : UserControl {

        public UserControl_Settings_ConfigFile() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Provides access to the configuration singleton container. 
        /// </summary>
        public SettingsContainer Settings => SettingsContainer.Instance;

        private void ResetSettings_Click(object sender, RoutedEventArgs e) {
            SettingsContainer.Instance.ResetSettings2Default();
        }
    }
}

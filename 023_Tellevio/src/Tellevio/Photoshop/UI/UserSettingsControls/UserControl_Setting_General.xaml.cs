/*
 * Hosts the general settings view and adds no logic beyond exposing the shared SettingsContainer
 * singleton as Settings.
 */
#nullable enable

using System.Windows.Controls;
using Tellevio.Photoshop.Settings;

namespace Tellevio.Photoshop.UI.UserSettingsControls
{
    /// <summary>
    /// Interaction logic for UserControl_Setting_General.xaml
    /// </summary>
    public partial class UserControl_Setting_General : UserControl
    {
        public UserControl_Setting_General()
        {
            InitializeComponent();
        }

        public SettingsContainer Settings => SettingsContainer.Instance;
    }
}

using System.Windows;
using System.Windows.Controls;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;

namespace Tellevio.CorelDraw.UI.UserSettingsControls;

/// <summary>
/// Interaction logic for UserControl_Settings_ConfigFile.xaml
/// </summary>
public partial class UserControl_Settings_ConfigFile : UserControl
{
    #region Constructor

    public UserControl_Settings_ConfigFile()
    {
        InitializeComponent();
    }

    #endregion

    #region SettingsContainer Connection

    /// <summary>
    /// Every settings page returns this same shared instance, so a reset made here is seen by the
    /// other pages too.
    /// </summary>
    public SettingsContainer Settings => SettingsContainer.Instance;

    #endregion

    #region Button Clicks

    /// <summary>
    ///     Set the Settings back to default
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ResetSettings_Click(object sender, RoutedEventArgs e)
    {
        // This acts on the shared instance and affects every page bound to it.
        SettingsContainer.Instance.ResetSettings2Default();
    }

    #endregion
}

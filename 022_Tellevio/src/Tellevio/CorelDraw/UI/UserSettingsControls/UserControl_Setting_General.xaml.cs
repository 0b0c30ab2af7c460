/*
 * A settings page with no logic of its own beyond loading its XAML layout and exposing the shared
 * settings object.
 */
using System.Windows.Controls;
using Tellevio.CorelDraw.Settings;

namespace Tellevio.CorelDraw.UI.UserSettingsControls;

/// <summary>
/// Interaction logic for UserControl_Setting_General.xaml
/// </summary>
public partial class UserControl_Setting_General : UserControl
{
    #region Constructor

    public UserControl_Setting_General()
    {
        InitializeComponent();
    }

    #endregion

    #region SettingsContainer Connection

    /// <summary>
    /// Reads SettingsContainer.Instance on every access; no field here caches it.
    /// </summary>
    public SettingsContainer Settings => SettingsContainer.Instance;

    #endregion
}

/*
 * Another logic-free settings page: it loads its XAML layout and hands out the shared settings
 * object through Settings.
 */
using System.Windows.Controls;
using Tellevio.CorelDraw.Settings;

namespace Tellevio.CorelDraw.UI.UserSettingsControls;


/// <summary>
/// Interaction logic for UserControl_Setting_Import.xaml
/// </summary>
public partial class UserControl_Setting_Import : UserControl
{
    #region constructor
    public UserControl_Setting_Import( )
    {               
        InitializeComponent();
    }

    #endregion

    #region SettingsContainer Connection

    /// <summary>
    /// Each get returns whatever SettingsContainer.Instance holds at that moment, with no field of
    /// its own storing it.
    /// </summary>
    public SettingsContainer Settings { get => SettingsContainer.Instance; }

    #endregion
   

}

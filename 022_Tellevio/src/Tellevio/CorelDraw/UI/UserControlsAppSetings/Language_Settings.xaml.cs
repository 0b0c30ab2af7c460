using System;
using System.Diagnostics;
using Microsoft.Win32;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using Tellevio.CorelDraw.UI.Controls;
using Tellevio.CorelDraw.UI.UserControlsAppSetings;
using System.Windows;
using System.Windows.Controls;

namespace Tellevio.CorelDraw.UI.UserControlsAppSetings;

/// <summary>
/// Interaction logic for Language_Settings.xaml
/// </summary>
public partial class Language_Settings : UserControl
{
    #region Constructor

    public Language_Settings()
    {
        InitializeComponent();
    }

    #endregion

    #region SettingsContainer Connection

    public SettingsContainer Settings => SettingsContainer.Instance;

    #endregion

    #region User Controll

    /// <summary>
    ///     Set the Registry corresponding to the wished language
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Englisch_Clicked(object sender, RoutedEventArgs e)
    {
        // The key is opened writable under HKEY_CURRENT_USER. If it does not exist, OpenSubKey
        // returns null and no language is stored.
        using (var reg = Registry.CurrentUser.OpenSubKey(SettingsContainer.RegistryPathForLanguageSettings, true))
        {
            if (reg != null)
                reg.SetValue(Configurationstring.RegistryLanguage,
                    Configurationstring.ApplicationLanguageEnglisch);
        }

        // The dialog opens even when nothing was written. The new language only applies after the
        // restart.
        RestartAppMessage.IsOpen = true;
    }

    /// <summary>
    ///     Set the Registry corresponding to the wished language
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Spanisch_Clicked(object sender, RoutedEventArgs e)
    {
        using (var reg = Registry.CurrentUser.OpenSubKey(SettingsContainer.RegistryPathForLanguageSettings, true))
        {
            if (reg != null)
                reg.SetValue(Configurationstring.RegistryLanguage,
                    Configurationstring.ApplicationLanguageSpanisch);
        }

        RestartAppMessage.IsOpen = true;
    }

    /// <summary>
    ///     Set the Registry corresponding to the wished language
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Deutsch_Clicked(object sender, RoutedEventArgs e)
    {
        using (var reg = Registry.CurrentUser.OpenSubKey(SettingsContainer.RegistryPathForLanguageSettings, true))
        {
            if (reg != null)
                reg.SetValue(Configurationstring.RegistryLanguage,
                    Configurationstring.ApplicationLanguageDeutsch);
        }

        RestartAppMessage.IsOpen = true;
    }

    /// <summary>
    ///     restarts the app to set the language
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Restart_Clicked(object sender, RoutedEventArgs e)
    {
        // This launches the executable of the current process again and then shuts down. For an
        // add-in, that is the host application. The new process is started first, so the relaunch
        // is not lost when this one exits.
        try
        {
            using (var me = Process.GetCurrentProcess())
            {
                using (var module = me.MainModule)
                {
                    Process.Start(module.FileName);
                }
            }

            Application.Current.Shutdown();
        }
        catch (Exception)
        {
            throw;
        }
    }

    #endregion
}

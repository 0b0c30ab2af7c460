/*
 * Lets the user pick the interface language and then restart the application. Each language
 * handler writes a culture code to the Language value of a current-user registry key and opens a
 * restart prompt. The prompt's button starts a new copy of the running executable and shuts this
 * one down.
 */
#nullable enable

using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Tellevio.Photoshop.Settings;

namespace Tellevio.Photoshop.UI.UserControlsAppSetings
{
    /// <summary>
    /// Interaction logic for Language_Settings.xaml
    /// </summary>
    public partial class Language_Settings : UserControl
    {
        public Language_Settings()
        {
            InitializeComponent();
        }

        public SettingsContainer Settings => SettingsContainer.Instance;

        private void Englisch_Clicked(object sender, RoutedEventArgs e)
        {
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(SettingsContainer.RegistryPathForLanguageSettings, writable: true);
            // OpenSubKey does not create the key, so if it is missing nothing is stored, yet the
            // restart prompt still opens.
            key?.SetValue("Language", "enEN");

            RestartAppMessage.IsOpen = true;
        }

        private void Spanisch_Clicked(object sender, RoutedEventArgs e)
        {
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(SettingsContainer.RegistryPathForLanguageSettings, writable: true);
            key?.SetValue("Language", "esES");

            RestartAppMessage.IsOpen = true;
        }

        private void Deutsch_Clicked(object sender, RoutedEventArgs e)
        {
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(SettingsContainer.RegistryPathForLanguageSettings, writable: true);
            key?.SetValue("Language", "deDE");

            RestartAppMessage.IsOpen = true;
        }

        private void Restart_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                using Process currentProcess = Process.GetCurrentProcess();
                using ProcessModule mainModule = currentProcess.MainModule!;
                // The new instance is started before Shutdown. The catch only rethrows, so if the
                // start fails the exception propagates and Shutdown is never reached.
                Process.Start(mainModule.FileName);

                Application.Current.Shutdown();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Tellevio.Photoshop.Export.Preflight;
using Tellevio.Photoshop.Language;
using Tellevio.Photoshop.Settings;
using log4net;
using System.Collections.ObjectModel;
using Tellevio.Photoshop.Base;

namespace Tellevio.Photoshop.UI.UserSettingsControls {

    /// <summary>
    /// Interaction logic for UserControl_Settings_FontMapping.xaml
    /// </summary>
    public partial class UserControl_Settings_FontMapping : UserControl {

        private static readonly ILog _Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly ObservableCollection<string> m_InstalledFonts = new ObservableCollection<string>();
        private static bool m_IsLoading = false;

        public SettingsContainer Settings => SettingsContainer.Instance;
        public ObservableCollection<string> InstalledFonts => m_InstalledFonts;

        public UserControl_Settings_FontMapping() {
            if (Settings.FontMappings == null) {
                Settings.FontMappings = new ObservableCollection<FontMappingEntry>();
            }

            InitializeComponent();

            if (m_InstalledFonts.Count > 0) {
                FontsStatus.Text = string.Format(Tellevio.Photoshop.Language.Resources.FontMapping_FontsLoaded, m_InstalledFonts.Count);
            }

            Loaded += onLoaded;
        }

        private void AddRow_Click(object sender, RoutedEventArgs e) {
            Settings.FontMappings.Add(new FontMappingEntry());
        }

        private void RemoveRow_Click(object sender, RoutedEventArgs e) {
            FontMappingGrid.CommitEdit(DataGridEditingUnit.Row, true);

            List<FontMappingEntry> items = FontMappingGrid.SelectedItems.OfType<FontMappingEntry>().ToList();
            foreach (FontMappingEntry item in items) {
                Settings.FontMappings.Remove(item);
            }
        }

        private async Task LoadFonts(bool reload) {
            if ((m_InstalledFonts.Count > 0 && !reload) || m_IsLoading) {
                return;
            }

            m_IsLoading = true;

            ReloadFontsBtn.IsEnabled = false;
            FontsStatus.Text = Tellevio.Photoshop.Language.Resources.FontMapping_Loading;

            try {
                try {
                    List<string> fonts = await Task.Run(() => {
                        dynamic photoshop = DocumentPreflight.StartPhotoshop();
                        return photoshop == null ? null : (List<string>)FontMapping.ReadInstalledFontNames(photoshop);
                    });
                    if (fonts == null || fonts.Count == 0) {
                        FontsStatus.Text = m_InstalledFonts.Count > 0 ? Tellevio.Photoshop.Language.Resources.FontMapping_LoadFailed + $" ({string.Format(Tellevio.Photoshop.Language.Resources.FontMapping_FontsLoaded, m_InstalledFonts.Count)})" : Tellevio.Photoshop.Language.Resources.FontMapping_LoadFailed;
                        return;
                    }

                    if (!m_InstalledFonts.SequenceEqual(fonts)) {
                        m_InstalledFonts.Clear();
                        foreach (string font in fonts) {
                            m_InstalledFonts.Add(font);
                        }
                    }

                    FontsStatus.Text = string.Format(Tellevio.Photoshop.Language.Resources.FontMapping_FontsLoaded, m_InstalledFonts.Count);
                } catch (Exception ex) {
                    _Log.Error("Font mapping: loading the fonts failed. " + ex.Message);

                    FontsStatus.Text = Tellevio.Photoshop.Language.Resources.FontMapping_LoadFailed;
                }
            } finally {
                m_IsLoading = false;

                ReloadFontsBtn.IsEnabled = true;
            }
        }

        private async void onLoaded(object s, RoutedEventArgs e) {
            await LoadFonts(false);
        }

        private async void ReloadFonts_Click(object sender, RoutedEventArgs e) {
            await LoadFonts(reload: true);
        }
    }
}

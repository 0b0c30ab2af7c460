/*
 * Edits two shared name lists on SettingsContainer, layer names and layer-group names, and chooses
 * one of three mutually exclusive output formats. One set of add, remove and remove-all handlers
 * serves both lists and picks the list by the sender's Name. The element names in the XAML must
 * therefore match the strings tested here. An add button and the Enter key both lead to
 * AddLayerToObservableListCollection.
 */
#nullable enable

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tellevio.Photoshop.Settings;

namespace Tellevio.Photoshop.UI.UserSettingsControls
{
    /// <summary>
    /// Interaction logic for UserControl_Setting_Export.xaml
    /// </summary>
    public partial class UserControl_Setting_Export : UserControl
    {
        public UserControl_Setting_Export()
        {
            InitializeComponent();

            // Five defaults are seeded only when a list is empty, so names already held on the
            // singleton are kept, for example those from an earlier instance of this control.
            if (Settings.Layernames.Count <= 0)
            {
                Settings.Layernames.Add("English");
                Settings.Layernames.Add("Russian");
                Settings.Layernames.Add("German");
                Settings.Layernames.Add("Spanish");
                Settings.Layernames.Add("Chinese");
            }

            if (Settings.LayerSetnames.Count <= 0)
            {
                Settings.LayerSetnames.Add("English Group");
                Settings.LayerSetnames.Add("Russian Group");
                Settings.LayerSetnames.Add("German Group");
                Settings.LayerSetnames.Add("Spanish Group");
                Settings.LayerSetnames.Add("Chinese Group");
            }
        }

        public SettingsContainer Settings => SettingsContainer.Instance;

        private void AddLayerToObserveableListBtn_Click(object sender, RoutedEventArgs e)
        {
            AddLayerToObservableListCollection(sender);
        }

        private void AddLayerKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                AddLayerToObservableListCollection(sender);
        }

        private void RemoveLayerFromObserveableListBtn_Click(object sender, RoutedEventArgs e)
        {
            // Any sender not named RemoveLayerSetButton acts on the layer-name list.
            if ((sender as FrameworkElement)!.Name == "RemoveLayerSetButton")
            {
                // An item is removed only when the typed text is in the list, but the selected
                // item is what gets removed. Afterwards the box shows the first remaining name, or
                // null once the list is empty.
                if (Settings.LayerSetnames.Count > 0 && Settings.LayerSetnames.Contains(LayerNameCmbLayerSet.Text))
                {
                    Settings.LayerSetnames.Remove(LayerNameCmbLayerSet.SelectedItem.ToString()!);
                    LayerNameCmbLayerSet.Text = Settings.LayerSetnames.FirstOrDefault()!;
                }
            }
            else
            {
                if (Settings.Layernames.Count > 0 && Settings.Layernames.Contains(LayerNameCmb.Text))
                {
                    Settings.Layernames.Remove(LayerNameCmb.SelectedItem.ToString()!);
                    LayerNameCmb.Text = Settings.Layernames.FirstOrDefault()!;
                }
            }
        }

        private void RemoveAllLayersFromObserveableListBtn_Click(object sender, RoutedEventArgs e)
        {
            // The group list is cleared only when the sender is named RemoveAllLayerSetButton; any
            // other sender clears the layer-name list.
            if ((sender as FrameworkElement)!.Name == "RemoveAllLayerSetButton")
            {
                if (Settings.LayerSetnames.Count > 0)
                {
                    Settings.LayerSetnames.Clear();
                }
            }
            else
            {
                if (Settings.Layernames.Count > 0)
                {
                    Settings.Layernames.Clear();
                }
            }
        }

        /// <summary>
        /// All three handlers share SaveOptionSettings, which reads every radio button rather than
        /// the sender.
        /// </summary>
        private void OutputFormatXMLDOCXTextOnly_Checked(object sender, RoutedEventArgs e)
        {
            SaveOptionSettings();
        }

        private void OutputFormatXMLDOCX_Checked(object sender, RoutedEventArgs e)
        {
            SaveOptionSettings();
        }

        private void OutputFormatXML_Checked(object sender, RoutedEventArgs e)
        {
            SaveOptionSettings();
        }

        /// <summary>
        /// Sets exactly one format flag to true, taken from the first checked button in the order
        /// text-only, DOCX, XML. If none is checked, the flags stay as they were.
        /// </summary>
        private void SaveOptionSettings()
        {
            if (this.OutputFormatXMLDOCXTextOnly.IsChecked == true)
            {
                SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly = true;
                SettingsContainer.Instance.OutputFormatXMLDOCX = false;
                SettingsContainer.Instance.OutputFormatXML = false;
            }
            else if (this.OutputFormatXMLDOCX.IsChecked == true)
            {
                SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly = false;
                SettingsContainer.Instance.OutputFormatXMLDOCX = true;
                SettingsContainer.Instance.OutputFormatXML = false;
            }
            else if (this.OutputFormatXML.IsChecked == true)
            {
                SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly = false;
                SettingsContainer.Instance.OutputFormatXMLDOCX = false;
                SettingsContainer.Instance.OutputFormatXML = true;
            }
        }

        private void AddLayerToObservableListCollection(object sender)
        {
            if ((sender as FrameworkElement)!.Name == "AddLayerSetButton")
            {
                // Empty or whitespace-only text is not added, but the selection and LayerSetName
                // below are still updated.
                if (!string.IsNullOrEmpty(LayerNameCmbLayerSet.Text) && LayerNameCmbLayerSet.Text.Trim() != "")
                    Settings.LayerSetnames.Add(LayerNameCmbLayerSet.Text);
                LayerNameCmbLayerSet.SelectedIndex = Settings.LayerSetnames.Count;
                Settings.LayerSetName = LayerNameCmbLayerSet.Text;
            }
            else
            {
                // The layer-name list follows the same rules and stores its result in LayerName.
                if (!string.IsNullOrEmpty(LayerNameCmb.Text) && LayerNameCmb.Text.Trim() != "")
                    Settings.Layernames.Add(LayerNameCmb.Text);
                LayerNameCmb.SelectedIndex = Settings.Layernames.Count;
                Settings.LayerName = LayerNameCmb.Text;
            }
        }
    }
}

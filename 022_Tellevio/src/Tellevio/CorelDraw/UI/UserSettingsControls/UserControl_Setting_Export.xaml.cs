using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tellevio.CorelDraw.Settings;

namespace Tellevio.CorelDraw.UI.UserSettingsControls;

/// <summary>
/// Interaction logic for UserControl_Setting_Export.xaml
/// </summary>
public partial class UserControl_Setting_Export : UserControl
{
    #region Constructur

    public UserControl_Setting_Export()
    {
        InitializeComponent();

        // The defaults are seeded only when the list is empty. A list the user cleared is refilled
        // the next time this control is built.
        if (Settings.Layernames.Count <= 0)
        {
            Settings.Layernames.Add("Text_RawData");
            Settings.Layernames.Add("ContentData");
            Settings.Layernames.Add("Feedback");
            Settings.Layernames.Add("SuggestionsForImprovement");
            Settings.Layernames.Add("Other_Data");
        }

        // This follows the same rule as the layer names: an empty layer-set list gets the five
        // defaults again on construction.
        if (Settings.LayerSetnames.Count <= 0)
        {
            Settings.LayerSetnames.Add("Layerset1");
            Settings.LayerSetnames.Add("Layerset2");
            Settings.LayerSetnames.Add("Layerset3");
            Settings.LayerSetnames.Add("Layerset4");
            Settings.LayerSetnames.Add("Layerset5");
        }
    }

    #endregion

    #region SettingsContainer Connection

    public SettingsContainer Settings => SettingsContainer.Instance;

    #endregion

    #region Button Clicks

    /// <summary>
    ///     Buttonclick for the Addpart. Adds a word term to a combobox
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void AddLayerToObserveableListBtn_Click(object sender, RoutedEventArgs e)
    {
        AddLayerToObservableListCollection(sender);
    }

    /// <summary>
    ///     Keydown for Add Part functions within the AddRemoveCorrectingtable. When somebody press return it will be
    ///     processed in the same way like the Clickevent
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void AddLayerKeyDown(object sender, KeyEventArgs e)
    {
        // Only Return triggers an add, so other keys still edit the text in the combo box.
        if (e.Key == Key.Return)
        {
            AddLayerToObservableListCollection(sender);
        }
    }

    /// <summary>
    ///     Buttonclick Remove the selected Part from the ObserveableCollection List
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RemoveLayerFromObserveableListBtn_Click(object sender, RoutedEventArgs e)
    {
        var helper = sender as FrameworkElement;

        // Both rows share this handler, and the sender's x:Name picks the list. Any name other
        // than RemoveLayerSetButton acts on the layer-name list, so renaming buttons in XAML
        // changes the routing.
        if (helper.Name == "RemoveLayerSetButton")
        {
            if (Settings.LayerSetnames.Count > 0)
            {
                // Nothing is removed unless the typed text matches an existing entry.
                if (Settings.LayerSetnames.Contains(LayerNameCmbLayerSet.Text))
                {
                    Settings.LayerSetnames.Remove(LayerNameCmbLayerSet.SelectedItem.ToString());
                    // The combo box moves to the first remaining name. After the last removal this
                    // is null and the box empties.
                    LayerNameCmbLayerSet.Text = Settings.LayerSetnames.FirstOrDefault();
                }
            }
        }
        else
        {
            if (Settings.Layernames.Count > 0)
            {
                if (Settings.Layernames.Contains(LayerNameCmb.Text))
                {
                    Settings.Layernames.Remove(LayerNameCmb.SelectedItem.ToString());
                    LayerNameCmb.Text = Settings.Layernames.FirstOrDefault();
                }
            }
        }
    }

    /// <summary>
    ///     Buttonclick Clear the complete Part Observeable Collection
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RemoveAllLayersFromObserveableListBtn_Click(object sender, RoutedEventArgs e)
    {
        var helper = sender as FrameworkElement;
        // This routes by x:Name like the remove handler. Only RemoveAllLayerSetButton clears the
        // layer sets.
        if (helper.Name == "RemoveAllLayerSetButton")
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

    #endregion

    #region Radio Buttons

    /// <summary>
    /// Marks the RadioButton checked and stores the setting
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OutputFormatXMLDOCXTextOnly_Checked(object sender, RoutedEventArgs e)
    {
        SaveOptionSettings();
    }

    /// <summary>
    /// Marks the RadioButton checked and stores the setting
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OutputFormatXMLDOCX_Checked(object sender, RoutedEventArgs e)
    {
        SaveOptionSettings();
    }

    /// <summary>
    /// Marks the RadioButton checked and stores the setting
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OutputFormatXML_Checked(object sender, RoutedEventArgs e)
    {
        SaveOptionSettings();
    }


    /// <summary>
    /// Save OutputSettings inside the SettingsContainer
    /// </summary>
    private void SaveOptionSettings()
    {
        // The three flags are always written together, so at most one is true. If no radio button
        // is checked, the stored flags stay as they were.
        if (OutputFormatXMLDOCXTextOnly.IsChecked == true)
        {
            SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly = true;
            SettingsContainer.Instance.OutputFormatXMLDOCX = false;
            SettingsContainer.Instance.OutputFormatXML = false;
        }
        else if (OutputFormatXMLDOCX.IsChecked == true)
        {
            SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly = false;
            SettingsContainer.Instance.OutputFormatXMLDOCX = true;
            SettingsContainer.Instance.OutputFormatXML = false;
        }
        else if (OutputFormatXML.IsChecked == true)
        {
            SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly = false;
            SettingsContainer.Instance.OutputFormatXMLDOCX = false;
            SettingsContainer.Instance.OutputFormatXML = true;
        }
    }

    #endregion

    #region Help Functions

    /// <summary>
    ///     Adds the Pat from the AddPart  TextBox to the Correcting List
    /// </summary>
    private void AddLayerToObservableListCollection(object sender)
    {
        var helper = sender as FrameworkElement;
        // The layer-set button and the layer-set combo box (through AddLayerKeyDown) update the
        // layer sets. Every other sender goes to the layer-name list.
        if (helper.Name == "AddLayerSetButton" || helper.Name == "LayerNameCmbLayerSet")
        {
            // Empty or whitespace-only text is not added. Duplicates are not checked, so the same
            // name can appear more than once.
            if (!string.IsNullOrEmpty(LayerNameCmbLayerSet.Text) && LayerNameCmbLayerSet.Text.Trim() != "")
            {
                Settings.LayerSetnames.Add(LayerNameCmbLayerSet.Text);
            }

            LayerNameCmbLayerSet.SelectedIndex = Settings.LayerSetnames.Count;

            // This is read after the index change, so it stores whatever Text holds at that point,
            // even when nothing was added.
            Settings.LayerSetName = LayerNameCmbLayerSet.Text;
        }
        else
        {
            if (!string.IsNullOrEmpty(LayerNameCmb.Text) && LayerNameCmb.Text.Trim() != "")
            {
                Settings.Layernames.Add(LayerNameCmb.Text);
            }

            LayerNameCmb.SelectedIndex = Settings.Layernames.Count;

            Settings.LayerName = LayerNameCmb.Text;
        }
    }

    #endregion
}

/*
 * Supports the import settings view. It builds the language choices, allows only digits in the
 * pseudo-percent box for both typing and pasting, and clears that box's validation error after it
 * loses focus. It can also switch the owning settings window to font mapping.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Language;
using Tellevio.Photoshop.Settings;
using Tellevio.Photoshop.UI.TellevioViews;

namespace Tellevio.Photoshop.UI.UserSettingsControls
{
    /// <summary>
    /// Interaction logic for UserControl_Setting_Import.xaml
    /// </summary>
    public partial class UserControl_Setting_Import : UserControl
    {
        public UserControl_Setting_Import()
        {
            // Set before InitializeComponent so that bindings created there already find the list.
            LanguageChoices = TextLanguages.Choices(Tellevio.Photoshop.Language.Resources.TextLanguage_Keep);

            InitializeComponent();
        }

        public SettingsContainer Settings => SettingsContainer.Instance;

        public List<TextLanguageChoice> LanguageChoices { get; }

        private void PseudoPercentTB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text containing any non-digit is rejected, so signs, decimal points and a
            // percent sign cannot be entered.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private void PseudoPercentTB_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            var text = e.DataObject.GetDataPresent(DataFormats.UnicodeText)
                ? e.DataObject.GetData(DataFormats.UnicodeText) as string
                : null;

            // A paste is cancelled when it offers no Unicode text or the text contains a
            // non-digit.
            if (string.IsNullOrEmpty(text) || !text.All(char.IsDigit))
                e.CancelCommand();
        }

        private void PseudoPercentTB_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clear invalid percent state when focus leaves the textbox.
            Dispatcher.BeginInvoke(new Action(ClearPseudoPercentValidationError), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Runs from the background-priority dispatcher queue, after higher-priority pending work.
        /// It removes the error, then reloads the text from the source value, discarding the
        /// invalid entry.
        /// </summary>
        private void ClearPseudoPercentValidationError()
        {
            var be = PseudoPercentTB.GetBindingExpression(TextBox.TextProperty);
            if (be == null)
                return;

            Validation.ClearInvalid(be);
            be.UpdateTarget();
        }

        private void OpenFontMapping_Click(object sender, RoutedEventArgs e)
        {
            (Window.GetWindow(this) as WindowTaskSettings)?.SwitchToFontMapping();
        }
    }
}

/*
 * First step of the task wizard, where the project date, ID and name are entered. The right arrow
 * opens WindowDocumentSelection modally with this window's geometry, and the left arrow simply
 * closes. The main window stays off the taskbar while the next step is shown.
 */
using Tellevio.CorelDraw.UI;
using Tellevio.CorelDraw.UI.Helper;
using Tellevio.CorelDraw.Settings;

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Tellevio.Helpers;

namespace Tellevio.CorelDraw.UI.TellevioViews
{
	/// <summary>
	/// Interaktionslogik für WindowTask.xaml
	/// </summary>
	public partial class WindowTask
	{
		public WindowTask()
		{
			InitializeComponent();
			WindowHelper.CenterOnCurrentScreen(this);
			ProjectDatePicker.SelectedDate = DateTime.Today;
			LeftArrowClicked += WindowTask_LeftArrowClicked;
			RightArrowClicked += WindowTask_RightArrowClicked;
		}

		private void WindowTask_RightArrowClicked(object sender, EventArgs e)
		{
			var (winLeft, winTop, winWidth, winHeight, winState) = WindowHelper.GetSize(this);
			Close();
			((MainWindow)Application.Current.MainWindow).ShowInTaskbar = false;
			var window = new WindowDocumentSelection() as Window;
			WindowHelper.SetSize(window, winLeft, winTop, winWidth, winHeight, winState);
			window.ShowDialog();
		}
		private void WindowTask_LeftArrowClicked(object sender, EventArgs e)
		{
			Close();
		}

		public SettingsContainer Settings => SettingsContainer.Instance;
		private void Closing_Windows(object sender, CancelEventArgs e)
		{
			((MainWindow)Application.Current.MainWindow).ShowInTaskbar = true;
		}
		private void CheckForNotValidCharsTB(object sender, TextChangedEventArgs e)
		{
			// Invalid file-name characters are replaced on every edit. Because MaxLength limits
			// only typed input, the 12-character cap applies to keystrokes from then on.
			ProjectIDTB.Text = TellevioHelpers.ReplaceInvalidCharsOfFilname(ProjectIDTB.Text);
			ProjectIDTB.MaxLength = 12;

		}
		private void ProjektName_TB(object sender, TextChangedEventArgs e)
		{
			// The limit is set only once the first text change occurs.
			ProjectNameTB.MaxLength = 100;
		}
	}
}

/*
 * Shows the generated report in a rich text box and, when overflow results exist, lists them in an
 * extra tab. The back button closes this window and brings the main window back to the front.
 */
using Tellevio.Base.MSWord;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using Tellevio.CorelDraw.UI.Helper;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Tellevio.CorelDraw.UI.TellevioViews
{
	/// <summary>
	/// Interaktionslogik für WindowReportingResults.xaml
	/// </summary>
	public partial class WindowReportingResults
	{
		public WindowReportingResults()
		{
			InitializeComponent();

			var mainWindow = Application.Current?.MainWindow;
			// The main window becomes the owner only if it is visible and is not this window, so
			// centering has a valid reference.
			if (Owner == null && mainWindow != null && mainWindow != this && mainWindow.IsVisible) Owner = mainWindow;

			WindowHelper.CenterOnOwnerScreen(this, Owner);
			richTextBoxAdv.Load(Reporting.reportPath);
			richTextBoxAdv.DocumentTitle = Reporting.reportPath;

			var overflow = OverflowCheck.Results;
			if (overflow.Count > 0)
			{
				OverflowGrid.ItemsSource = overflow;
				// The tab title resource takes the number of overflow entries as its placeholder.
				OverflowTab.Header = string.Format(Tellevio.CorelDraw.Language.Resources.Overflow_TabTitle, overflow.Count);
				OverflowTab.Visibility = Visibility.Visible;
			}

			LeftArrowClicked += WindowTask_LeftArrowClicked;
		}

		private void WindowTask_LeftArrowClicked(object sender, EventArgs e)
		{
			Close();
		}

		public SettingsContainer Settings => SettingsContainer.Instance;
		//create a new window

		private void BackBtn_Click(object sender, RoutedEventArgs e)
		{
			Close();
			var main = Application.Current.MainWindow;
			if (!main.IsVisible)
				main.Show();
			if (main.WindowState == WindowState.Minimized)
				main.WindowState = WindowState.Normal;
			main.Activate();
			// Switching Topmost on and then off raises the main window above others without
			// leaving it always on top.
			main.Topmost = true;
			main.Topmost = false;
			main.Focus();
		}
	}
}

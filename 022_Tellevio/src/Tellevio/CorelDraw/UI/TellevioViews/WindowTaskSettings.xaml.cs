/*
 * Middle step of the task wizard, showing a tree of setting categories with a content area that
 * hosts the matching settings control. On opening, the first tree node is expanded and the export
 * or import node is selected to match the chosen task. Both arrows close this window and open the
 * neighbouring step modally at the same position and size. The left arrow leads to
 * WindowDocumentSelection and the right arrow to WindowSaveResult. The main window is hidden from
 * the taskbar during the step and shown again by Closing_Windows.
 */
using Tellevio.CorelDraw.UI;
using Tellevio.CorelDraw.UI.Helper;
using Tellevio.CorelDraw.Settings;
using UIValues = Tellevio.CorelDraw.Models.UIValues;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Tellevio.CorelDraw.UI.UIModels;
using Tellevio.CorelDraw.UI.UserSettingsControls;

namespace Tellevio.CorelDraw.UI.TellevioViews
{
	/// <summary>
	/// Interaktionslogik für WindowTaskSettings.xaml
	/// </summary>
	public partial class WindowTaskSettings
	{
		public WindowTaskSettings()
		{
			InitializeComponent();
			WindowHelper.CenterOnCurrentScreen(this);
			// Items are addressed by index, so indices 0, 1 and 2 rely on the order of the tree's
			// top-level items in XAML.
			var defaultvalue = (TreeViewItem)TaskSettingsTrv.Items[0];
			defaultvalue.IsExpanded = true;
			
			//Activate last viewed Menuitem
			if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextExport)
			{
 				TreeViewItem Exportvalue = (TreeViewItem)TaskSettingsTrv.Items[1];
				// Selecting the node triggers TaskSettingsTrv_SelectedItemChanged, which loads the
				// export settings control.
				Exportvalue.IsSelected = true;
			}

			if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextImport)
			{
				TreeViewItem Importvalue = (TreeViewItem)TaskSettingsTrv.Items[2];
				Importvalue.IsSelected = true;
			}
			LeftArrowClicked += WindowTask_LeftArrowClicked;
			RightArrowClicked += WindowTask_RightArrowClicked;
		}

		private void WindowTask_RightArrowClicked(object sender, EventArgs e)
		{
			var (winLeft, winTop, winWidth, winHeight, winState) = WindowHelper.GetSize(this);
			Close();
			((MainWindow)Application.Current.MainWindow).ShowInTaskbar = false;
			var window = new WindowSaveResult() as Window;
			WindowHelper.SetSize(window, winLeft, winTop, winWidth, winHeight, winState);
			window.ShowDialog();

		}

		private void WindowTask_LeftArrowClicked(object sender, EventArgs e)
		{
			var (winLeft, winTop, winWidth, winHeight, winState) = WindowHelper.GetSize(this);
			Close();
			((MainWindow)Application.Current.MainWindow).ShowInTaskbar = false;
			var window = new WindowDocumentSelection() as Window;
			WindowHelper.SetSize(window, winLeft, winTop, winWidth, winHeight, winState);
			window.ShowDialog();
		}
		private void TaskSettingsTrv_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var oldValue = e.OldValue;
			var item = e.NewValue as TreeViewItem;
			
			//Activate one of Menuitem Settings
			switch (item.Name)
			{
				case "VersionTreev":
					var version = new UserControl_Setting_General();
					UserControlDisplay.Content = version;
					break;
				case "ExportTreev":
					var export = new UserControl_Setting_Export();
					UserControlDisplay.Content = export;
					break;
				case "ImportTreev":
					var import = new UserControl_Setting_Import();
					UserControlDisplay.Content = import;
					break;
				case "ConfigFileTreev":
					var config = new UserControl_Settings_ConfigFile();
					UserControlDisplay.Content = config;
					break;
			}
		}
		public SettingsContainer Settings => SettingsContainer.Instance;

		private void Closing_Windows(object sender, CancelEventArgs e)
		{
			((MainWindow)Application.Current.MainWindow).ShowInTaskbar = true;
		}
	}
}

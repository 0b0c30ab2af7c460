/*
 * Last step of the task wizard, where the user sets the result folder and, for text export, a list
 * of language subfolders. The left arrow reopens WindowTaskSettings at this window's position and
 * size, and the right arrow just closes. The language list is the shared
 * SettingsContainer.LanguageFolders collection, so add, delete and clear act directly on the
 * settings that the grid displays. While a step is open, the main window is hidden from the
 * taskbar. Closing_Windows shows it there again.
 */
using Microsoft.Win32;
using Tellevio.CorelDraw.Settings;
using UIValues = Tellevio.CorelDraw.Models.UIValues;
using Tellevio.CorelDraw.UI;
using Tellevio.CorelDraw.UI.Helper;
using Tellevio.CorelDraw.UI.UIModels;
using Tellevio.CorelDraw.UI.UserSettingsControls;
using Tellevio.CorelDraw.Wpf.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Tellevio.Helpers;
using Tellevio.CorelDraw.Base;

namespace Tellevio.CorelDraw.UI.TellevioViews
{
	/// <summary>
	/// Interaktionslogik für WindowSaveResult.xaml
	/// </summary>
	public partial class WindowSaveResult
	{
		public WindowSaveResult()
		{
			InitializeComponent();
			WindowHelper.CenterOnCurrentScreen(this);
			// The folder box starts from the input folder, not the output folder.
			FolderSaveTB.Text = SettingsContainer.Instance.InputFolder;

			LeftArrowClicked += WindowTask_LeftArrowClicked; 
			RightArrowClicked += WindowTask_RightArrowClicked;
		

			//activate Subfolder Settings if Subfolder function is selected
			if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextExport) 
			{
				CreateSubfolderChkBox.Visibility = Visibility.Visible;
				// The language grid and button panel appear only if the checkbox is already
				// checked when the window opens. For tasks other than export and import, the XAML
				// defaults stay unchanged.
				if (CreateSubfolderChkBox.IsChecked == true)
				{
					LanguageFolderGrid.Visibility = Visibility.Visible;
					ButtonPanelSaveLocation.Visibility = Visibility.Visible;
				}
			}

			//Hide Subfolder-Settings if the import function is selected
			if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextImport)  
			{
				CreateSubfolderChkBox.Visibility = Visibility.Hidden;
				LanguageFolderGrid.Visibility = Visibility.Hidden;
				ButtonPanelSaveLocation.Visibility = Visibility.Hidden;
			}
		}

		private void WindowTask_RightArrowClicked(object sender, EventArgs e)
		{
			Close();
		}

		private void WindowTask_LeftArrowClicked(object sender, EventArgs e)
		{
			// The geometry is read before Close() so that the previous step reopens in the same
			// place and at the same size.
			var (winLeft, winTop, winWidth, winHeight, winState) = WindowHelper.GetSize(this);
			Close();
			((MainWindow)Application.Current.MainWindow).ShowInTaskbar = false;
			var window = new WindowTaskSettings() as Window;
			WindowHelper.SetSize(window, winLeft, winTop, winWidth, winHeight, winState);
			window.ShowDialog();
		}

		public SettingsContainer Settings => SettingsContainer.Instance;

		//Add subfolders per name to Grid
		private void AddToLanguageFolders_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Empty input adds nothing. Otherwise the sanitized name is written back to the
				// text box, and its full path under OutputFolder is stored. New entries start
				// active and not marked for deletion.
				if (!string.IsNullOrEmpty(LanguageTB.Text))
				{
					LanguageTB.Text = TellevioHelpers.ReplaceInvalidCharsOfFilname(LanguageTB.Text);
					Settings.LanguageFolders.Add(new LanguageFoldersforGrid()
					{
						LanguageFolders = System.IO.Path.Combine(Settings.OutputFolder, LanguageTB.Text),
						ActivateFolder = true,
						DeleteFolder = false,
					});
				}
			}
			catch (Exception)
			{
			}
		}

		//Delete selected subfolders from Grid
		private void DeleteSelectedItemsFromDGrid_Click(object sender, RoutedEventArgs e)
		{
			if (LanguageFolderGrid.SelectedCells != null)
			{
				// Removes the rows whose DeleteFolder box is ticked, whatever the cell selection
				// is. ToList takes a snapshot first, because removing items while enumerating the
				// live collection would throw.
				foreach (var item in Settings.LanguageFolders.Where(x => x.DeleteFolder == true).ToList())
				{
					Settings.LanguageFolders.Remove(item);
				}
			}
		}


		//Delete all subfolders from Grid
		private void RemoveAllAllItemsOfDatagrid_Click(object sender, RoutedEventArgs e)
		{
			Settings.LanguageFolders.Clear();
		}

		private void LanguageFolderGrid_Loaded(object sender, RoutedEventArgs e)
		{
			var check = SettingsContainer.Instance.SaveSettingsCreateSubFolders;
		}

		//Button to pick the folder for the results
		private void FolderPickerBtn(object sender, RoutedEventArgs e)
		{
			// The picker opens at the input folder. The text box changes only when the dialog is
			// confirmed.
			var folderPicker = new FolderPicker()
			{
				InputPath = Settings.InputFolder
			};
			if (folderPicker.ShowDialog(this, false) == true)
				FolderSaveTB.Text = folderPicker.ResultPath;
		}
		private void Closing_Windows(object sender, CancelEventArgs e)
		{
			((MainWindow)Application.Current.MainWindow).ShowInTaskbar = true;
		}
	}
}

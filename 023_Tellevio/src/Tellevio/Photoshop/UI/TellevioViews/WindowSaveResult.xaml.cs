using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Settings;
using Tellevio.Photoshop.UI.Helper;
using Tellevio.Photoshop.UI.UIModels;
using Tellevio.Photoshop.Wpf.Controls;
using Tellevio.Helpers;

namespace Tellevio.Photoshop.UI.TellevioViews
{
    /// <summary>
    /// Interaction logic for WindowSaveResult.xaml
    /// </summary>
    public class WindowSaveResult : TellevioWindow, System.Windows.Markup.IComponentConnector
    {
        internal System.Windows.Controls.TextBox FolderSaveTB;
        internal System.Windows.Controls.CheckBox CreateSubfolderChkBox;
        internal System.Windows.Controls.DataGrid LanguageFolderGrid;
        internal System.Windows.Controls.StackPanel ButtonPanelSaveLocation;
        internal System.Windows.Controls.TextBox LanguageTB;

        private bool _contentLoaded;
        public WindowSaveResult()
        {
            InitializeComponent();
            WindowHelper.CenterOnCurrentScreen(this);

            FolderSaveTB.Text = SettingsContainer.Instance.InputFolder;

            LeftArrowClicked += WindowTask_LeftArrowClicked;
            RightArrowClicked += WindowTask_RightArrowClicked;

            // Language Folder Settings
            if (Settings.SelectedTaskValue == TasksSelections.TextExport)
            {
                CreateSubfolderChkBox.Visibility = Visibility.Visible;

                // Can also be saved in other folders.
                if (CreateSubfolderChkBox.IsChecked == true)
                {
                    LanguageFolderGrid.Visibility = Visibility.Visible;
                    ButtonPanelSaveLocation.Visibility = Visibility.Visible;
                }
            }


            if (Settings.SelectedTaskValue == TasksSelections.TextImport)
            {
                CreateSubfolderChkBox.Visibility = Visibility.Hidden;
                // No language Folder shown
                LanguageFolderGrid.Visibility = Visibility.Hidden;
                ButtonPanelSaveLocation.Visibility = Visibility.Hidden;
            }
        }

        private void WindowTask_RightArrowClicked(object? sender, EventArgs? e)
        {
            this.Close();
        }

        private void WindowTask_LeftArrowClicked(object? sender, EventArgs? e)
        {
            // Save size
            var (width, height, left, top, windowState) = WindowHelper.GetSize(this);

            Close();
            ((MainWindow)Application.Current.MainWindow).ShowInTaskbar = false;

            var window = new WindowTaskSettings();
            WindowHelper.SetSize(window, width, height, left, top, windowState);
            window.ShowDialog();
        }

        /// <summary>
        /// Provides access to the application settings.
        /// </summary>
        public SettingsContainer Settings
        {
            get => SettingsContainer.Instance;
        }

        /// <summary>
        /// Adds a new language folder path entry to the settings.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void AddToLanguageFolders_Click(object sender, RoutedEventArgs e)  // Add the Text TB by pressing Enter in the save entry
        {
            try
            {
                if (string.IsNullOrEmpty(LanguageTB.Text))
                {
                    return;
                }
                LanguageTB.Text = TellevioHelpers.ReplaceInvalidCharsOfFilname(LanguageTB.Text);

                Settings.LanguageFolders.Add(new LanguageFoldersforGrid()
                {
                    LanguageFolders = Path.Combine(Settings.OutputFolder, LanguageTB.Text),
                    ActivateFolder = true,
                    DeleteFolder = false,
                });
            }
            catch (Exception)
            {
                // Ignore exceptions
            }
        }

        private void DeleteSelectedItemsFromDGrid_Click(object sender, RoutedEventArgs e)
        {
            if (LanguageFolderGrid.SelectedCells is not null)
            {
                foreach (var item in Settings.LanguageFolders.Where(x => x.DeleteFolder == true).ToList())
                {
                    Settings.LanguageFolders.Remove(item);
                }
            }
        }

        private void RemoveAllAllItemsOfDatagrid_Click(object sender, RoutedEventArgs e)
        {
            Settings.LanguageFolders.Clear();
        }

        private void LanguageFolderGrid_Loaded(object sender, RoutedEventArgs e)
        {
            bool saveSettingsCreateSubFolders = SettingsContainer.Instance.SaveSettingsCreateSubFolders;
        }


        private void FolderPickerBtn(object sender, RoutedEventArgs e)  // Selection of the output route with FolderPicker
        {
            FolderPicker folderPickerSave = new();
            folderPickerSave.InputPath = Settings.InputFolder;
            if (folderPickerSave.ShowDialog(this) == true)
            {
                FolderSaveTB.Text = folderPickerSave.ResultPath;
            }
        }

        void Closing_Windows(object? sender, CancelEventArgs? e)
        {
            ((MainWindow)Application.Current.MainWindow).ShowInTaskbar = true;
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "11.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new("/OblaNia;component/tellevioviews/windowsavelocation.xaml", UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "11.0.0.0")]
        [DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((WindowSaveResult)target).Closing += new System.ComponentModel.CancelEventHandler(this.Closing_Windows);
                    break;
                case 2:
                    ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.FolderPickerBtn);
                    break;
                case 3:
                    this.FolderSaveTB = (System.Windows.Controls.TextBox)target;
                    break;
                case 4:
                    this.CreateSubfolderChkBox = (System.Windows.Controls.CheckBox)target;
                    break;
                case 5:
                    this.LanguageFolderGrid = (System.Windows.Controls.DataGrid)target;
                    LanguageFolderGrid.Loaded += new System.Windows.RoutedEventHandler(this.LanguageFolderGrid_Loaded);
                    break;
                case 6:
                    this.ButtonPanelSaveLocation = (System.Windows.Controls.StackPanel)target;
                    break;
                case 7:
                    this.LanguageTB = (System.Windows.Controls.TextBox)target;
                    break;
                case 8:
                    ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.AddToLanguageFolders_Click);
                    break;
                case 9:
                    ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(DeleteSelectedItemsFromDGrid_Click);
                    break;
                case 10:
                    ((System.Windows.Controls.Button)target).Click += new System.Windows.RoutedEventHandler(this.RemoveAllAllItemsOfDatagrid_Click);
                    break;
                default:
                    _contentLoaded = true;
                    break;
            }
        }
    }
}

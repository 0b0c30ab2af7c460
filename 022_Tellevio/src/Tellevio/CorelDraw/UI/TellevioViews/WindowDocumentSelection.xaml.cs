/*
 * Lets the user pick the input files for the current export or import task. The list is the
 * default collection view over the settings singleton's FilesToProcess, filtered by file name from
 * the filter box. The window listens to the singleton's PropertyChanged and re-attaches the view
 * when FilesToProcess is reported as changed. After check changes, RefreshFilesToProcesslist
 * assigns that property to itself. The arrow buttons close this window and open the previous or
 * next step as a modal window with the same size values. A context menu copies the paths of
 * highlighted rows, and preflight checks the checked files.
 */
using MaterialDesignThemes.Wpf;
using Tellevio.CorelDraw.Models;
using Tellevio.CorelDraw.Models.UIValues;
using Tellevio.CorelDraw.Settings;
using Tellevio.CorelDraw.UI.Helper;
using Tellevio.CorelDraw.UI.UIModels;
using Tellevio.CorelDraw.Wpf.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MessageBox = System.Windows.MessageBox;

namespace Tellevio.CorelDraw.UI.TellevioViews;

/// <summary>
/// Interaktionslogik für WindowDocumentSelection.xaml
/// </summary>
public partial class WindowDocumentSelection : TellevioWindow
{
    /// <summary>
    /// Null until AttachFilesView runs with a non-null collection, so the filter and selection code
    /// reads it with null checks.
    /// </summary>
    private ICollectionView? _FilesView;
    /// <summary>
    /// True only while SyncSelectionWithCurrentFilter rewrites many Selected flags, so CheckEvent
    /// and UncheckEvent return early. One refresh then runs after the loop instead.
    /// </summary>
    private bool _suppressCheckToggleHandling = false;
    public Settings.SettingsContainer Settings => SettingsContainer.Instance;

    public WindowDocumentSelection()
    {
        InitializeComponent();
        Helper.WindowHelper.CenterOnCurrentScreen(this);

        // subscribe on the singleton instead of the window for proper events
        Settings.PropertyChanged += Settings_PropertyChanged;

        // Attaching on Loaded lets the filter text box exist before the view's filter reads it.
        Loaded += (_, __) =>
        {
            AttachFilesView();
        };

        // The singleton outlives this window, so without unsubscribing the handler would keep
        // running for a closed window.
        Unloaded += (_, __) =>
        {
            Settings.PropertyChanged -= Settings_PropertyChanged;
        };

        #region fill the input file types listbox 
        // Starts from every enum value and keeps only the one type the task lists.
        var selectedValues = Enum.GetValues(typeof(ImportFileTypes))
                         .OfType<ImportFileTypes>()
                         .ToList();
        // The box shows the file type that the task lists: drawings for the export, the export's
        // Word files for the import.
        IEnumerable filteredSelection = null;
        // For any other task filteredSelection stays null, so the list box shows no entries.
        if (Settings.SelectedTaskValue == TasksSelections.TextExport)
        {
            filteredSelection = selectedValues.Where(v => v == ImportFileTypes.CDR);
        }
        else if (Settings.SelectedTaskValue == TasksSelections.TextImport)
            filteredSelection = selectedValues.Where(v => v == ImportFileTypes.DOCX);
        InputFileTypesListBox.ItemsSource = filteredSelection;
        #endregion

        #region Preflight-Button: only in the export task
        if (Settings.SelectedTaskValue == TasksSelections.TextExport)
        {
            PreflightBtn.Visibility = Visibility.Visible;
        }
        else
        {
            PreflightBtn.Visibility = Visibility.Collapsed;
        }
        #endregion

        // Both arrow events are raised by the TellevioWindow base and lead to the neighbouring
        // step windows.
        LeftArrowClicked += WindowTask_LeftArrowClicked;
        RightArrowClicked += WindowTask_RightArrowClicked;
    }

    /// <summary>
    /// Other property names are ignored. A reassigned collection is a new object, so the view must
    /// be rebuilt for it.
    /// </summary>
    private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Settings.FilesToProcess))
        {
            // rebind on UI thread
            Dispatcher.Invoke(AttachFilesView);
        }
    }

    private void AttachFilesView()
    {
        if (Settings.FilesToProcess == null)
            return;

        // GetDefaultView returns the one shared view for this collection, so the filter also
        // applies to other controls bound straight to it. Setting Filter replaces any earlier
        // filter.
        _FilesView = CollectionViewSource.GetDefaultView(Settings.FilesToProcess);
        _FilesView.Filter = FilterFiles;
        _FilesView.Refresh();
    }

    /// <summary>
    /// Matches case-insensitively on the file name only, not the folder. "logo" keeps
    /// "C:\Work\Logo_v2.cdr" but hides "C:\logo\card.cdr". Non-model items are hidden, and an empty
    /// or blank query shows everything.
    /// </summary>
    private bool FilterFiles(object obj)
    {
        if (obj is not InputSelectedFileModel file)
            return false;

        var q = FilterTextBox?.Text?.Trim();
        if (string.IsNullOrWhiteSpace(q))
            return true;

        var name = Path.GetFileName(file.FilePath ?? "");
        return name.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    #region Windows EventHandler
    /// <summary>
    /// Closes first, then hides the main window's taskbar entry. ShowDialog blocks here until the
    /// next window closes, and Closing_Windows turns the taskbar entry back on.
    /// </summary>
    private void WindowTask_RightArrowClicked(object? sender, EventArgs e)
    {
        var size = WindowHelper.GetSize(this);
        Close();

        ((MainWindow)System.Windows.Application.Current.MainWindow).ShowInTaskbar = false;
        System.Windows.Window wAppSettings = new WindowTaskSettings();
        WindowHelper.SetSize(wAppSettings, size.Item1, size.Item2, size.Item3, size.Item4, size.Item5);
        wAppSettings.ShowDialog();
    }

    private void WindowTask_LeftArrowClicked(object? sender, EventArgs e)
    {
        var size = WindowHelper.GetSize(this);
        Close();

        ((MainWindow)System.Windows.Application.Current.MainWindow).ShowInTaskbar = false;
        System.Windows.Window wAppSettings = new WindowTask();
        WindowHelper.SetSize(wAppSettings, size.Item1, size.Item2, size.Item3, size.Item4, size.Item5);
        wAppSettings.ShowDialog();
    }
    #endregion
    #region xaml eventhandler

    /// <summary>
    /// When InputFolder does not exist, it falls back to the first ready drive. lst[0] is always
    /// the first drive added, so the repeated assignment keeps it. If no drive is ready, the folder
    /// is left as it was.
    /// </summary>
    private void FolderPickerBtn(object sender, RoutedEventArgs e)
    {
        var lst = new List<string>();
        if (!Directory.Exists(Settings.InputFolder))
        {
            var drives = DriveInfo.GetDrives().Where(theDrive => theDrive.IsReady);

            foreach (var drive in drives)
            {
                lst.Add(drive.Name);
                Settings.InputFolder = lst[0];
            }
        }

        var dlg = new FolderPicker();
        dlg.InputPath = Settings.InputFolder;
        if (dlg.ShowDialog(this, false) == true)
            FolderTB.Text = dlg.ResultPath;
    }

    /// <summary>
    /// Acts on highlighted rows (SelectedItems), not on the model's Selected check flag that it
    /// changes.
    /// </summary>
    private void UncheckSelectedBtn(object sender, RoutedEventArgs e)
    {
        foreach (var selectedFile in FileList.SelectedItems)
        {
            ((InputSelectedFileModel)selectedFile).Selected = false;
        }
        RefreshFilesToProcesslist();
        // Set ListBoxItem to unselect 
        this.uncheckSelected_lb.IsSelected = false;
    }
    private void CheckSelectedBtn(object sender, RoutedEventArgs e)
    {
        foreach (var selectedFile in FileList.SelectedItems)
        {
            ((InputSelectedFileModel)selectedFile).Selected = true;
        }
        RefreshFilesToProcesslist();
        // Set ListBoxItem to unselect 
        this.checkSelected_lb.IsSelected = false;
    }
    /// <summary>
    /// Unlike the "selected" variants, this covers every file, including those the filter hides.
    /// </summary>
    private void UncheckAllBtn(object sender, RoutedEventArgs e)
    {
        foreach (var selectedFile in Settings.FilesToProcess)
        {
            selectedFile.Selected = false;
        }
        RefreshFilesToProcesslist();
        // Set ListBoxItem to unselect 
        this.uncheck_lb.IsSelected = false;
    }
    private void CheckAllBtn(object sender, RoutedEventArgs e)
    {
        foreach (var selectedFile in Settings.FilesToProcess)
        {
            selectedFile.Selected = true;
        }
        RefreshFilesToProcesslist();

        // Set ListBoxItem to unselect 
        this.checkAll_lb.IsSelected = false;
    }

    /// <summary>
    /// Opens the file with its associated application through the shell. Failures are swallowed.
    /// </summary>
    private void listViewItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        var filepath = (((sender as ListViewItem).Content) as InputSelectedFileModel).FilePath;
        using (Process fileopener = new Process())
        {
            fileopener.StartInfo = new ProcessStartInfo(@filepath)
            {
                UseShellExecute = true
            };
            try
            {
                fileopener.Start();
            }
            catch (Exception)
            {
                // The file is gone or no application is associated with it.
            }
        }
    }

    private void CheckEvent(object sender, RoutedEventArgs e)
    {
        if (_suppressCheckToggleHandling) return;
        RefreshFilesToProcesslist();
    }

    private void UncheckEvent(object sender, RoutedEventArgs e)
    {
        if (_suppressCheckToggleHandling) return;
        RefreshFilesToProcesslist();
    }
    /// <summary>
    /// While a filter is active, this checks exactly the visible files and unchecks every hidden
    /// one. With a.cdr, b.cdr and logo.cdr and the filter "logo", only logo.cdr ends up checked.
    /// Clearing the filter returns early and leaves the checks as they are.
    /// </summary>
    private void SyncSelectionWithCurrentFilter()
    {
        if (_FilesView == null || Settings.FilesToProcess == null)
            return;

        // Wenn kein Filter aktiv ist, nichts tun
        if (string.IsNullOrWhiteSpace(FilterTextBox?.Text))
            return;
        var selectedSet = new HashSet<InputSelectedFileModel>(_FilesView.Cast<InputSelectedFileModel>());

        _suppressCheckToggleHandling = true;
        try
        {
            foreach (var file in Settings.FilesToProcess)
            {
                file.Selected = selectedSet.Contains(file);
            }
        }
        finally
        {
            _suppressCheckToggleHandling = false;
        }

        RefreshFilesToProcesslist();
    }

    /// <summary>
    /// The view must refresh first so the sync and the first-item lookup see the new filter. Then
    /// the first visible file is highlighted and scrolled into view.
    /// </summary>
    private void FilterTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        _FilesView?.Refresh();
        SyncSelectionWithCurrentFilter();
        // Wichtig: beim Wechsel des Filters Selection sauber setzen
        var first = _FilesView?.Cast<InputSelectedFileModel>().FirstOrDefault();
        FileList.SelectedItem = first;

        if (first != null)
            FileList.ScrollIntoView(first);
    }

    /// <summary>
    /// Self-assignment of the property. If the settings object reports the change,
    /// Settings_PropertyChanged rebuilds and refilters the view.
    /// </summary>
    private void RefreshFilesToProcesslist()
    {
        Settings.FilesToProcess = Settings.FilesToProcess;
    }

    /// <summary>
    /// Collects the paths of all checked files. A null or empty result shows a message instead of
    /// opening the results window.
    /// </summary>
    private void PreflightBtn_Click(object sender, RoutedEventArgs e)
    {
        var selectedFiles = Settings.FilesToProcess?
            .Where(f => f.Selected)
            .Select(f => f.FilePath)
            .ToList();

        if (selectedFiles == null || selectedFiles.Count == 0)
        {
            System.Windows.MessageBox.Show(
                this,
                Tellevio.CorelDraw.Language.Resources.Preflight_NoFilesSelected,
                Tellevio.CorelDraw.Language.Resources.Preflight_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Information);
            return;
        }

        var win = new WindowPreflightResults(selectedFiles);
        win.Owner = this;   // Parent setzen
        win.ShowDialog();
    }

    /// <summary>
    /// Opens the path in the folder box through the shell. If that throws, plain Explorer opens
    /// instead.
    /// </summary>
    private void OpenExploreBtn_Click(object sender, RoutedEventArgs e)
    {
        Process process = new Process();
        process.StartInfo.UseShellExecute = true;

        try
        {
            process.StartInfo.FileName = FolderTB.Text;
            process.Start();
        }
        catch (Exception)
        {
            process.StartInfo.FileName = "explorer.exe";
            process.Start();
        }
    }
    #endregion

    /// <summary>
    /// Right-clicking a row that is not highlighted makes it the only highlighted row, so the
    /// context menu acts on it. Right-clicking inside an existing multi-selection keeps that
    /// selection.
    /// </summary>
    private void ListViewItem_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        var item = sender as ListViewItem;
        if (item != null && !item.IsSelected)
        {
            FileList.SelectedItems.Clear();
            item.IsSelected = true;
        }
    }

    private void CopyFullPath_Click(object sender, RoutedEventArgs e)
    {
        CopyHighlightedFilesToClipboard(file => file.FilePath);
    }

    private void CopyFileName_Click(object sender, RoutedEventArgs e)
    {
        CopyHighlightedFilesToClipboard(file => Path.GetFileName(file.FilePath));
    }

    /// <summary>
    /// Walks the list's items in display order and keeps the highlighted ones. It maps each through
    /// the selector and drops null or empty strings. Two rows give two lines joined by newlines.
    /// The second argument keeps the data on the clipboard after the application exits.
    /// </summary>
    private void CopyHighlightedFilesToClipboard(Func<InputSelectedFileModel, string?> text)
    {
        var selectedFiles = FileList.Items
            .Cast<InputSelectedFileModel>()
            .Where(IsFileHighlighted)
            .Select(text)
            .Where(line => !string.IsNullOrEmpty(line))
            .ToList();

        if (selectedFiles.Count == 0)
            return;

        try
        {
            System.Windows.Clipboard.SetDataObject(string.Join(Environment.NewLine, selectedFiles), true);
        }
        catch (Exception)
        {
            // Clipboard ist zeitweise gesperrt
        }
    }

    private bool IsFileHighlighted(InputSelectedFileModel file) => FileList.SelectedItems.Contains(file);

    /// <summary>
    /// Reloads the file list through the settings, then triggers the rebind.
    /// </summary>
    private void RefreshDocumentList_Click(object sender, RoutedEventArgs e)
    {
        Settings.SetFilesToProcess();
        RefreshFilesToProcesslist();
    }

    /// <summary>
    /// Restores the main window's taskbar entry that the arrow handlers hid.
    /// </summary>
    private void Closing_Windows(object sender, CancelEventArgs e)
    {
        ((MainWindow)System.Windows.Application.Current.MainWindow).ShowInTaskbar = true;
    }

    private void FolderTB_TextChanged(object sender, TextChangedEventArgs e)
    {
        FolderTB.MaxLength = 245; // Patch-Fix max length on windows path. Memo: Maxlength is 259
    }
}

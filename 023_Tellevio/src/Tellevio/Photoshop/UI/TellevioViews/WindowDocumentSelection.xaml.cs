/*
 * A WPF window where the user picks which documents a task will process, with all state kept in
 * the shared SettingsContainer singleton. The constructor chooses the input file types offered for
 * the selected task. On load, the window wraps Settings.FilesToProcess in its default collection
 * view, which the filter text box narrows by file name. Check and uncheck actions change each
 * model's Selected flag and then assign FilesToProcess to itself; when the settings report that
 * property as changed, the view is attached again on the UI thread. The arrow buttons close this
 * window and open the previous or next step as a modal dialog at the same position and size.
 */
using Tellevio.Helpers;
using Tellevio.Photoshop.Export;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Import;
using Tellevio.Photoshop.Models;
using Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Settings;
using Tellevio.Photoshop.UI.Helper;
using Tellevio.Photoshop.UI.UIModels;
using static Tellevio.Photoshop.UI.Util.VisualTreeSearch;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Tellevio.Photoshop.Wpf.Controls;
using MessageBox = System.Windows.MessageBox;

namespace Tellevio.Photoshop.UI.TellevioViews
{
    /// <summary>
    /// Interaktionslogik für WindowDocumentSelection.xaml
    /// </summary>
    public partial class WindowDocumentSelection : TellevioWindow
    {
        /// <summary>
        /// Null until AttachFilesView finds a non-null collection. GetDefaultView returns the one
        /// view WPF shares for a collection, so the Filter set on it applies wherever that
        /// collection is bound without its own view.
        /// </summary>
        private ICollectionView m_FilesView;
        /// <summary>
        /// True only while SyncSelectionWithCurrentFilter sets Selected in bulk. Any Checked or
        /// Unchecked handlers that fire meanwhile return at once, and a single refresh runs at the
        /// end instead of one per item.
        /// </summary>
        private bool m_SuppressCheckToggleHandling;

        public WindowDocumentSelection()
        {
            InitializeComponent();

            // Settings is a long-lived singleton, so the handler is removed again on Unloaded to
            // stop it calling into a closed window.
            Settings.PropertyChanged += Settings_PropertyChanged; //Enable PropertyChange notification handler
            Loaded += (_, __) => AttachFilesView(); //subscribe to the Loaded event and populate the list views
            Unloaded += (_, __) => Settings.PropertyChanged -= Settings_PropertyChanged;

            WindowHelper.CenterOnCurrentScreen(this);
            // Holds the file types offered in InputFileTypesListBox; it stays null when no branch
            // below matches, and a null ItemsSource shows nothing.
            System.Collections.IEnumerable countries = null;
            // Export allows PSD only; Import, Merge and Split allow DOCX and XML. Any other
            // task leaves the type list empty.
            if (Settings.SelectedTaskValue == TasksSelections.TextExport)
                countries = Enum.GetValues(typeof(ImportFileTypes)).OfType<ImportFileTypes>().ToList().Where(v => v == ImportFileTypes.PSD);
            else if (Settings.SelectedTaskValue == TasksSelections.TextImport)
            {
                // Where is lazy, so the filter over the materialised enum list runs again each
                // time the list box enumerates it.
                countries = Enum.GetValues(typeof(ImportFileTypes)).OfType<ImportFileTypes>().ToList().Where(v => v == ImportFileTypes.DOCX || v == ImportFileTypes.XML);
            }
            else if (Settings.SelectedTaskValue == TasksSelections.MergeForDeeplTranslate || Settings.SelectedTaskValue == TasksSelections.SplitAfterDeeplTranslate)
            {
                countries = Enum.GetValues(typeof(ImportFileTypes)).OfType<ImportFileTypes>().ToList().Where(v => v == ImportFileTypes.DOCX || v == ImportFileTypes.XML);
            }

            InputFileTypesListBox.ItemsSource = countries;
            // Preflight checks are offered only for the export task.
            PreflightBtn.Visibility = Settings.SelectedTaskValue == TasksSelections.TextExport
                ? Visibility.Visible
                : Visibility.Collapsed;
            LeftArrowClicked += WindowTask_LeftArrowClicked;
            RightArrowClicked += WindowTask_RightArrowClicked;
        }
        #region Functions
        /// <summary>
        /// Each access returns the same singleton, so every window reads and writes one shared
        /// settings state.
        /// </summary>
        public SettingsContainer Settings => SettingsContainer.Instance;
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Dispatcher.Invoke runs AttachFilesView synchronously on the UI thread, because the
            // notification may arrive from another thread. When called from the UI thread, it runs
            // directly.
            if (e.PropertyName == nameof(SettingsContainer.FilesToProcess))

            { Dispatcher.Invoke(new Action(AttachFilesView)); }
        }
        private void AttachFilesView()
        {
            // With no collection, m_FilesView stays null. Callers use null-conditional access for
            // that reason.
            if (Settings.FilesToProcess == null) { return; }//Safeguard        
            // Runs again on every FilesToProcess change, so a newly assigned collection instance
            // also gets the filter. Refresh reapplies the current filter text.
            m_FilesView = CollectionViewSource.GetDefaultView(Settings.FilesToProcess);
            m_FilesView.Filter = FilterFiles;
            m_FilesView.Refresh();
        }
        private bool FilterFiles(object obj)
        {
            // Objects that are not InputSelectedFileModel are always hidden.
            if (obj is not InputSelectedFileModel file) return false;

            var filter = FilterTextBox?.Text?.Trim();
            if (string.IsNullOrWhiteSpace(filter)) return true;

            // Only the file name is matched, so text that appears only in the folder part hides
            // the file. For example, filter "psd" matches "Cover.PSD", because the comparison
            // ignores case. A null FilePath becomes an empty name, which no non-empty filter
            // matches.
            var fileName = Path.GetFileName(file.FilePath ?? "");
            return fileName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
        private void WindowTask_RightArrowClicked(object sender, EventArgs e)
        {         
            // The size is read before Close so the next window can open at the same bounds.
            // ShowDialog then blocks inside this handler until that window closes.
            var size = WindowHelper.GetSize(this);
            Close();
            (System.Windows.Application.Current.MainWindow as MainWindow).ShowInTaskbar = false;
            // Setting ShowInTaskbar to false after Close undoes the true that Closing_Windows sets
            // during closing.
            Window task = new WindowTaskSettings();
            WindowHelper.SetSize(task, size.left, size.top, size.width, size.height, size.state);
            task.ShowDialog();
        }
        private void WindowTask_LeftArrowClicked(object sender, EventArgs e)
        {
            var size = WindowHelper.GetSize(this);
            Close();
            (System.Windows.Application.Current.MainWindow as MainWindow).ShowInTaskbar = false;
            Window task = new WindowTask();
            WindowHelper.SetSize(task, size.left, size.top, size.width, size.height, size.state);
            task.ShowDialog();
        }
        #endregion
        #region Folderpicker

        /// <summary>
        /// If InputFolder does not exist, it falls back to the first ready drive. With no ready
        /// drive, it stays unchanged.
        /// </summary>
        private void FolderPickerBtn(object sender, RoutedEventArgs e)
        {
            List<string> Dlist = new List<string>();
            if (!(Directory.Exists(Settings.InputFolder)))
            {
                foreach (DriveInfo drive in DriveInfo.GetDrives().Where(theDrive => theDrive.IsReady))
                {
                    Dlist.Add(drive.Name);
                    Settings.InputFolder = Dlist[0];
                }
            }
            FolderPicker fPicker = new FolderPicker();
            fPicker.InputPath = Settings.InputFolder;
            // The chosen path goes only into FolderTB; cancelling the dialog leaves the text as it
            // was.
            if (fPicker.ShowDialog(this) == true)
            {
                FolderTB.Text = fPicker.ResultPath;
            }
        }
        #endregion
        #region ByContextMenu
        /// <summary>
        /// Acts on the highlighted rows, not on the checkboxes, and deselects the menu entry
        /// afterwards.
        /// </summary>
        private void UncheckSelectedBtn(object sender, RoutedEventArgs e)
        {
            foreach (var selectedItem in FileList.SelectedItems)
            {
                ((InputSelectedFileModel)selectedItem).Selected = false;
            }
            RefreshFilesToProcesslist();
            uncheckSelected_lb.IsSelected = false;
        }
        private void CheckSelectedBtn(object sender, RoutedEventArgs e)
        {
            foreach (var selectedItem in FileList.SelectedItems)
            {
                ((InputSelectedFileModel)selectedItem).Selected = true;
            }
            RefreshFilesToProcesslist();
            checkSelected_lb.IsSelected = false;
        }

        /// <summary>
        /// Iterates the whole collection, so rows hidden by the filter are unchecked too.
        /// </summary>
        private void UncheckAllBtn(object sender, RoutedEventArgs e)
        {
            foreach (InputSelectedFileModel selectedItem in Settings.FilesToProcess)
            {
                selectedItem.Selected = false;
            }
            RefreshFilesToProcesslist();
            uncheck_lb.IsSelected = false;
        }

        private void CheckAllBtn(object sender, RoutedEventArgs e)
        {
            foreach (InputSelectedFileModel selectedItem in Settings.FilesToProcess)
            {
                selectedItem.Selected = true;
            }
            RefreshFilesToProcesslist();
            checkAll_lb.IsSelected = false;
        }

        #endregion
        #region Doubelclick and ContextMenu
        private void listViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            string path = ((InputSelectedFileModel)(sender as ListViewItem).Content).FilePath;
            using (Process sh = new Process())
            {
                // With UseShellExecute, Windows starts the application registered for the file
                // type. Disposing the Process object afterwards releases only the handle; the
                // started application keeps running.
                sh.StartInfo = new ProcessStartInfo(path)
                {
                    UseShellExecute = true
                };
                try
                {
                    sh.Start();
                }
                catch (Exception)
                {
                    // The file is gone or no application is associated with it.
                }
            }
        }
        #endregion
        #region Events
        private void CheckEvent(object sender, RoutedEventArgs e)
        {
            if (m_SuppressCheckToggleHandling) { return; }
            RefreshFilesToProcesslist();
        }
        private void UncheckEvent(object sender, RoutedEventArgs e)
        {
            if (m_SuppressCheckToggleHandling) { return; }
            RefreshFilesToProcesslist();
        }

        /// <summary>
        /// With a non-empty filter, checks exactly the visible files and unchecks every hidden one.
        /// For example, with a.psd, b.psd and cover.psd and filter "cover", only cover.psd stays
        /// Selected. An empty filter changes nothing, so clearing the filter keeps the last
        /// selection.
        /// </summary>
        private void SyncSelectionWithCurrentFilter()
        {
            if (m_FilesView == null || Settings.FilesToProcess == null)
                return;

            if (string.IsNullOrWhiteSpace(FilterTextBox?.Text))
                return;

            // The visible items are snapshotted into a set before any Selected flag changes, so
            // each membership test is a hash lookup.
            var visibleItems = m_FilesView.Cast<InputSelectedFileModel>().ToHashSet();

            // The finally block clears the flag even if a setter throws; otherwise all later check
            // handling would stay disabled.
            m_SuppressCheckToggleHandling = true;
            try
            {
                foreach (InputSelectedFileModel item in Settings.FilesToProcess)
                {
                    item.Selected = visibleItems.Contains(item);
                }
            }
            finally
            {
                m_SuppressCheckToggleHandling = false;
            }

            RefreshFilesToProcesslist();
        }

        #endregion
        #region FilesList Operations
        /// <summary>
        /// Assigns the same reference back; any effect comes only from the FilesToProcess setter.
        /// </summary>
        private void RefreshFilesToProcesslist() { Settings.FilesToProcess = Settings.FilesToProcess; }
        private void PreflightBtn_Click(object sender, RoutedEventArgs e)
        {
            // Uses the checked files, including checked files that the filter currently hides. A
            // null collection yields null here through the null-conditional operator.
            var selectedFiles = Settings.FilesToProcess
                ?.Where(f => f.Selected)
                .Select(f => f.FilePath)
                .ToList();

            if (selectedFiles == null || selectedFiles.Count == 0)
            {
                MessageBox.Show(this, Tellevio.Photoshop.Language.Resources.Preflight_NoFilesSelected,
                    Tellevio.Photoshop.Language.Resources.Preflight_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var results = new WindowPreflightResults(selectedFiles);
            // Setting Owner ties the modal results window to this window.
            results.Owner = this;
            results.ShowDialog();
        }

        private void OpenExploreBtn_Click(object sender, RoutedEventArgs e)
        {
            Process sh = new Process();
            sh.StartInfo.UseShellExecute = true;
            try
            {
                // An empty or invalid path in FolderTB makes Start throw, and the fallback opens
                // C:\ instead.
                sh.StartInfo.FileName = FolderTB.Text;
                sh.Start();
            }
            catch (Exception)
            {
                sh.StartInfo.FileName = @"C:\";
                sh.Start();
            }
        }
        private void ListViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListViewItem;
            // Right-clicking an unhighlighted row makes it the only highlighted row, so the
            // context menu acts on it. Right-clicking an already highlighted row keeps a multi-row
            // highlight.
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

        private void CopyHighlightedFilesToClipboard(Func<InputSelectedFileModel, string> text)
        {
            // Walks FileList.Items, so lines follow the list's display order, not the order rows
            // were clicked. Empty texts are dropped.
            List<string> lines = FileList.Items
                .Cast<InputSelectedFileModel>()
                .Where(file => FileList.SelectedItems.Contains(file))
                .Select(text)
                .Where(line => !string.IsNullOrEmpty(line))
                .ToList();

            if (lines.Count == 0)
                return;

            try
            {
                // Passing true keeps the text on the clipboard after the application exits.
                // Clipboard errors, such as the clipboard being held open by another process, are
                // ignored.
                Clipboard.SetDataObject(string.Join(Environment.NewLine, lines), true);
            }
            catch (Exception)
            {
            }
        }
        private void RefreshDocumentList_Click(object sender, RoutedEventArgs e)
        {
            Settings.SetFilesToProcess();
            RefreshFilesToProcesslist();
        }
        private void Closing_Windows(object sender, System.ComponentModel.CancelEventArgs e)
        {
            (System.Windows.Application.Current.MainWindow as MainWindow).ShowInTaskbar = true;
        }
        private void FolderTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            // MaxLength limits only further typing; text already longer than the limit is not cut.
            FolderTB.MaxLength = 245;
        }

        private void FilterTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The order matters: refresh the view for the new text, check exactly the visible
            // files, then highlight the first visible one. If nothing is visible, SelectedItem
            // becomes null and the highlight is cleared.
            m_FilesView?.Refresh();

            SyncSelectionWithCurrentFilter();

            var firstVisibleItem = m_FilesView?
                .Cast<InputSelectedFileModel>()
                .FirstOrDefault();

            FileList.SelectedItem = firstVisibleItem;

            if (firstVisibleItem != null)
            {
                FileList.ScrollIntoView(firstVisibleItem);
            }
        }
        #endregion

        private void ScrollToItem(object item)
        {
            if (item == null)
                return;

            FileList.ScrollIntoView(item);

            // The ScrollViewer is found by searching FileList's visual tree, so it exists only
            // once the template has been applied; before that, only ScrollIntoView takes effect.
            var scrollViewer = FindVisualChild<ScrollViewer>(FileList);
            if (scrollViewer != null)
            {
                var index = FileList.Items.IndexOf(item);

                // Scrollen nach oben, um das Element oben in der Liste zu platzieren
                scrollViewer.ScrollToVerticalOffset(index);
            }
        }
    }
}

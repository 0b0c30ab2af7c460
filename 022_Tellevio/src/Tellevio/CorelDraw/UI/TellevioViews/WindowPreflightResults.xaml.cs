/*
 * Shows a window that runs a CorelDRAW preflight over a given list of files and lists one result
 * row per file. Once the window has loaded, a background task starts CorelDRAW, checks the files
 * one after another and hands each result to the UI thread through the Dispatcher. A filtered
 * collection view, driven by the "only problems" checkbox, decides which rows are visible. The
 * results can be exported as semicolon-separated CSV, and closing the window requests
 * cancellation, which the loop checks between files.
 */
using log4net;
using Microsoft.Win32;
using Tellevio.CorelDraw.Export.Preflight;
using Tellevio.CorelDraw.Wpf.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LanguageResources = Tellevio.CorelDraw.Language.Resources;

namespace Tellevio.CorelDraw.UI.TellevioViews {
    public partial class WindowPreflightResults : TellevioWindow, INotifyPropertyChanged {

        #region private Objekt- und Klassenmembers

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Every finished result is kept here whatever the filter says; the list, the summary and
        /// the CSV export all read from it.
        /// </summary>
        private readonly ObservableCollection<PreflightFileResult> _Results;
        /// <summary>
        /// Cancelled only when the window closes; the background loop reads its token.
        /// </summary>
        private readonly CancellationTokenSource _Cancellation = new CancellationTokenSource();
        private readonly IReadOnlyList<string> _FilesToCheck;
        private string _ProgressText = string.Empty;
        private string _CorelDrawText = string.Empty;
        private int _VisibleCount;
        /// <summary>
        /// Default view over _Results, so the list binding sees the filter set in the constructor.
        /// </summary>
        private readonly ICollectionView _ResultsView;
        #endregion


        #region öffentliche Objekt- und Klassenmembers

        public ICollectionView ResultsView => _ResultsView;
        public string ProgressText {
            get => _ProgressText;
            private set {
                _ProgressText = value;
                OnPropertyChanged(nameof(ProgressText));
            }
        }
        public string CorelDrawText {
            get => _CorelDrawText;
            private set {
                _CorelDrawText = value;
                OnPropertyChanged(nameof(CorelDrawText));
            }
        }
        #endregion


        #region öffentliche Ereignisbehandler (EventHandler)

        public event PropertyChangedEventHandler? PropertyChanged;
        #endregion


        #region Construktoren und Destruktoren

        public WindowPreflightResults(IReadOnlyList<string> filesToCheck) {
            _Results = new ObservableCollection<PreflightFileResult>();
            _FilesToCheck = filesToCheck;
            _ResultsView = CollectionViewSource.GetDefaultView(_Results);
            // The filter is set before InitializeComponent, so IsRowVisible may run while
            // OnlyProblemsCB is still null; in that case it shows every row.
            ResultsView.Filter = IsRowVisible;
            InitializeComponent();
            // The run starts once the window has loaded, so the Dispatcher calls from the
            // background task have a live UI to update.
            Loaded += async (_, _) => await RunAsync();
        }
        #endregion

        #region private Mitgliederfunktionen

        /// <summary>
        /// Startet CorelDRAW und prüft alle angegebenen Dateien nacheinander
        /// in einem Hintergrund-Task. Fortschritt und Ergebnisse werden über
        /// den Dispatcher an die Oberfläche übergeben.
        /// </summary>
        private async Task RunAsync() {
            CancellationToken token = _Cancellation.Token;
            // Copies the files into an array so the loop has a fixed count to work through.
            string[] list = _FilesToCheck.ToArray();
            try {
                // Starting CorelDRAW and checking the files both happen off the UI thread, and
                // every UI change goes through Dispatcher.Invoke.
                await Task.Run(() => {
                    dynamic corelApp = DocumentPreflight.StartCorelDraw();
                    // If CorelDRAW cannot be started, only a message is shown and no file is
                    // checked.
                    if (corelApp == null) {
                        Dispatcher.Invoke(() => ProgressText = LanguageResources.Preflight_CorelDrawNotStarted);
                        return;
                    }
                    string photoshopText = DescribeCorelDraw(corelApp);
                    log.Info($"CorelDraw-Version fuer Preflight: {photoshopText}");
                    Dispatcher.Invoke(() => CorelDrawText = photoshopText);
                    for (int i = 0; i < list.Length; i++) {
                        // Cancellation is only checked before each file, so a file that is already
                        // being checked finishes first.
                        if (token.IsCancellationRequested) {
                            Dispatcher.Invoke(() => ProgressText = LanguageResources.Preflight_Cancelled);
                            return;
                        }
                        string path = list[i];
                        // One-based position for the display, e.g. the second of three files gives
                        // "2" of "3" with its file name.
                        int index = i + 1;
                        Dispatcher.Invoke(() => ProgressText = string.Format(LanguageResources.Preflight_Checking, index, list.Length, Path.GetFileName(path)));
                        PreflightFileResult result = DocumentPreflight.CheckFile(corelApp, path);
                        // Invoke is synchronous, so each result is added and the view refreshed
                        // before the next file is checked.
                        Dispatcher.Invoke(() => {
                            _Results.Add(result);
                            UpdateSummaryAndSelection();
                        });
                    }
                    Dispatcher.Invoke(() => ProgressText = $"{LanguageResources.Preflight_Done} · {Summary()}");
                }, token);
            }
            catch (Exception ex) {
                // After the await this runs back on the UI thread, so ProgressText is set directly
                // without the Dispatcher.
                log.Error("Preflight-Lauf konnte nicht abgeschlossen werden: " + ex);
                ProgressText = string.Format(LanguageResources.Preflight_CheckFailed, ex.Message);
            }
        }

        /// <summary>
        /// Beschreibt CorelDRAW ueber dessen Version fuer Logging und Anzeige.
        /// </summary>
        private static string DescribeCorelDraw(dynamic corelApp) {
            try {
                string version = Convert.ToString(corelApp.Version);
                // A null or empty version gives the placeholder text instead of an empty label.
                return string.IsNullOrEmpty(version) ? "(unbekannt)" : "CorelDRAW-Version: " + version;
            }
            catch (Exception ex) {
                log.Warn("CorelDRAW-Version konnte nicht ermittelt werden: " + ex.Message);
                return "(unbekannt)";
            }
        }

        private bool IsRowVisible(object entry) {
            // With the box unchecked or not yet created, every row passes the filter.
            if (OnlyProblemsCB?.IsChecked != true) {
                return true;
            }
            return ((PreflightFileResult)entry).HasProblems;
        }

        /// <summary>
        /// Aktualisiert die Auswahl nach Filter- oder Listenveraenderungen.
        /// </summary>
        private void UpdateSummaryAndSelection() {
            ResultsView.Refresh();
            // Counts only the rows that pass the filter, because the view is enumerated after
            // Refresh.
            _VisibleCount = ResultsView.Cast<object>().Count();
            // Selects the first visible row only when nothing is selected yet, so a selection the
            // user made is kept.
            if (ResultList.SelectedItem == null && _VisibleCount > 0) {
                ResultList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The files with problems, with warnings and without findings.
        /// </summary>
        private string Summary() => string.Format(LanguageResources.Preflight_Summary, _Results.Count(r => r.Status == PreflightStatus.Problem), _Results.Count(r => r.Status == PreflightStatus.Warning), _Results.Count(r => r.Status == PreflightStatus.OK));

        private void OnlyProblemsCB_Changed(object sender, RoutedEventArgs e) {
            // The checkbox can raise this during XAML setup before the window has loaded; those
            // calls are ignored.
            if (ResultsView == null || !IsLoaded) {
                return;
            }
            UpdateSummaryAndSelection();
            // The summary is only rebuilt once the run has finished, which is when ProgressText
            // starts with the done text.
            if (!string.IsNullOrEmpty(ProgressText) && ProgressText.StartsWith(LanguageResources.Preflight_Done, StringComparison.Ordinal)) {
                ProgressText = $"{LanguageResources.Preflight_Done} · {Summary()}";
            }
        }

        private void ExportCsvBtn_Click(object sender, RoutedEventArgs e) {
            if (_Results.Count == 0) {
                return;
            }
            SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", FileName = "Preflight-CorelDRAW.csv" };
            if (dialog.ShowDialog(this) != true) {
                return;
            }
            try {
                StringBuilder csv = new StringBuilder();
                // The header ends with an empty tenth column name, which heads the issues column
                // written below.
                csv.AppendLine(string.Join(";", LanguageResources.Preflight_ColFile, LanguageResources.Preflight_ColTexts, LanguageResources.Preflight_ColEmpty, LanguageResources.Preflight_ColLocked, LanguageResources.Preflight_ColHidden, LanguageResources.Preflight_ColOverset, LanguageResources.Preflight_ColFonts, LanguageResources.Preflight_ColSavedWith, LanguageResources.Preflight_ColStatus, string.Empty));
                foreach (PreflightFileResult result in _Results) {
                    // Counts are written unquoted, while text fields go through Csv; the issues
                    // are joined with ", " into one field.
                    csv.AppendLine(string.Join(";", Csv(result.FilePath), result.TextShapes, result.Empty, result.Locked, result.Hidden, result.Overset, Csv(result.FontsText), Csv(result.SavedWith), Csv(result.StatusText), Csv(string.Join(", ", result.Issues))));
                }
                // Writes UTF-8 with a byte order mark.
                File.WriteAllText(dialog.FileName, csv.ToString(), new UTF8Encoding(encoderShouldEmitUTF8Identifier: true));
            }
            catch (Exception ex) {
                log.Error("CSV-Export fehlgeschlagen: " + ex.Message);
                MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private static string Csv(string value) {
            if (value == null) {
                value = string.Empty;
            }
            // Wraps the value in quotes and doubles the quotes inside it, e.g. a"b becomes "a""b";
            // null becomes "".
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        private void Closing_Windows(object sender, CancelEventArgs e) {
            // Only asks the background loop to stop before its next file; it does not wait for it.
            _Cancellation.Cancel();
        }

        protected void OnPropertyChanged(string name) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}

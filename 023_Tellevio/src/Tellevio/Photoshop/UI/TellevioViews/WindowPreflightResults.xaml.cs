/*
 * Once loaded, the window starts Photoshop on a worker thread, runs DocumentPreflight.Check on
 * each given file in turn and appends every result to an observable collection shown through a
 * filterable view. The worker changes the collection, progress text and problem count only inside
 * Dispatcher.Invoke calls. Closing the window cancels a shared token, which the loop checks before
 * each file. A checkbox narrows the view to files with problems, and all results can be saved as a
 * semicolon-separated CSV file.
 */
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
using log4net;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Export.Preflight;
using Tellevio.Photoshop.Language;
using Tellevio.Photoshop.Wpf.Controls;
using LanguageResources = Tellevio.Photoshop.Language.Resources;

namespace Tellevio.Photoshop.UI.TellevioViews {
  /// <summary>
  /// Window that checks the selected files and lists the problems found.
  /// </summary>
  public partial class WindowPreflightResults : TellevioWindow, INotifyPropertyChanged {
    private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private readonly ObservableCollection<PreflightFileResult> results = new ObservableCollection<PreflightFileResult>();
    private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
    private readonly IReadOnlyList<string> filesToCheck;

    private string progressText = string.Empty;
    private string photoshopText = string.Empty;
    private int problemFiles = 0;
    private readonly ICollectionView resultsView;

    public ICollectionView ResultsView {
      get { return resultsView; }
    }

    public string ProgressText {
      get { return progressText; }
      private set { progressText = value; OnPropertyChanged("ProgressText"); }
    }

    public string PhotoshopText {
      get { return photoshopText; }
      private set { photoshopText = value; OnPropertyChanged("PhotoshopText"); }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="filesToCheck">Files to be checked</param>
    public WindowPreflightResults(IReadOnlyList<string> filesToCheck) {
      this.filesToCheck = filesToCheck;
      resultsView = CollectionViewSource.GetDefaultView(results);
      // The filter reads the checkbox each time it runs; while OnlyProblemsCB is still null or
      // unchecked every result passes, otherwise only results whose HasProblems is true.
      ResultsView.Filter = o => OnlyProblemsCB?.IsChecked != true || ((PreflightFileResult)o).HasProblems;

      InitializeComponent();

      // Starting on Loaded means the list control and the dispatcher are ready before results
      // arrive.
      Loaded += async (_, __) => await RunAsync();
    }

    private async Task RunAsync() {
      CancellationToken token = cancellation.Token;
      // The worker loops over this array copy rather than the list it was given.
      var list = filesToCheck.ToArray();
      try {
        await Task.Run(() => {
          dynamic psApp = DocumentPreflight.StartPhotoshop();
          if (psApp == null) {
            string message = Photoshop_Tasks.NotStartedMessage(LanguageResources.Preflight_PhotoshopNotStarted);
            Dispatcher.Invoke(() => ProgressText = message);
            return;
          }

          string photoshopText = DescribePhotoshop(psApp);
          logger.Info("Preflight: " + photoshopText);
          Dispatcher.Invoke(() => PhotoshopText = photoshopText);

          for (int i = 0; i < list.Length; i++) {
            if (token.IsCancellationRequested) {
              Dispatcher.Invoke(() => ProgressText = LanguageResources.Preflight_Cancelled);
              return;
            }

            string path = list[i];
            // The display position is 1-based and copied into a local for the closure, e.g. the
            // third of ten files shows 3 and 10.
            int index = i + 1;
            Dispatcher.Invoke(() => ProgressText = string.Format(LanguageResources.Preflight_Checking, index, list.Length, Path.GetFileName(path)));

            PreflightFileResult result = DocumentPreflight.Check(psApp, path);
            // Adding the result and recounting in one UI-thread call keeps problemFiles in step
            // with results when the final summary is built.
            Dispatcher.Invoke(() => {
              results.Add(result);
              UpdateSummaryAndSelection();
            });
          }

          Dispatcher.Invoke(() => ProgressText = LanguageResources.Preflight_Done + " " + string.Format(LanguageResources.Preflight_Summary, results.Count, problemFiles));
        }, token);
      } catch (Exception exc) {
        logger.Error("Preflight failed: " + exc);
        // The caught exception covers Photoshop start-up and check failures alike; the message
        // replaces whatever progress text was shown.
        ProgressText = string.Format(LanguageResources.Preflight_CheckFailed, exc.Message);
      }
    }

    /// <summary>
    /// The version is read late-bound from the application object; an empty value or any failure
    /// falls back to the bare name, so this method never throws.
    /// </summary>
    private static string DescribePhotoshop(dynamic psApp) {
      try {
        string version = Convert.ToString(psApp.Version);
        return string.IsNullOrEmpty(version) ? "Photoshop" : "Photoshop " + version;
      } catch (Exception e) {
        logger.Warn("Preflight: the version of Photoshop could not be read. " + e.Message);
        return "Photoshop";
      }
    }

    /// <summary>
    /// Refresh re-applies the filter, and problemFiles counts over all results, not just the
    /// visible ones. The first visible row is selected only when nothing is selected yet.
    /// </summary>
    private void UpdateSummaryAndSelection() {
      ResultsView.Refresh();
      problemFiles = results.Count(r => r.HasProblems);
      if (ResultList.SelectedItem == null && !ResultsView.IsEmpty) { ResultList.SelectedIndex = 0; }
    }

    private void OnlyProblemsCB_Changed(object sender, RoutedEventArgs e) {
      // The guard skips checkbox events raised before the window has loaded.
      if (ResultsView == null || !IsLoaded) { return; }
      UpdateSummaryAndSelection();
      // The summary is rebuilt only when the text starts with the "done" prefix, so checking,
      // cancelled or error text is left unchanged.
      if (!string.IsNullOrEmpty(ProgressText) && ProgressText.StartsWith(LanguageResources.Preflight_Done, StringComparison.Ordinal)) {
        ProgressText = LanguageResources.Preflight_Done + " " + string.Format(LanguageResources.Preflight_Summary, results.Count, problemFiles);
      }
    }

    private void ExportCsvBtn_Click(object sender, RoutedEventArgs e) {
      if (results.Count == 0) { return; }
      var dlg = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", FileName = "Preflight.csv" };
      if (dlg.ShowDialog(this) != true) { return; }
      try {
        var csv = new StringBuilder();
        csv.AppendLine(string.Join(";",
          LanguageResources.Preflight_ColFile, LanguageResources.Preflight_ColLayers, LanguageResources.Preflight_ColEmpty, LanguageResources.Preflight_ColLocked,
          LanguageResources.Preflight_ColHidden, LanguageResources.Preflight_ColOverset, LanguageResources.Preflight_ColFonts, LanguageResources.Preflight_ColSavedWith, LanguageResources.Preflight_ColStatus, LanguageResources.Preflight_ColIssues));
        // Every result is written, whichever rows the filter currently hides.
        foreach (PreflightFileResult r in results) {
          // The five count columns go out unquoted; text columns go through Csv, and the issues
          // are joined with " | " into one field.
          csv.AppendLine(string.Join(";",
            Csv(r.FilePath), r.TextLayers, r.Empty, r.Locked, r.Hidden, r.Overset,
            Csv(r.FontsText), Csv(r.SavedWith), Csv(r.StatusText), Csv(string.Join(" | ", r.Issues))));
        }
        // UTF8Encoding(true) writes a byte order mark at the start of the file.
        File.WriteAllText(dlg.FileName, csv.ToString(), new UTF8Encoding(true));
      } catch (Exception exc) {
        logger.Error("Preflight CSV export failed: " + exc.Message);
        MessageBox.Show(this, exc.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
      }
    }

    private static string Csv(string value) {
      if (value == null) { value = string.Empty; }
      // Embedded quotes are doubled and the whole value is wrapped in quotes, e.g. a"b becomes
      // "a""b"; null becomes "".
      return "\"" + value.Replace("\"", "\"\"") + "\"";
    }

    private void CloseBtn_Click(object sender, RoutedEventArgs e) {
      Close();
    }

    private void Closing_Windows(object sender, System.ComponentModel.CancelEventArgs e) {
      // Cancelling only takes effect before the next file starts; a check already under way
      // finishes first.
      cancellation.Cancel();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string name) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
  }
}

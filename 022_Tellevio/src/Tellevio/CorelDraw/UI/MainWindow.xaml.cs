/*
 * Runs the main window: it opens the settings, about, task, document-selection, task-settings and
 * save dialogs as modal windows placed over itself, and runs a batch export or import of the
 * selected files through CorelDraw. A start click resets the progress UI, writes the report header
 * and starts CorelDraw. It then hands the file loop to a BackgroundWorker, which holds a named
 * system mutex while it processes each file and adds per-document and total counts to the report.
 * Per-file progress comes back through ProgressChanged, and per-text-frame progress comes through
 * static events marshalled to the UI thread. When the work ends, CorelDraw is quit, those events
 * are unsubscribed, m_Worker is cleared, and the completion handler restores the UI and then
 * either shuts down in command-line mode or shows the results window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using log4net;
using Tellevio.Base.MSWord;
using Tellevio.Base.Settings;
using Tellevio.CommandLine;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Export;
using Tellevio.CorelDraw.Import;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Models;
using Tellevio.CorelDraw.Settings;
using Tellevio.CorelDraw.UI.Helper;
using Tellevio.CorelDraw.UI.TellevioViews;
using Tellevio.CorelDraw.Wpf.Controls;
using Tellevio.Licensing;
using LanguageResources = Tellevio.CorelDraw.Language.Resources;
using UIValues = Tellevio.CorelDraw.Models.UIValues;

namespace Tellevio.CorelDraw.UI {
    public partial class MainWindow : TellevioWindow {
        public delegate bool MergeFilesHandler(string value1, string value2, string value3 = null);
        public delegate bool SplitFilesHandler(string value1, string value2);
        /// <summary>
        /// The logger is keyed by the declaring type, which is found through reflection on the
        /// running method.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// A new worker is created on each start click and set back to null at the end of its own
        /// DoWork, so it may be null whenever no run is in progress.
        /// </summary>
        private BackgroundWorker m_Worker;

        /// <summary>
        /// The mutex is created without initial ownership. Because it is named, every process that
        /// opens the same name shares it, which lets separate instances take turns using CorelDraw.
        /// </summary>
        private static readonly Mutex m_CorelDrawLock = new Mutex(false, "maxPower83TelleVioMutex");

        /// <summary>
        /// Order matters here. Handlers are wired and the title gets the product version first. An
        /// unactivated licence then blocks construction on the modal nag screen. In command-line
        /// mode the window is minimised and a start click is simulated, so the whole process starts
        /// from the constructor.
        /// </summary>
        public MainWindow() {
            const string logEntry = "MainWindow - called by ";
            
            // init UI window
            InitializeComponent();
            
            // OIS-1177 center the window
            Tellevio.CorelDraw.UI.Helper.WindowHelper.CenterOnCurrentScreen(this);

            // Events
            AppSettingsClicked += MainWindow_AppSettingsClicked;
            AboutClicked += MainWindow_AboutViewClicked;
            Log.Info(logEntry);
            // ProductVersion is read from the file version resource of the entry assembly's file
            // on disk, not from the assembly version attribute.
            string version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;

            // Title of window
            MainFenster.Title = MainFenster.Title + string.Format(LanguageResources.General_VersionPreFix, version);
            // ShowDialog is modal, so construction does not continue until the nag screen is
            // closed.
            if (!TellevioLicensing.LicensingTasks.AppActivated)
            {
                var nag = new NagScreen();
                nag.ShowDialog();
            }
            
            #region Command-Line
            if (TellevioCommandLine.CommandLineModeActive)
            {
                WindowState = WindowState.Minimized;
                // Raising the Click routed event on the start button runs whatever handler is
                // attached to it, exactly as a real click would, with no user input needed.
                StartProcessBtn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
            #endregion Command-Line
        }
        /* Events */
        /// <summary>
        /// Binds <see cref="SettingsContainer" /> to the Static Property of <see cref="MainWindow" />.
        /// </summary>
        public SettingsContainer Settings => SettingsContainer.Instance;

        /// <summary>
        /// Opens a new Fenster with the application settings
        /// </summary>
        private void MainWindow_AppSettingsClicked(object sender, EventArgs e) {
            // The dialog takes this window's left, top, width, height and window state, so it
            // opens over the main window at the same size. ShowDialog then blocks until the dialog
            // closes.
            var size = Tellevio.CorelDraw.UI.Helper.WindowHelper.GetSize(this);
            var SettingsWindow = new WIndowAppSettings();
            Tellevio.CorelDraw.UI.Helper.WindowHelper.SetSize(SettingsWindow,size.Left, size.Top, size.Width, size.Height, size.WindowState);
            SettingsWindow.ShowDialog();
        }

        /// <summary>
        /// Opens a new Fenster with the about view
        /// </summary>
        private void MainWindow_AboutViewClicked(object sender, EventArgs e)
        {
            // This uses the same size-copy-then-modal pattern as the settings dialog. The local is
            // named SettingsWindow but holds the about view.
            var size = Tellevio.CorelDraw.UI.Helper.WindowHelper.GetSize(this);
            var SettingsWindow = new AboutView();
            Tellevio.CorelDraw.UI.Helper.WindowHelper.SetSize(SettingsWindow, size.Left, size.Top, size.Width, size.Height, size.WindowState);
            SettingsWindow.ShowDialog();
        }

        /// <summary>
        /// Opens a new Fenster which to show the Task List
        /// </summary>
        private void TaskBtn_Click(object sender, RoutedEventArgs e) {
            // Hide the Task from Taskbar
            ShowInTaskbar = false;
            
            // The task window copies this window's position, size and state, then runs modally;
            // the code after it waits until the dialog closes.
            var size = WindowHelper.GetSize(this);
            Window WindowTask = new WindowTask();
            WindowHelper.SetSize(WindowTask, size.Left, size.Top, size.Width, size.Height, size.WindowState);
            WindowTask.ShowDialog();
        }

        /// <summary>
        /// Opens a new Fenster to choose Docs which should be included or excluded
        /// </summary>
        private void DocumentPathBtn_Click(object sender, RoutedEventArgs e) {
            // Hide the Task from Taskbar
            ShowInTaskbar = false;
            
            var size = WindowHelper.GetSize(this);
            // The document selection dialog is placed over the main window the same way and shown
            // modally.
            Window DocSelectWindow = new WindowDocumentSelection();
            WindowHelper.SetSize(DocSelectWindow, size.Left, size.Top, size.Width, size.Height, size.WindowState);
            DocSelectWindow.ShowDialog();
        }

        /// <summary>
        /// Opens a new Fenster to Select the Settings for Task
        /// </summary>
        private void TaskSettingsBtn_Click(object sender, RoutedEventArgs e) {
            // Hide the Task from Taskbar
            ShowInTaskbar = false;
            
            var size = WindowHelper.GetSize(this);
            // The task settings dialog is sized from the main window's current bounds and state
            // before being shown modally.
            Window WindowTaskSettings = new WindowTaskSettings();
            WindowHelper.SetSize(WindowTaskSettings, size.Left, size.Top, size.Width, size.Height, size.WindowState);
            WindowTaskSettings.ShowDialog();
        }

        /// <summary>
        ///     Opens a new Dialog to change things
        /// </summary>
        private void SaveDocBtn_Click(object sender, RoutedEventArgs e) {
            // Hide the Task from Taskbar
            ShowInTaskbar = false;
            
            var size = WindowHelper.GetSize(this);
            // The result-saving dialog is created with the same geometry copy and shown modally.
            Window WindowTaskSettings = new WindowSaveResult();
            WindowHelper.SetSize(WindowTaskSettings, size.Left, size.Top, size.Width, size.Height, size.WindowState);
            WindowTaskSettings.ShowDialog();
        }

        /// <summary>
        ///     Waits until no other instance works with CorelDraw and takes the lock
        /// </summary>
        private static bool AcquireCorelDrawLock() {
            // A zero timeout makes the first attempt non-blocking. If the mutex is free it is
            // owned at once and nothing is shown to the user.
            try {
                if (m_CorelDrawLock.WaitOne(0)) {
                    return true;
                }
                Log.Info("CorelDraw is used by another instance - waiting");
                // A waiting message is put into the progress text before blocking, so the user
                // sees why the run has stalled.
                SettingsContainer.Instance.ProgressBarMessage = LanguageResources.Localize_MainWindow_WaitingForOtherInstance;
                // This wait has no timeout, so the calling worker thread blocks until the other
                // holder releases the mutex or ends.
                m_CorelDrawLock.WaitOne();
                return true;
            } catch (AbandonedMutexException) {
                // When AbandonedMutexException is thrown, the waiting thread has still been given
                // ownership, so returning true is correct. The caller's finally block releases the
                // mutex as usual.
                Log.Warn("CorelDraw lock was abandoned by another instance");
                return true;
            }
        }

        #region Prepare UI For Process
        /// <summary>
        /// This resets both bars and their texts and disables the five action buttons, so settings
        /// and file selection cannot change while the worker reads them. It also shows the progress
        /// panel and the cancel button.
        /// </summary>
        private void PrepareUIForProcess() {
            ProgressBarTextBox.Text = "";
            ProgressBarTextBox2.Text = "";
            ProgressBar.Value = 0;
            ProgressBar2.Value = 0;
            Settings.ProgressBarMessage = LanguageResources.Localize_MainWindow_StartingProcess;
            ProgressMessages.Visibility = Visibility.Visible;
            TaskBtn.IsEnabled = false;
            DocumentPathBtn.IsEnabled = false;
            TaskSettingsBtn.IsEnabled = false;
            StartProcessBtn.IsEnabled = false;
            SaveDocBtn.IsEnabled = false;
            ProgressBarPanel.Visibility = Visibility.Visible;
            CancelButton.Visibility = Visibility.Visible;
            // The bar is drawn taller when the window is maximised: 20 instead of 15.
            if (WindowState == WindowState.Maximized) {
                ProgressBar.Height = 20;
            } else {
                ProgressBar.Height = 15;
            }
        }

        /// <summary>
        ///     Enabling of UI widgets after process
        /// </summary>
        private void EnableUIAfterProcess() {
            // This undoes PrepareUIForProcess and the topmost flag set at the start. It is called
            // from RunWorkerCompleted and also directly when CorelDraw fails to start.
            Settings.ProgressBarMessage = "";
            ProgressMessages.Visibility = Visibility.Collapsed; 
            this.Topmost = false;
                    
            TaskBtn.IsEnabled = true;
            DocumentPathBtn.IsEnabled = true;
            TaskSettingsBtn.IsEnabled = true;
            StartProcessBtn.IsEnabled = true;
            SaveDocBtn.IsEnabled = true;
            ProgressBarPanel.Visibility = Visibility.Collapsed;

            // The cancel button's caption and enabled state are restored here because
            // CancelButton_Click changes both during a run.
            CancelButton.Content = LanguageResources.Localize_UIMainWindow_Cancel;
            CancelButton.IsEnabled = true;
            CancelButton.Visibility = Visibility.Collapsed;

            // Close Tellevio after running in Commandline Mode
            if (TellevioCommandLine.CommandLineModeActive)
            {
                // Close Tellevio
                Application.Current.Shutdown();
            }
            else
            {
                // Outside command-line mode, the results window is shown modally after every run,
                // including one that stopped early because CorelDraw did not start.
                var win = new TellevioViews.WindowReportingResults();
                win.ShowDialog();
            }
        }
        #endregion Prepare UI For Process

        #region Process Events for Import and Export

        /// <summary>
        ///     Event Listener and Runner for Import and Export Events to update
        ///     the Status of the Progressbar(s)
        /// </summary>
        private void ReportExportEvent(object exporterTextframes, EventArgs progressargs, object sender, string textTemplate2) {
            // Set up the delegate to be executed.

            // Because the delegate is going to update the UI (thread currently
            // executing the delegate), this needs to be called via the dispatcher
            // associated with the application, rather than calling it directly
            // from the worker thread.
            
            Application.Current.Dispatcher.Invoke(
                () => {
                    // Update now
                    ProgressBar2.Maximum = ((Progress_Args) progressargs).TextFrameTotal;
                    // Dispatcher.Invoke is synchronous, so the worker thread waits until the UI
                    // has taken the new values. For example, TextFrame 3 and TextFrameTotal 10
                    // give a bar at 3 of 10, and the template is filled with 3 and 10 as arguments
                    // 0 and 1.
                    ProgressBar2.Value = ((Progress_Args) progressargs).TextFrame;
                    // progressargs is cast to Progress_Args each time, so the events that feed
                    // this method must pass that type.
                    ProgressBarTextBox2.Text = string.Format(textTemplate2, ((Progress_Args) progressargs).TextFrame,
                        ((Progress_Args) progressargs).TextFrameTotal);
                });
        }

        #endregion Process Events for Import and Export

        #region Reporting
        /// <summary>
        /// This writes the report header and, for exports, the chosen settings. It runs on the UI
        /// thread before the worker starts. All later AddText calls go to Reporting.reportPath, a
        /// static shared by every Reporting instance, so header, per-file lines and totals all end
        /// up in one file.
        /// </summary>
        public void ReportPrintingStart(Reporting reports, int numberOfFiles)
        {
            #region Writing Report
            // Example: an input folder of C:\Jobs\ is trimmed to C:\Jobs. If that folder exists,
            // the report becomes C:\Jobs\ plus the localised report name, an underscore, the
            // project ID and .docx.
            string outputfolder = Settings.InputFolder;
            // A trailing separator is removed from the path. If the result does not
            // exist, the report goes to the temp folder instead.
            outputfolder = outputfolder.TrimEnd(Path.DirectorySeparatorChar);
            // If the trimmed folder does not exist, the report goes to the temp directory instead,
            // so a missing input folder still yields a report.
            if (!Directory.Exists(outputfolder)){
                outputfolder = Path.GetTempPath();
            }

            // Intialize Report File
            TellevioWordTasks.CreateReportFilePath(
                outputfolder + Path.DirectorySeparatorChar + LanguageResources.Localize_MainWindow_Report +
                "_" + Settings.ProjectID + ".docx");

            // Create the empty report document
            if (TellevioWordTasks.CreateEmptyWordDoc(Reporting.reportPath,
                LanguageResources.Localize_MainWindow_Report_Title))
            {
                // Every body line is written only when the empty Word document could be created;
                // otherwise only an error is logged.
                reports.AddText(Reporting.reportPath,
                    string.Format(LanguageResources.Localize_MainWindow_ReportFileCreated, Reporting.reportPath), false);
                reports.AddText(Reporting.reportPath, Environment.NewLine);
                reports.AddText(Reporting.reportPath, Environment.NewLine);
                // This writes the project name label, then a line with the name and ID joined by a
                // dash.
                reports.AddText(Reporting.reportPath, LanguageResources.LOC_mainView_ProjectName, true);
                reports.AddText(Reporting.reportPath, Settings.ProjectName + " - " + Settings.ProjectID);
                reports.AddText(Reporting.reportPath, Environment.NewLine);

                // Starting Process
                reports.DateProcessStart = DateTime.Now;
                reports.AddText(Reporting.reportPath, Environment.NewLine);
                // The start time stored in DateProcessStart is the value formatted into this line.
                reports.AddText(Reporting.reportPath,
                    string.Format(LanguageResources.Localize_MainWindow_ProcessStarted, reports.DateProcessStart));

                // Also get the number of documents to process
                reports.NumberDocumentsTotal = numberOfFiles;
                reports.AddText(Reporting.reportPath, Environment.NewLine);
                // The count shown is the one passed in: the number of selected files at the time
                // of the click.
                reports.AddText(Reporting.reportPath,
                    string.Format(LanguageResources.Localize_MainWindow_TotalDoc, reports.NumberDocumentsTotal), true);

                #region Settings Report
                // Note the settings made
                reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));

                // The settings section is written only for text export; an import run reports no
                // settings.
                if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextExport)
                {
                    // Output Format
                    if (SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly)
                    {
                        // Only the first output-format flag that is set is reported, checked in
                        // this order: DOCX text only, XML tags, DOCX XML tags. If none is set, no
                        // format line appears.
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                        reports.AddText(Reporting.reportPath,string.Format(LanguageResources.Localize_MainWindow_OutputFormat, LanguageResources.LOC_Setting_Export_DocxXMLText));
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                    }
                    else if (SettingsContainer.Instance.OutputFormatXML)
                    {
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                        reports.AddText(Reporting.reportPath,string.Format(LanguageResources.Localize_MainWindow_OutputFormat, LanguageResources.LOC_Setting_Export_XMLTags));
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                    }
                    else if (SettingsContainer.Instance.OutputFormatXMLDOCX)
                    {
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                        reports.AddText(Reporting.reportPath,string.Format(LanguageResources.Localize_MainWindow_OutputFormat, LanguageResources.LOC_Setting_Export_DocxXMLTags));
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                    }

                    // Export settings
                    if (SettingsContainer.Instance.ExportNotEditable)
                    {
                        // Exactly one of the two editability lines is always written for an
                        // export.
                        reports.AddText(Reporting.reportPath, LanguageResources.LOC_Setting_Export_ExportNotEditable);
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                    }
                    else
                    {
                        reports.AddText(Reporting.reportPath, LanguageResources.Localize_MainWindow_OnlyEditableText);
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                    }
                    // LockedText
                    if (SettingsContainer.Instance.ExportLockedText)
                    {
                        // The locked-text, layer-set and layer lines are each optional and
                        // independent of one another.
                        reports.AddText(Reporting.reportPath, LanguageResources.LOC_Setting_Export_LockedText);
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                    }

                    if (SettingsContainer.Instance.ExportOnlyFromLayerSet) {
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                        // The layer set name is written only when export is limited to a layer
                        // set.
                        reports.AddText(Reporting.reportPath, string.Format(LanguageResources.Localize_MainWindow_TextLayerSet, SettingsContainer.Instance.LayerSetName));
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                    }

                    if (SettingsContainer.Instance.ExportOnlyFromLayer) {
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                        // The layer name is written only when export is limited to one layer.
                        reports.AddText(Reporting.reportPath, string.Format(LanguageResources.Localize_MainWindow_TextLayer, SettingsContainer.Instance.LayerName));
                        reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine));
                    }
                }

                #endregion
            }
            else
            {
                // The run still continues after this; later writes go to whatever
                // Reporting.reportPath holds.
                Log.Error(@"Can't create the report file.");
            }

            #endregion

        }

        /// <summary>
        /// This writes one line to the shared report path and returns
        /// CorelDraw_Tasks.CorelDrawStarted. The line names filterApp when CorelDraw is running and
        /// gives the not-started text otherwise.
        /// </summary>
        public bool StartReport(Object filterApp) {
            Reporting reports = new Reporting();

            if (CorelDraw_Tasks.CorelDrawStarted)
            {
                Log.Info("CorelDraw app started - " + CorelDraw_Tasks.CorelDrawStarted);

                Log.Info(LanguageResources.Localize_CorelDRAW_Tasks_AppStarted + " " + filterApp);
                // The same text goes to both the log and the report.
                reports.AddText(Reporting.reportPath, LanguageResources.Localize_CorelDRAW_Tasks_AppStarted + " " + filterApp);
                return true;
            }

            Log.Info("CorelDraw app not started.");
            reports.AddText(Reporting.reportPath, LanguageResources.Localize_MainWindow_AppsNotStarted);
            return false;
        }

        /// <summary>
        /// This writes the run's word and character totals under a heading, then resets those
        /// static totals. It runs on the worker thread after each file loop.
        /// </summary>
        public void CountTotalReport() {
            // Intialize Reporting
            Reporting reports = new Reporting();

            // Count the total number of words and characters that have been changed.
            reports.AddText(
                Reporting.reportPath, Environment.NewLine + LanguageResources.Localize_MainWindow_TotalWordsCharacter +
                                      Environment.NewLine + Environment.NewLine, true, false, 14);
            // NumberWordsTotal and NumberCharsTotal are read through the type, so they are static
            // and hold what the loop gathered across all files.
            reports.AddText(Reporting.reportPath, LanguageResources.Localize_MainWindow_WordsTotal +
                                                  Reporting.NumberWordsTotal + Environment.NewLine);
            reports.AddText(Reporting.reportPath,
                LanguageResources.Localize_MainWindow_CharacterTotal + Reporting.NumberCharsTotal + Environment.NewLine);
            // The reset must come after the totals are written; done earlier, the report would
            // show zero.
            reports.SetTotalValues2Zero();
        }
        #endregion reports

        /// <summary>
        ///     Cancels the running process
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            // This only asks for a stop. The loop checks CancellationPending before each file, so
            // the file in progress finishes first. Disabling the button prevents repeated requests
            // until EnableUIAfterProcess restores it.
            CancelButton.Content = LanguageResources.Localize_MainWindow_CancelingProcess;
            CancelButton.IsEnabled = false;
            // m_Worker is null between runs and after DoWork clears it, and the null-conditional
            // call then does nothing.
            m_Worker?.CancelAsync();
        }

        /// <summary>
        ///     Does the work for exporting and importing
        /// </summary>
        private async void StartProcessBtn_Click(object sender, RoutedEventArgs eventArgs)
        {
            // Local variable initialization
            dynamic filterApp = null;
            // The DoWork lambda captures this flag, and its finally block reads it, so the mutex
            // is released only if it was actually acquired.
            bool lockCorelDrawProcess = false;

            // Intialize Variables
            string textTemplate = LanguageResources.Localize_MainWindow_ProcessingFile;
            // This template is passed into ReportExportEvent for the inner text-frame bar.
            string textTemplate2 = LanguageResources.Localize_MainWindow_ProcessTextFrame;

            // Prepare UI for a process
            PrepareUIForProcess();

            // Output the size of the input collection.
            string[] filesToProcess = Settings.FilesToProcess.Where(f => f.Selected).Select(f => f.FilePath).ToArray();

            // Set up the multi thread process
            ProgressBar.Maximum = filesToProcess.Length + 1;
            // Example with 3 selected files: Maximum is 4 and Value starts at 1. Each Page
            // progress adds 1, so after the last file Value is 4 and the text shows Value minus 1,
            // which is 3.
            ProgressBar.Value = 1;
            ProgressBarTextBox.Text = string.Format(textTemplate, 1, filesToProcess.Length);

            // This instance is captured by the worker and used for per-document counters and the
            // cancel note.
            Reporting reports = new Reporting();

            // The header is written before CorelDraw starts, so it exists even if the start fails
            // below.
            ReportPrintingStart(reports, filesToProcess.Length);

            // Show diagnosis text after process is done
            OverflowCheck.Clear();

            // This replaces any earlier reference. Progress reports and cancellation are switched
            // on because the loop uses both.
            m_Worker = new BackgroundWorker {
                WorkerReportsProgress      = true,
                WorkerSupportsCancellation = true
            };

            // Can we run the task ?
            if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextExport ||
                Settings.SelectedTaskValue == UIValues.TasksSelections.TextImport) {
                // We need to start Corel prior to process something
                filterApp = CorelDraw_Tasks.StartCorelDraw();
                // A null result means CorelDraw could not be started. The UI is restored and the
                // method returns before the worker runs, so the mutex is never taken.
                if (filterApp == null) {
                    // We need to AbortProcess to prevent Corel App from crashing.
                    EnableUIAfterProcess();
                    return;
                }
            }

            // Keep it topmost
            this.Activate();
            // The window stays in front for the whole run; EnableUIAfterProcess turns this off.
            this.Topmost = true;

            // DoWork runs on a thread-pool thread. The handlers are kept in locals so the same
            // delegates can be removed at the end; delegates built from exportHandler.Invoke
            // compare equal by target and method, so the removal matches.
            m_Worker.DoWork += (worker, args) => {
                EventHandler exportHandler = (exporterTextframes, progressargs) =>
                    ReportExportEvent(exporterTextframes, progressargs, worker, textTemplate2);
                // These are static events, so without the removal further down, each run would add
                // another subscriber and frame progress would be reported several times.
                TextPreprocessing.TextframeProcessed += exportHandler.Invoke;
                EventHandler importHandler = (importerTextframes, progressargs) =>
                    ReportExportEvent(importerTextframes, progressargs, worker, textTemplate2);
                ImportTextCreation.TextframeProcessedImport += importHandler.Invoke;

                // If the selected task is neither export nor import, no file is processed; only
                // the end time is written and the worker is disposed.
                if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextExport) {
                    try {
                        // The lock is taken on this worker thread and released in the finally
                        // block on the same thread, which a Mutex requires.
                        lockCorelDrawProcess = AcquireCorelDrawLock();
                        // The selection is read from the live settings again here rather than from
                        // filesToProcess. The buttons that could change it are disabled during the
                        // run.
                        foreach (InputSelectedFileModel inputSelectedFileModel in SettingsContainer.Instance.FilesToProcess.Where(f => f.Selected))
                        {
                            // This check runs once per file, before the file starts. A cancelled
                            // run writes a note and leaves the loop.
                            if (m_Worker.CancellationPending)
                            {
                                reports.AddText(Reporting.reportPath, LanguageResources.Localize_MainWindow_ProcessCancelled + Environment.NewLine);
                                break;
                            }
                            // Per-document counters are cleared first so the figures written after
                            // this file cover it alone.
                            reports.SetDocumentsAndFrameValues2Zero();
                            ExportDocuments.ExportTextFrame(inputSelectedFileModel.FilePath, filterApp);
                            ((BackgroundWorker)worker).ReportProgress(1, "Page");
                            // The document statistics are written after the export call and before
                            // CountingTotals folds this file into the run totals.
                            reports.AddText(Reporting.reportPath, Environment.NewLine + LanguageResources.Localize_MainWindow_DocStatic + Environment.NewLine, true, false, 12L, null);
                            reports.AddText(Reporting.reportPath, LanguageResources.Localize_MainWindow_WordsDoc + Reporting.NumberWordsDocument + Environment.NewLine, false, false, 0L, null);
                            reports.AddText(Reporting.reportPath, LanguageResources.Localize_MainWindow_CharacterDoc + Reporting.NumberCharsDocument + Environment.NewLine, false, false, 0L, null);
                            reports.CountingTotals();
                        }
                    }
                    finally { if (lockCorelDrawProcess) { m_CorelDrawLock.ReleaseMutex(); } }
                    // The totals are written after the mutex is released, so writing the report
                    // does not hold up another instance.
                    CountTotalReport();
                } else if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextImport) {
                    try {
                        // The import branch takes the same lock in the same try/finally pattern as
                        // the export branch.
                        lockCorelDrawProcess = AcquireCorelDrawLock();
                        foreach (InputSelectedFileModel inputSelectedFileModel2 in SettingsContainer.Instance.FilesToProcess.Where(f => f.Selected))
                        {
                            // As in export, cancellation is honoured only between files.
                            if (m_Worker.CancellationPending)
                            {
                                reports.AddText(Reporting.reportPath, LanguageResources.Localize_MainWindow_ProcessCancelled + Environment.NewLine);
                                break;
                            }
                            // The counters are reset before each import so that each file's
                            // figures stand alone.
                            reports.SetDocumentsAndFrameValues2Zero();
                            // filterApp is the CorelDraw instance started on the UI thread and is
                            // passed into every import call.
                            ImportDocuments.ImportFilesWithText(inputSelectedFileModel2.FilePath, filterApp);
                            ((BackgroundWorker)worker).ReportProgress(1, "Page");
                            // The import section uses its own heading text; the word and character
                            // lines below match the export branch.
                            reports.AddText(Reporting.reportPath, Environment.NewLine + LanguageResources.Localize_MainWindow_WordsCharacter + Environment.NewLine, true, false, 0L, null);
                            reports.AddText(Reporting.reportPath, LanguageResources.Localize_MainWindow_WordsDoc + Reporting.NumberWordsDocument + Environment.NewLine, false, false, 0L, null);
                            reports.AddText(Reporting.reportPath, LanguageResources.Localize_MainWindow_CharacterDoc + Reporting.NumberCharsDocument + Environment.NewLine, false, false, 0L, null);
                            // Like export, this file's counts are folded into the totals only
                            // after they have been written.
                            reports.CountingTotals();
                        }
                    }
                    finally { if (lockCorelDrawProcess) { m_CorelDrawLock.ReleaseMutex(); } }
                    // Import totals are written and reset only after the mutex has been released.
                    CountTotalReport();
                }

                // The end time is written whether the loop finished or was cancelled.
                reports.DateProcessEnd = DateTime.Now;
                reports.AddText(Reporting.reportPath, string.Format(Environment.NewLine + LanguageResources.Localize_MainWindow_ProcessFinished, reports.DateProcessEnd), false, false, 0L, null);
                // CorelDraw is quit only for the two tasks that started it at the click.
                if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextExport ||
                    Settings.SelectedTaskValue == UIValues.TasksSelections.TextImport) {
                    // CorelDraw is quit after the mutex is released.
                    CorelDraw_Tasks.QuitApp(filterApp);
                    Log.Info("endCorelDraw - ended");
                }

                try {
                    Log.Info("unregister events from import and export");
                    // Removing the handlers here keeps subscriptions from piling up on the static
                    // events across runs.
                    TextPreprocessing.TextframeProcessed -= exportHandler.Invoke;
                    ImportTextCreation.TextframeProcessedImport -= importHandler.Invoke;
                } catch (Exception ex) {
                    // A failure while unsubscribing is logged, and disposal of the worker still
                    // goes ahead.
                    Log.Error("Unregisterd events from import and export", ex);
                }

                // Disposing and clearing m_Worker inside its own DoWork leaves it null from here
                // until the next start, so a late Cancel finds no worker.
                try {
                    // Only the DoWork of the current run sets the field to null, so a null here is
                    // logged as unexpected.
                    if (m_Worker == null) {
                        Log.Error("We dont have a BackgroundWorker");
                    }
                    if (m_Worker != null) {
                        m_Worker.Dispose();
                        m_Worker = null;
                    }
                } catch (Exception ex) {
                    Log.Error("Dispose form importer/exporter", ex);
                }
            };

            // The worker was created on the UI thread, so this handler runs there and can set the
            // bars directly. Each Page report adds its ProgressPercentage, always 1 here, to the
            // outer bar.
            m_Worker.ProgressChanged += (o, progressChangedEventArgs) => {
                // The user state selects the bar: Page moves the file bar and Textframe moves the
                // inner bar. Other states are ignored.
                if (progressChangedEventArgs.UserState.ToString() == "Page") {
                    ProgressBar.Value = ProgressBar.Value + progressChangedEventArgs.ProgressPercentage;
                    // The text shows Value minus 1, the number of files done so far, against the
                    // selected total.
                    ProgressBarTextBox.Text = string.Format(textTemplate, ProgressBar.Value - 1.0, filesToProcess.Length);
                } else if (progressChangedEventArgs.UserState.ToString() == "Textframe") {
                    // The inner bar moves here only for Textframe reports; the static frame events
                    // update it through ReportExportEvent instead.
                    ProgressBar2.Value = ProgressBar2.Value + progressChangedEventArgs.ProgressPercentage;
                }
            };

            // This also runs on the UI thread. Any exception from DoWork arrives in Error and is
            // logged, and the UI is restored either way.
            m_Worker.RunWorkerCompleted += (o, runWorkerCompletedEventArgs) => {
                if (runWorkerCompletedEventArgs.Error != null) {
                    Log.Error("The process ended with an error.", runWorkerCompletedEventArgs.Error);
                }
                EnableUIAfterProcess();
            };

            // This starts DoWork on a background thread and returns at once, so the click handler
            // ends while the files are still being processed.
            m_Worker.RunWorkerAsync();
        }
    }
}

using log4net;
using Microsoft.CSharp.RuntimeBinder;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Models;
using Tellevio.Photoshop.Settings;
using Tellevio.Base.MSWord;
using Tellevio.Base.XML;
using Tellevio.CommandLine;
using Tellevio.Licensing;
using Tellevio.Photoshop.UI.Helper;
using Tellevio.Photoshop.UI.TellevioViews;
using Tellevio.Photoshop.Wpf.Controls;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LanguageResources = Tellevio.Photoshop.Language.Resources;
using UIValues = Tellevio.Photoshop.Models.UIValues;

namespace Tellevio.Photoshop.UI
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : TellevioWindow
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private BackgroundWorker worker;

        public MainWindow()
        {
            InitializeComponent();

            MainWindow MW = this;

            WindowHelper.CenterOnCurrentScreen(MW);

            AppSettingsClicked += new EventHandler(MainWindow_AppSettingsClicked);

            AboutClicked += new EventHandler(MainWindow_AboutViewClicked);

            Log.Info($"Starting UI");

            // The version shown in the title comes from the ProductVersion of the entry assembly's
            // file.
            string newVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;

            MainFenster.Title += String.Format(LanguageResources.General_VersionPreFix, newVersion);

            if (!TellevioLicensing.LicensingTasks.AppActivated)
            {
                NagScreen nagScreen = new NagScreen();
                nagScreen.ShowDialog();
            }

            // In command-line mode the run starts on its own as soon as the window is built, after
            // any nag dialog has closed. EnableUIAfterProcess then shuts the app down instead of
            // showing the results window.
            if (TellevioCommandLine.CommandLineModeActive)
            {
                WindowState = WindowState.Minimized;

                StartProcessBtn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        void MainWindow_AppSettingsClicked(object sender, EventArgs e)
        {
            (double, double, double, double, WindowState) priorStyles = WindowHelper.GetSize(this);

            Window AppSettingsWindow = new WIndowAppSettings();

            WindowHelper.SetSize(AppSettingsWindow, priorStyles.Item1, priorStyles.Item2, priorStyles.Item3, priorStyles.Item4, priorStyles.Item5);

            AppSettingsWindow.ShowDialog();

        }

        void MainWindow_AboutViewClicked(object sender, EventArgs e)
        {
            (double, double, double, double, WindowState) priorStyles = WindowHelper.GetSize(this);

            Window aboutWindow = new AboutView();

            WindowHelper.SetSize(aboutWindow, priorStyles.Item1, priorStyles.Item2, priorStyles.Item3, priorStyles.Item4, priorStyles.Item5);

            aboutWindow.ShowDialog();
        }

        public SettingsContainer Settings => SettingsContainer.Instance;

        private void TaskBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowInTaskbar = false;

            (double, double, double, double, WindowState) priorStyles = WindowHelper.GetSize(this);

            Window win2 = new WindowTask();

            WindowHelper.SetSize(win2, priorStyles.Item1, priorStyles.Item2, priorStyles.Item3, priorStyles.Item4, priorStyles.Item5);

            win2.ShowDialog();
        }

        private void DocumentPathBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowInTaskbar = false;

            (double, double, double, double, WindowState) priorStyles = WindowHelper.GetSize(this);

            Window win2 = new WindowDocumentSelection();

            WindowHelper.SetSize(win2, priorStyles.Item1, priorStyles.Item2, priorStyles.Item3, priorStyles.Item4, priorStyles.Item5);

            win2.ShowDialog();
        }

        private void TaskSettingsBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowInTaskbar = false;

            (double, double, double, double, WindowState) priorStyles = WindowHelper.GetSize(this);

            Window win2 = new WindowTaskSettings();

            WindowHelper.SetSize(win2, priorStyles.Item1, priorStyles.Item2, priorStyles.Item3, priorStyles.Item4, priorStyles.Item5);

            win2.ShowDialog();
        }

        private void SaveDocBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowInTaskbar = false;

            (double, double, double, double, WindowState) priorStyles = WindowHelper.GetSize(this);

            Window win2 = new WindowSaveResult();

            WindowHelper.SetSize(win2, priorStyles.Item1, priorStyles.Item2, priorStyles.Item3, priorStyles.Item4, priorStyles.Item5);

            win2.ShowDialog();
        }

        // ObvoTra declares a global Mutex named PhotoshopProcessRunning. Processes
        // try to take this lock before accessing the Photoshop.Application COM object; this lock
        // ensures that only a single process may use Photoshop.Application at any time. Any
        // other instances of ObvoTra should wait to acquire this lock.
        private static readonly Mutex photoshopLock = new Mutex(false, "PhotoshopProcessRunning");

        /// <summary>
        /// This either returns true or keeps waiting, so callers treat true as holding the lock.
        /// WaitOne(0) tries without blocking first, so the waiting message only appears when
        /// another instance really holds the mutex.
        /// </summary>
        private static bool AcquirePhotoshopLock()
        {
            try
            {
                if (photoshopLock.WaitOne(0))
                {
                    return true;
                }
                else
                {
                    Log.Info("Another Tellevio for Photoshop instance is using " +
                        "Photoshop, waiting.");
                    SettingsContainer.Instance.ProgressBarMessage =
                        LanguageResources.Localize_MainWindow_WaitingForOtherInstance;
                    // There is no timeout, so the worker thread waits until the other process
                    // releases or ends. The UI thread is not blocked because this runs inside
                    // DoWork.
                    photoshopLock.WaitOne();

                    return true;
                }
            }
            catch (AbandonedMutexException)
            {
                Log.Warn("The Photoshop lock of a terminated Tellevio instance " +
                    "was taken over.");
                return true;
            }
        }

        private async void StartProcessBtn_Click(object sender, RoutedEventArgs e)
        {
            PrepareUIForProcess();

            // This snapshot sets the progress totals, while the task loops query the selection
            // again. The two agree only as long as the selection does not change during the run,
            // and the settings buttons are disabled for that reason.
            string[] filesToProcess =
                Settings.FilesToProcess
                .Where(f => f.Selected)
                .Select(f => f.FilePath)
                .ToArray();

            // The file bar runs one step ahead of the count it shows. With 3 files, Maximum is 4
            // and Value starts at 1. Each finished file adds 1, and the label prints Value - 1, so
            // after two files it reads 2 of 3.
            ProgressBar.Maximum = filesToProcess.Length + 1;
            ProgressBar.Value = 1;

            string
                textTemplate = LanguageResources.Localize_MainWindow_ProcessingFile,
                textTemplate2 = LanguageResources.Localize_MainWindow_ProcessTextFrame;

            ProgressBarTextBox.Text = string.Format(textTemplate, 1, filesToProcess.Length);

            // Do Task
            Reporting reports = new Reporting();
            ReportPrintingStart(reports, filesToProcess.Length);

            OverflowCheck.Clear();

            // This stays dynamic so the Photoshop application object can be called through late
            // binding.
            dynamic? filterApp = null;

            // perform the task
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;

            // This is set only after the lock is taken, so the finally blocks release the mutex
            // only when this run owns it. ReleaseMutex on a mutex the thread does not own throws.
            bool lockPhotoshopProcess = false;

            if ((Settings.SelectedTaskValue == UIValues.TasksSelections.TextExport) || (Settings.SelectedTaskValue == UIValues.TasksSelections.TextImport))
            {
                // Photoshop is started on the UI thread before the worker begins, and only for
                // export and import. For merge and split, filterApp stays null.
                filterApp = Photoshop_Tasks.StartPhotoshop();

                if (filterApp == null)
                {
                    // When Photoshop cannot be started, the run ends before any worker starts. The
                    // UI is restored, and in command-line mode the app shuts down.
                    EnableUIAfterProcess();
                    return;
                }
            }

            // Topmost keeps the window in front while Photoshop runs. EnableUIAfterProcess turns
            // it off again.
            Activate();
            Topmost = true;

            worker.DoWork +=
                (sender, args) =>
                {
                    EventHandler Exporter =
                        (exporterTextframes, progressargs) =>
                        {
                            this.ReportExportEvent(exporterTextframes, progressargs, sender, textTemplate2);
                        };

                    // The handlers are attached to static events, so they are detached at the end
                    // of DoWork. Otherwise a later run would add a second pair and report each
                    // frame twice.
                    ObvoTra.AITextframeAttributesCreationExport.TextframeProcessed += Exporter.Invoke;

                    EventHandler Importer =
                        (exporterTextframes, progressargs) =>
                        {
                            this.ReportExportEvent(exporterTextframes, progressargs, sender, textTemplate2);
                        };

                    ObvoTra.AITextframeAttributesCreationImport.TextframeProcessedImport += Importer.Invoke;

                    if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextExport)
                    {
                        try
                        {
                            lockPhotoshopProcess = AcquirePhotoshopLock();
                            foreach (InputSelectedFileModel f in Settings.FilesToProcess.Where(f => f.Selected))
                            {
                                // Cancellation is checked only between files. A document already
                                // being exported or imported runs to completion before the loop
                                // stops.
                                if (worker.CancellationPending)
                                {
                                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_ProcessCancelled + Environment.NewLine, false);
                                    break;
                                }

                                // Per-document counts are reset before each file. The file's
                                // figures are written to the report, and only then does
                                // CountingTotals add them to the run totals.
                                reports.SetDocumentsAndFrameValues2Zero();
                                ObvoTra.ExportDocuments.ExportPhotoshopDocument(f.FilePath, filterApp);
                                (sender as BackgroundWorker).ReportProgress(1, "1");

                                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + LanguageResources.Localize_MainWindow_DocStatic + Environment.NewLine, true, false, 12, null);
                                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_WordsDoc + Reporting.NumberWordsDocument.ToString() + Environment.NewLine, false);
                                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_CharacterDoc + Reporting.NumberCharsDocument.ToString() + Environment.NewLine, false);

                                reports.CountingTotals();
                            }
                        }
                        finally
                        {
                            // A Mutex belongs to the thread that took it. It is released here in
                            // the same DoWork call that acquired it, and the finally still runs if
                            // an export throws.
                            if (lockPhotoshopProcess)
                            {
                                photoshopLock.ReleaseMutex();
                            }
                        }

                        // This writes the run totals and resets them, so the next run starts
                        // counting from zero.
                        CountTotalReport();
                    }
                    else if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextImport)
                    {
                        try
                        {
                            lockPhotoshopProcess = AcquirePhotoshopLock();
                            foreach (InputSelectedFileModel f in Settings.FilesToProcess.Where(f => f.Selected))
                            {
                                if (worker.CancellationPending)
                                {
                                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_ProcessCancelled + Environment.NewLine, false);
                                    break;
                                }

                                reports.SetDocumentsAndFrameValues2Zero();
                                ObvoTra.ImportDocuments.ImportDocument(f.FilePath, filterApp);
                                (sender as BackgroundWorker).ReportProgress(1, "1");

                                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + LanguageResources.Localize_MainWindow_WordsCharacter + Environment.NewLine, true);
                                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_WordsDoc + Reporting.NumberWordsDocument.ToString() + Environment.NewLine, false);
                                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_CharacterDoc + Reporting.NumberCharsDocument.ToString() + Environment.NewLine, false);

                                reports.CountingTotals();
                            }
                        }
                        finally
                        {
                            if (lockPhotoshopProcess)
                            {
                                photoshopLock.ReleaseMutex();
                            }
                        }

                        CountTotalReport();
                    }
                    else if (Settings.SelectedTaskValue == UIValues.TasksSelections.MergeForDeeplTranslate)
                    {
                        MergeFilesHandler MergeFilesInDirectory = null!;

                        // Path for the new Merge Doc or XML:
                        string mergerPath = Path.Combine(Settings.InputFolder, SettingsContainer.Instance.ProjectID + "Merged" + "." + SettingsContainer.Instance.InputExtensions);

                        SettingsContainer.Instance.ProgressBarMessage = LanguageResources.Localize_MainWindow_MergeDoc + mergerPath;

                        // The comparison is exact and case-sensitive. Only "XML" and "DOCX" assign
                        // a handler, and any other value leaves the delegate null when it is
                        // called below.
                        if (Settings.InputExtensions.ToString() == "XML")
                        {
                            MergeFilesInDirectory = TellevioXMLMerge.CreateEmptyXML;
                        }
                        else if (Settings.InputExtensions.ToString() == "DOCX")
                        {
                            MergeFilesInDirectory = TellevioWordTasks.CreateEmptyWordDoc;
                        }

                        // This first call uses the two-argument form of the delegate and creates
                        // the empty target file. The merge handler is put in place only after this
                        // succeeds.
                        if (MergeFilesInDirectory(mergerPath, LanguageResources.Localize_MainWindow_MergeDoc))
                        {
                            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + String.Format(LanguageResources.Localize_MainWindow_FileCreated + Environment.NewLine + Environment.NewLine, mergerPath), true, false, 13, mergerPath);

                            foreach (InputSelectedFileModel f in Settings.FilesToProcess.Where(f => f.Selected))
                            {
                                if (worker.CancellationPending)
                                {
                                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_ProcessCancelled + Environment.NewLine, false);

                                    break;
                                }

                                // The delegate is switched from the create function to the merge
                                // function. Each selected file is then appended to mergerPath.
                                if (Settings.InputExtensions.ToString() == "XML")
                                {
                                    MergeFilesInDirectory = TellevioXMLMerge.MergeXMLDocuments;
                                }
                                else if (Settings.InputExtensions.ToString() == "DOCX")
                                {
                                    MergeFilesInDirectory = TellevioWordTasks.MergeDocuments;
                                }

                                if (MergeFilesInDirectory(f.FilePath, mergerPath, Settings.InputFolder))
                                {
                                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(LanguageResources.Localize_MainWindow_FileAdded + Environment.NewLine, Path.GetFileName(f.FilePath)), false);

                                    SettingsContainer.Instance.ProgressBarMessage = String.Format(LanguageResources.Localize_MainWindow_FileAdded, Path.GetFileName(f.FilePath));
                                }
                                else
                                {
                                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(LanguageResources.Localize_MainWindow_FileNotAdded + Environment.NewLine, f.FilePath), false);

                                    SettingsContainer.Instance.ProgressBarMessage = String.Format(LanguageResources.Localize_MainWindow_FileNotAdded, f.FilePath);
                                }
                                (sender as BackgroundWorker).ReportProgress(1, "1");
                            }

                            HelpersGeneral.SaveinSubDirectories(mergerPath);
                        }
                        else
                        {
                            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(Environment.NewLine + LanguageResources.Localize_MainWindow_DocNotCreate + Environment.NewLine, mergerPath), false);

                            // If the merged file cannot be created, DoWork ends here.
                            // RunWorkerCompleted still runs and restores the UI.
                            return;
                        }
                    }
                    else if (Settings.SelectedTaskValue == UIValues.TasksSelections.SplitAfterDeeplTranslate)
                    {
                        SplitFilesHandler? SplitFileinDoc = null;

                        foreach (InputSelectedFileModel f in Settings.FilesToProcess.Where(f => f.Selected))
                        {
                            if (worker.CancellationPending)
                            {
                                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_ProcessCancelled + Environment.NewLine, false);

                                break;
                            }

                            SettingsContainer.Instance.ProgressBarMessage = $"{LanguageResources.Localize_MainWindow_SplitDoc}{Environment.NewLine}{f.FilePath}";

                            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine, false);
                            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine, false);

                            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_SplitDoc, true);
                            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}{f.FilePath}", false);

                            if (Settings.InputExtensions.ToString() == "XML")
                            {
                                SplitFileinDoc = TellevioXMLMerge.SplitDocumentsXML;
                            }
                            else if (Settings.InputExtensions.ToString() == "DOCX")
                            {
                                SplitFileinDoc = TellevioWordTasks.SplitDocumentsDOCX;
                            }
                            // Like merge, this needs InputExtensions to be exactly "XML" or
                            // "DOCX".
                            if (!SplitFileinDoc(f.FilePath, Settings.InputFolder))
                            {
                                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(LanguageResources.Localize_MainWindow_FilenotSplit + Environment.NewLine + Environment.NewLine, f.FilePath), false);
                            }
                            else
                            {
                                (sender as BackgroundWorker).ReportProgress(1, "1");
                            }
                        }
                    }

                    // The finish time is written for every task, including a cancelled run.
                    reports.DateProcessEnd = DateTime.Now;
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(Environment.NewLine + LanguageResources.Localize_MainWindow_ProcessFinished, reports.DateProcessEnd), false);

                    if ((Settings.SelectedTaskValue == UIValues.TasksSelections.TextExport) || (Settings.SelectedTaskValue == UIValues.TasksSelections.TextImport))
                    {
                        // The quit call uses the same task test as the start call, so filterApp is
                        // non-null here.
                        Photoshop_Tasks.QuitApp(filterApp);
                        Log.Info("App quited.");
                    }

                    ObvoTra.AITextframeAttributesCreationExport.TextframeProcessed -= Exporter.Invoke;
                    ObvoTra.AITextframeAttributesCreationImport.TextframeProcessedImport -= Importer.Invoke;

                    worker.Dispose();
                    worker = null!;
                };

            worker.ProgressChanged +=
                (sender, args) =>
                {
                    // A UserState of "1" means one file is done and moves the file bar. "2" moves
                    // the text-frame bar. Other states are ignored, and a null UserState would
                    // throw here.
                    if (args.UserState.ToString() == "1")
                    {
                        ProgressBar.Value += args.ProgressPercentage;
                        // Value - 1 undoes the start offset of 1, so the label shows the number of
                        // finished files, not the bar position.
                        ProgressBarTextBox.Text = string.Format(textTemplate, ProgressBar.Value - 1, filesToProcess.Length);
                    }
                    else if (args.UserState.ToString() == "2")
                    {
                        ProgressBar2.Value += args.ProgressPercentage;
                    }
                };

            worker.RunWorkerCompleted +=
                (sender, args) =>
                {
                    if (args.Error != null)
                    {
                        Log.Error("The process ended with an error.", args.Error);
                    }

                    EnableUIAfterProcess();
                };

            worker.RunWorkerAsync();
        }

        private void PrepareUIForProcess()
        {
            SettingsContainer.Instance.ProgressBarMessage = LanguageResources.Localize_MainWindow_StartingProcess;

            ProgressMessages.Visibility = Visibility.Visible;

            TaskBtn.IsEnabled = false;
            DocumentPathBtn.IsEnabled = false;
            TaskSettingsBtn.IsEnabled = false;
            StartProcessBtn.IsEnabled = false;
            SaveDocBtn.IsEnabled = false;

            ProgressBarPanel.Visibility = Visibility.Visible;
            CancelButton.Visibility = Visibility.Visible;

            // The file bar is drawn taller when the window is maximized.
            if (WindowState == System.Windows.WindowState.Maximized)
            {
                ProgressBar.Height = 20;
            }
            else
            {
                ProgressBar.Height = 15;
            }
        }

        private void EnableUIAfterProcess()
        {
            // The text is cleared before hiding, so the next run does not briefly show an old
            // message.
            SettingsContainer.Instance.ProgressBarMessage = "";

            ProgressMessages.Visibility = Visibility.Hidden;

            this.Topmost = false;

            TaskBtn.IsEnabled = true;
            DocumentPathBtn.IsEnabled = true;
            TaskSettingsBtn.IsEnabled = true;
            StartProcessBtn.IsEnabled = true;
            SaveDocBtn.IsEnabled = true;

            ProgressBarPanel.Visibility = Visibility.Hidden;
            CancelButton.Content = LanguageResources.Localize_UIMainWindow_Cancel;
            CancelButton.IsEnabled = true;
            CancelButton.Visibility = Visibility.Hidden;

            // Command-line runs have no user to close a results dialog, so the application exits
            // instead.
            if (TellevioCommandLine.CommandLineModeActive)
            {
                Application.Current.Shutdown();
            }
            else
            {
                Window? WinReportingResults = new WindowReportingResults();
                WinReportingResults.ShowDialog();
            }
        }

        private void ReportExportEvent(object exporterTextframes, EventArgs progressargs, object? sender, string textTemplate2)
        {
            // The frame events are raised on the worker thread, so the update is sent to the UI
            // thread. Invoke blocks the worker until the bars are set, which keeps frame counts in
            // order.
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    // Maximum and Value are both replaced on every event, so the frame bar starts
                    // over for each document instead of adding up across files.
                    ProgressBar2.Maximum = ((Progress_Args)progressargs).TextFrameTotal;
                    ProgressBar2.Value = ((Progress_Args)progressargs).TextFrame;

                    ProgressBarTextBox2.Text = string.Format(
                        textTemplate2,
                        ((Progress_Args)progressargs).TextFrame,
                        ((Progress_Args)progressargs).TextFrameTotal);
                });
        }

        // Report count
        public void ReportPrintingStart(Reporting reports, int numberOfFiles)
        {
            string logPath = Tellevio.Photoshop.Settings.SettingsContainer.Instance.InputFolder;

            logPath = logPath.TrimEnd('\\');

            // directory does not (longer) exist, save LOG-File to %temp%
            if (!Directory.Exists(logPath))
            {
                // If the input folder no longer exists, the report goes to the user's temp folder
                // instead.
                logPath = Path.GetTempPath();
            }

            // reportPath; Create file
            TellevioWordTasks.CreateReportFilePath(
                logPath + Path.DirectorySeparatorChar + LanguageResources.Localize_MainWindow_Report + "_" + Settings.ProjectID + ".docx");

            // If the report document cannot be created, the header and start time are not written,
            // and the run continues without them.
            if (TellevioWordTasks.CreateEmptyWordDoc(Reporting.reportPath, LanguageResources.Localize_MainWindow_Report_Title))
            {
                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(LanguageResources.Localize_MainWindow_ReportFileCreated, Reporting.reportPath), false, false, 0);

                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, System.Environment.NewLine, false, false, 0);

                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, System.Environment.NewLine, false, false, 0);

                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.LOC_mainView_ProjectName, true, false, 0);
                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Settings.ProjectName + " / " + Settings.ProjectID, false, false, 0);

                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, System.Environment.NewLine, false, false, 0);
            }
            else
            {
                Log.Error($"Error: Could not create a LOG file.");
                return;
            }

            reports.DateProcessStart = DateTime.Now;
            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(Environment.NewLine), false, false, 0);
            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(LanguageResources.Localize_MainWindow_ProcessStarted, reports.DateProcessStart), false, false, 0);

            // This is the number of selected files, the same count used for the file progress bar.
            reports.NumberDocumentsTotal = numberOfFiles;
            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine, false, false);
            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(LanguageResources.Localize_MainWindow_TotalDoc, reports.NumberDocumentsTotal), true, false, 0);
            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false);

            if (Settings.SelectedTaskValue == UIValues.TasksSelections.TextExport)
            {
                if (Settings.OutputFormatXMLDOCXTextOnly)
                {
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{String.Format(LanguageResources.Localize_MainWindow_OutputFormat, LanguageResources.LOC_Setting_Export_DocxXMLText)}", false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                }
                else if (Settings.OutputFormatXML)
                {
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{String.Format(LanguageResources.Localize_MainWindow_OutputFormat, LanguageResources.LOC_Setting_Export_XMLTags)}", false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                }
                else if (Settings.OutputFormatXMLDOCXTextOnly)
                {
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{String.Format(LanguageResources.Localize_MainWindow_OutputFormat, LanguageResources.LOC_Setting_Export_DocxXMLTags)}", false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                }

                if (Settings.ExportNotEditable)
                {
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{LanguageResources.LOC_Setting_Export_ExportNotEditable}", false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                }
                else
                {
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{LanguageResources.Localize_MainWindow_OnlyEditableText}", false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                }

                if (Settings.ExportOnlyFromLayerSet)
                {
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(LanguageResources.Localize_MainWindow_TextLayerSet, Settings.LayerSetName), false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                }

                if (Settings.ExportOnlyFromLayer)
                {
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(LanguageResources.Localize_MainWindow_TextLayer, Settings.LayerName), false, false);
                    reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, $"{Environment.NewLine}", false, false);
                }
            }
        }
        public bool StartReport(dynamic filterApp)
        {
            Reporting reports = new Reporting();

            if (Photoshop_Tasks.PhotoshopStarted)
            {
                Log.Info("Adobe Photoshop started: " + Photoshop_Tasks.PhotoshopStarted);
                Log.Info("Adobe Photoshop version: " + filterApp.Version());
                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, String.Format(LanguageResources.Localize_Photoshop_Tasks_AppStarted, filterApp.Version()));
                return true;
            }
            else
            {
                Log.Info("Adobe Photoshop not started.");
                reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Photoshop_Tasks.NotStartedMessage($"{LanguageResources.Localize_MainWindow_AppsNotStarted}"), false);
                return false;
            }
        }
        public void CountTotalReport()
        {
            // A new Reporting instance is enough here because the totals are read from static
            // members of Reporting, which every instance shares.
            Reporting reports = new Reporting();

            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + LanguageResources.Localize_MainWindow_TotalWordsCharacter + Environment.NewLine + Environment.NewLine, true, false, 14);
            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_WordsTotal + Tellevio.Base.MSWord.Reporting.NumberWordsTotal.ToString() + Environment.NewLine, false);
            reports.AddText(Tellevio.Base.MSWord.Reporting.reportPath, LanguageResources.Localize_MainWindow_CharacterTotal + Tellevio.Base.MSWord.Reporting.NumberCharsTotal.ToString() + Environment.NewLine, false);

            reports.SetTotalValues2Zero();
        }
        /// <summary>
        /// The optional third parameter lets the two-argument create calls and the three-argument
        /// merge calls share one delegate type.
        /// </summary>
        public delegate bool MergeFilesHandler(string value1, string value2, string value3 = null!);

        public delegate bool SplitFilesHandler(string value1, string value2);

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Prevent user from requesting multiple cancellations - this is
            // helpful for the case where the running process can't detect
            // cancellation and the user just spams the cancel button.
            CancelButton.Content = LanguageResources.Localize_MainWindow_CancelingProcess;
            // The button stays disabled until EnableUIAfterProcess restores its text and enables
            // it again.
            CancelButton.IsEnabled = false;

            // CancelAsync only sets CancellationPending. The work stops at the next per-file check
            // in the task loops. DoWork sets worker to null when it ends, so a click after that
            // finds no run to cancel.
            worker?.CancelAsync();
        }
    }
}

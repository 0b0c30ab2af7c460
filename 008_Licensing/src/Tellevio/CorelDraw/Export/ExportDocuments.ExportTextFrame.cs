/*
 * Opens a drawing through filterApp, writes progress to the report and log, optionally makes a
 * PDF, then exports the drawing's text frames into a per-run working folder and joins them into
 * one result. Steps run in a fixed order: open, report, PDF, working folder, frame count, content
 * creation, join. After the document opens, either failure closes it unsaved and returns early.
 * The working folder is deleted only after a successful join. The private accessor pairs at the
 * end each read or write one of three bool fields of an instance.
 */
using System;
using System.IO;
using Tellevio.Base.MSWord;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Settings;
using Tellevio.CorelDraw.Language;
using log4net;
using System.Reflection;

namespace Tellevio.CorelDraw.Export
{
    /// <summary>
    /// Export
    /// </summary>
    public partial class ExportDocuments
    {
        bool _HelperHelper;
        bool parameterHelper;
        bool dispatcherHelper;

        /// <summary>
        /// Erstellt ein PDF-Dokument mit Textpreprocessing.
        /// </summary>
        /// <param name="filePath"></param>
        public static void ExportTextFrame(string filePath, dynamic filterApp)
        {
            Reporting reporting = new Reporting();
            ExportDocuments exportDocuments = new ExportDocuments();
            var doc = CorelDraw_Tasks.OpenFilterDocument(filterApp, filePath);
            // If opening fails, nothing else runs: no PDF, no working folder, and no document to
            // close.
            if (doc == null)
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.Localize_CorelDRAW_Tasks_AppFileNotOpen + Environment.NewLine);
               Log.Error("Nicht möglich die Datei zu öffnen. Pfad : " + filePath);
                return;
            }
            
            reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ExportDocuments_ExportingText);
            // The folder shown is the parent of InputFolder, not InputFolder itself: "C:\in\data"
            // gives "C:\in". That path is passed again as the last argument, separate from the
            // message text.
            reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ExportDocuments_TargetFolder + Path.GetDirectoryName(SettingsContainer.Instance.InputFolder) + Environment.NewLine, false, false, 0, Path.GetDirectoryName(SettingsContainer.Instance.InputFolder));
            SettingsContainer.Instance.ProgressBarMessage = Resources.Localize_ExportDocuments_TargetFolder + Path.GetDirectoryName(SettingsContainer.Instance.InputFolder);
          Log.Info("Ergebnisdatei wird gespeichert unter dem Pfad: " + filePath);

            // Without this setting no PDF is made and nothing is copied; the text export below
            // still runs.
            if (SettingsContainer.Instance.CreatePDFFile)
            {
                CorelDraw_Tasks.CreatePDF(filePath, doc, filterApp);
                // The PDF beside the drawing, "a/b.cdr" gives "a/b.pdf", is copied into the
                // language folders.
                HelpersGeneral.SaveinSubDirectories(Path.ChangeExtension(filePath, ".pdf"));
            }

            TextPreprocessing textPreprocessing = new TextPreprocessing();
            textPreprocessing.DocumentSaveFolderGuid = Guid.NewGuid();
            // Directory.CreateDirectory would also succeed on an existing folder, so this check
            // only skips a call that isn't needed.
            if (!Directory.Exists(textPreprocessing.DocumentSaveFolder))
            {
                Directory.CreateDirectory(textPreprocessing.DocumentSaveFolder);
            }
            // Runs on the opened document before content creation; its return value isn't kept
            // here.
            CountingTextframes.GetCountTextframes(doc);

            // Each frame is exported, then the frames are joined into one Word file; each failure
            // is reported with its own message and closes the document without saving before returning.
            if (!textPreprocessing.CreateExportContent(doc, filePath))
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.Localize_ErrorCreating_exportText + Environment.NewLine);
               Log.Error("Fehler bei der Aktualisierung des Exports");
                // The working folder is not deleted on this path, so any partial output stays on
                // disk.
                CorelDraw_Tasks.CloseFilterDocument(doc, false);

                return;
            }
            if (!textPreprocessing.JoinExportedRTFFiles(doc, filePath))
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.Localize_ErrorCreating_Export + Environment.NewLine);
               Log.Error("Fehler bei der Aktualisierung des Exports");

                // As above, the working folder and its files remain after a failed join.
                CorelDraw_Tasks.CloseFilterDocument(doc, false);

                return;
            }
            else
            {
                // Recursive delete removes the folder with all its files; the Exists check avoids
                // DirectoryNotFoundException if the folder is already gone.
                if (Directory.Exists(textPreprocessing.DocumentSaveFolder))
                {
                    Directory.Delete(textPreprocessing.DocumentSaveFolder, true);
                }

                // The document is closed only after the working folder has been removed.
                CorelDraw_Tasks.CloseFilterDocument(doc, false);
            }
        }
        /// <summary>
        /// AddProperty returns _HelperHelper and SetupProperty sets it; the next two pairs do the
        /// same for parameterHelper and dispatcherHelper.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private bool AddProperty()
        {
            return _HelperHelper;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetupProperty(bool value)
        {
             _HelperHelper = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private bool IncludeProperty()
        {
             return parameterHelper;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void VisitProperty(bool value)
        {
             parameterHelper = value;
        }

        #region PrintProperty
        [System.Runtime.CompilerServices.SpecialName]
        private bool PrintProperty()
        {
            return dispatcherHelper;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void ComputeProperty(bool value)
        {
            dispatcherHelper = value;
        }
        #endregion
        
    }
}

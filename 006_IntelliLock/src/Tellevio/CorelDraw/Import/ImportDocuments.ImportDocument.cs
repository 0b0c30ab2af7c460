/*
 * Imports one document into CorelDRAW through a filter application. It opens a companion file
 * found by stripping the last extension from the given path, then runs the main text and index
 * edits through ImportTextCreation and deletes that object's save folder. Finally it saves the
 * page, optionally exports a PDF, and closes PDF-based documents. Each failure before saving
 * writes a localized report line and returns early, while errors in the final stage are caught,
 * reported and logged.
 */
using System;
using System.IO;
using System.Threading;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Models.UIValues;
using Tellevio.CorelDraw.Settings;
using System.Reflection;
using Exception = System.Exception;
using log4net;
using Tellevio.Base.XML;
using Tellevio.CorelDraw.Base;
using Tellevio.Base.MSWord;
using Tellevio.CorelDraw.Models;


namespace Tellevio.CorelDraw.Import
{
    public partial class ImportDocuments
    {
        /// <summary>
        /// filePath is the selected file, and filterApp is the filter application that is passed to
        /// the open, edit and PDF steps.
        /// </summary>
        public static void ImportDocument(string filePath, dynamic filterApp)
        {
            Reporting reporting = new Reporting();
            reporting.AddText(Reporting.reportPath, "" + Environment.NewLine + Resources.Localize_ImportDocuments_ImportText + "", true, false, 14, null);
            SettingsContainer.Instance.ProgressBarMessage = Resources.Localize_ImportDocuments_FileSelected + Path.GetFileName(filePath);
            reporting.AddText(Reporting.reportPath, "" + Environment.NewLine + Resources.Localize_ImportDocuments_FileSelected + Path.GetFileName(filePath) + Environment.NewLine, true, false, 14, null);

            // Only the last extension is removed, so "brochure.idml.doc" becomes "brochure.idml";
            // a path without an extension comes back unchanged.
            string savedIDMLFilePath = Path.ChangeExtension(filePath, null);

            if (!File.Exists(savedIDMLFilePath))
            {
                reporting.AddText(Reporting.reportPath, "" + Environment.NewLine + Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_ILUDocNOTexist + savedIDMLFilePath + "" + Environment.NewLine + "", false, false, 0, null);
                Log.Error("can not found <FileNameWithouExtension>.idml in the folder of <FileNameWithouExtension>.doc");
                return;
            }


            reporting.AddText(Reporting.reportPath, "" + Environment.NewLine + Resources.Localize_ImportDocuments_ProcessingDoc + "" + Environment.NewLine + "", false, false, 0, null);

            // The type comes from the stripped path, so "flyer.pdf.doc" yields NotDefined and any
            // other inner extension keeps CDR.
            ImportFileTypes importFileType = ImportFileTypes.CDR;
            if (Path.GetExtension(savedIDMLFilePath).ToLower() == ".pdf")
            {
                importFileType = ImportFileTypes.NotDefined;
            }


            dynamic filterAppWithCorelDocument = CorelDraw_Tasks.OpenFilterDocument(filterApp, savedIDMLFilePath);
            Thread.Sleep(500);

            if (filterAppWithCorelDocument == null)
            {
                reporting.AddText(Reporting.reportPath, "" + Resources.Localize_ImportDocuments_Error + Resources.Localize_CorelDRAW_Tasks_AppFileNotOpen + "" + Environment.NewLine, false, false, 0, null);
                return;
            }

            ImportTextCreation importWordCreation = new ImportTextCreation();
            // Text frames are counted on the opened document before editing; the progress counters
            // are reset inside the try block below.
            CountingTextframes.GetCountTextframes(filterAppWithCorelDocument);
            // The edit receives the original filePath, whereas the opened document came from the
            // stripped path.
            if (!importWordCreation.EditWordDocument(filterAppWithCorelDocument, filePath, filterApp))
            {
                reporting.AddText(Reporting.reportPath, "" + Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_MainFileNotCreated + "" + Environment.NewLine, false, false, 0, null);
                Log.Error("");
                return;
            }
            // Index editing runs only after the main edit succeeded.
            if (!importWordCreation.EditIndexWordDocument(filterAppWithCorelDocument))
            {
                reporting.AddText(Reporting.reportPath, "" + Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_IndexFileNotCreated + "" + Environment.NewLine, false, false, 0, null);
                Log.Error("" + Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_IndexFileNotCreated + "");
                return;
            }

            // The save folder and all its contents are removed recursively once both edits have
            // succeeded; if the folder is missing, this step is skipped.
            if (Directory.Exists(importWordCreation.DocumentSaveFolder))
            {
                Directory.Delete(importWordCreation.DocumentSaveFolder, true);
            }
                        
            try
            {
                #region save document
                filterAppWithCorelDocument.SaveActivePage();

                

                if (SettingsContainer.Instance.CreatePDFFileImport)
                {
                    CorelDraw_Tasks.CreatePDF(filePath, filterAppWithCorelDocument, filterApp);
                }

                // Only documents opened from a ".pdf" path are closed here, without saving; CDR
                // documents stay open.
                if (importFileType == ImportFileTypes.NotDefined)
                {
                    CorelDraw_Tasks.CloseFilterDocument(filterAppWithCorelDocument, false);
                }
                #endregion

                #region Clean up
                CountingTextframes.ResetCountersOfProgressbar();
                #endregion
            }
            catch (Exception ex)
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error + Resources.Localize_InDesignImport_CleanUpError + "" + Environment.NewLine, false, false, 0, null);
                Log.Error("Clean up error: " + ex.Message);
            }
        }
    }
}

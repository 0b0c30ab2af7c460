/*
 * Exports one CorelDRAW file by opening it through the filter application and then working on a
 * copy in a temporary per-export folder. Along the way it writes progress and error lines to the
 * report, optionally produces a PDF, counts text frames, and builds first the export text and then
 * the DOCM text. The second text step runs only when the first returns true. Whatever happens, the
 * finally block closes the working document, resets the progress counters and removes the
 * temporary folder through DeleteFolder, whose failures are only logged.
 */
using log4net;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Tellevio.Base.MSWord;
using Tellevio.Base.Settings;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using StringTable = StringResources.StringTable;

namespace Tellevio.CorelDraw.Export;

/// <summary>
/// Zentrale Exportlogik für die Konvertierung von CorelDRAW-Dateien in Word- und DOCM-Texte.
/// </summary>
public partial class ExportDocuments
{
    /// <summary>
    /// Logger named after the declaring class, shared by both methods.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Führt den Export einer CorelDRAW-Datei aus, erzeugt Berichte und optional PDFs.
    /// </summary>
    /// <param name="filePath">Pfad zur zu exportierenden CorelDRAW-Datei.</param>
    /// <param name="filterApp">Referenz auf die CorelDraw-Anwendungsinstanz.</param>
    public static void ExportDocument(string filePath, dynamic filterApp)
    {
        Reporting reporting = new Reporting();
        TextPreprocessing textPreprocessing = new TextPreprocessing
        {
            DocumentSaveFolderGuid = Guid.NewGuid()
        };
        // This first open acts as a check; when it returns null, text keeps the original path and
        // the second open below is tried on filePath itself.
        dynamic openedDocument = CorelDraw_Tasks.OpenFilterDocument(filterApp, filePath);
        string text = filePath;
        dynamic cdrDocument = null;
        try
        {
            // The folder must exist before File.Copy writes into it; the finally block deletes it
            // again, also after the early return.
            System.IO.Directory.CreateDirectory(textPreprocessing.DocumentSaveFolder);
            if (openedDocument != null)
            {
                // The checked document is closed before copying, and the copy, named with a
                // string-table prefix plus the original file name, overwrites any earlier file of
                // that name.
                CorelDraw_Tasks.CloseFilterDocument(openedDocument, false);
                text = Path.Combine(textPreprocessing.DocumentSaveFolder, StringTable.KqT1ttjTA(36) + Path.GetFileName(filePath));
                File.Copy(filePath, text, overwrite: true);
                // Resetting the attributes clears flags such as read-only taken over from the
                // source, so the copy can be opened and later deleted with its folder.
                File.SetAttributes(text, FileAttributes.Normal);
                Log.Info(StringTable.KqT1ttjTA(50) + filePath);
            }
            cdrDocument = CorelDraw_Tasks.OpenFilterDocument(filterApp, text);
            // If neither open succeeds, one error line is reported and the method returns; finally
            // still resets the counters and deletes the folder.
            if (cdrDocument == null)
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.Localize_CorelDRAW_Tasks_AppFileNotOpen + Environment.NewLine);
                Log.Error(StringTable.KqT1ttjTA(226) + filePath);
                return;
            }
            reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ExportDocuments_ExportingText);
            // The report line shows the parent directory of the input folder and also passes that
            // directory as its last argument.
            reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ExportDocuments_TargetFolder + Path.GetDirectoryName(SettingsContainer.Instance.InputFolder) + Environment.NewLine, bNewLine: false, bBold: false, 0L, Path.GetDirectoryName(SettingsContainer.Instance.InputFolder));
            SettingsContainer.Instance.ProgressBarMessage = Resources.Localize_ExportDocuments_TargetFolder + Path.GetDirectoryName(SettingsContainer.Instance.InputFolder);
            Log.Info(StringTable.KqT1ttjTA(322) + filePath);
            if (SettingsContainer.Instance.CreatePDFFile)
            {
                // The PDF is built from the open copy but under filePath, and the path with the
                // changed extension is then handed to SaveinSubDirectories.
                CorelDraw_Tasks.CreatePDF(filePath, cdrDocument, filterApp);
                HelpersGeneral.SaveinSubDirectories(Path.ChangeExtension(filePath, StringTable.KqT1ttjTA(368)));
            }
            CountingTextframes.GetCountTextframes(cdrDocument);
            // A failure of either text step adds one error line to the report and ends the export
            // without throwing.
            if (!textPreprocessing.CreateExportText(cdrDocument, filePath))
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.Localize_ErrorCreating_exportText + Environment.NewLine);
                Log.Error(StringTable.KqT1ttjTA(462));
            }
            else if (!textPreprocessing.CreateDocMText(cdrDocument, filePath))
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + StringTable.KqT1ttjTA(570) + Environment.NewLine);
                Log.Error(StringTable.KqT1ttjTA(634));
            }
        }
        catch (Exception ex)
        {
            // Any exception from the steps above is logged in full and reported by its message
            // only, so the caller never sees it.
            Log.Error(StringTable.KqT1ttjTA(706) + filePath + StringTable.KqT1ttjTA(740) + ex);
            reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + ex.Message + Environment.NewLine);
        }
        finally
        {
            if (cdrDocument != null)
            {
                CorelDraw_Tasks.CloseFilterDocument(cdrDocument, false);
            }
            CountingTextframes.ResetCountersOfProgressbar();
            DeleteFolder(textPreprocessing.DocumentSaveFolder);
        }
    }

    /// <summary>
    /// Deletes the folder and its contents if it exists; an exception is logged as a warning and
    /// swallowed so the caller's finally block can complete.
    /// </summary>
    private static void DeleteFolder(string folder)
    {
        try
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, recursive: true);
            }
        }
        catch (Exception ex)
        {
            Log.Warn(StringTable.KqT1ttjTA(790) + folder + StringTable.KqT1ttjTA(740) + ex.Message);
        }
    }
}

/*
 * Exports the text shapes of a document page by page, counting progress as it goes.
 * CreateExportText activates each rendered page in turn and passes every text shape on it to
 * ExportShape with the page number and a per-call report. Before each shape it raises the static
 * TextframeProcessed event with values from the shared static CountingTextframes counters, then
 * advances the current counter. A failing shape is logged and added to the report file, and the
 * loop moves on to the next shape.
 */
using System;
using Tellevio.Base.MSWord;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using System.Collections.Generic;
using System.IO;
using Tellevio.CorelDraw.Models;
using log4net;
using System.ComponentModel;

namespace Tellevio.CorelDraw.Export
{
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public partial class TextPreprocessing
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public static EventHandler<Progress_Args> TextframeProcessed;
        private Reporting reporting = new Reporting();
        private Guid _documentSaveFolderGuid;
        private readonly List<ExportedShape> exportedShapes = new List<ExportedShape>();
        const int nCharsPerLine = 8;

        //=========================================================================================================================

        // Property DocumentSaveFolderGuid
        public Guid DocumentSaveFolderGuid
        {
            get { return _documentSaveFolderGuid; }
            set { _documentSaveFolderGuid = value; }
        }

        // Read-only property DocumentSaveFolder
        public string DocumentSaveFolder
        {
            // The save folder is a subfolder of the configured input folder, named by the GUID's
            // default string form.
            get { return Path.Combine(SettingsContainer.Instance.InputFolder, DocumentSaveFolderGuid.ToString()); }
        }

        // Read-only property ExportedCount
        public int ExportedCount
        {
            get { return exportedShapes.Count; }
        }

        //======================================================================================

        #region Exportieren and FormatExcel

        // Generate export content
        public bool CreateExportText(dynamic filteredDoc, string filePath)
        {
            // A new report is created on each call and shared by every ExportShape call in that
            // run.
            var report = new Reporting();

            int nPage = 1;
            try
            {
                // Pages are indexed from 1, so the loop runs up to Count inclusive: with 3 pages,
                // nPage takes 1, 2 and 3.
                while (nPage < filteredDoc.RenderedPages.Count + 1)
                {
                    filteredDoc.RenderedPages[nPage].Activate();

                    //Get the shapes of the current page
                    foreach (var element in CorelDrawShapes.TextShapes(filteredDoc.RenderedPages[nPage]))
                    {
                        //Fire an event for every shape which is processed.
                        TextframeProcessed?.Invoke
                            (typeof(ExportDocuments), new Progress_Args
                            {
                                TextFrame = CountingTextframes.CurrentTextframeProcessed,
                                TextFrameTotal = CountingTextframes.TotalNumberOfShapesInDocument
                            });
                        // The event above carries the counter's value from before this shape's
                        // increment.
                        CountingTextframes.CurrentTextframeProcessed++;
                        int nTextFrames = 0;
                        try
                        {
                            // The shape's pointer is read before exporting, so the error message
                            // can name the shape; if the cast fails, it stays 0.
                            nTextFrames = (int)element.Ptr;
                            ExportShape(filteredDoc, element, nPage, report);
                        }
                        catch (Exception e)
                        {
                            log.Error($"Error in TextPreprocessing textframe {nTextFrames} at page {nPage}, stack trace: {e}");
                            reporting.AddText(Reporting.reportPath
                                , Resources.Localize_ExportDocuments_Warning +
                                    $"Error in TextPreprocessing textframe {nTextFrames} at page {nPage}, stack trace: {e.Message}" +
                                                                        Environment.NewLine);

                        }
                    }
                    nPage = nPage + 1;        // count up the pages
                }

                // Returns true even when single shapes failed, because those errors were caught
                // inside the loop.
                return true;              // get out when finished with the pagecount query
            }
            catch (Exception exp)
            {
                // Only errors outside the per-shape handler, such as in page access or shape
                // enumeration, end the whole export with false.
                log.Error("CreateExportContent: " + exp);
                return false;
            }
        }
        #endregion

    }
}

/*
 * Imports translated text back into a Photoshop document. ImportDocument takes a .docx or .xml
 * path, derives the target document path by stripping its last extension, checks that the target
 * and the XML both exist, and deserializes the XML into a PSDocumentAttribute. It stores the
 * text-only setting in a shared static flag and opens the target through the filter application.
 * For .docx input it merges the Word content into the model, optionally pseudo-translates the
 * frames, writes them into the document, then saves, optionally makes a PDF and closes .psd
 * targets. Each failure before the frames are written adds a report line and returns early.
 */
using Tellevio.Photoshop.Import;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Settings;
using Tellevio.Base.XML;
using Tellevio.Photoshop.Models;
using UIValues = Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Language;
using Tellevio.Base.MSWord;
using log4net;
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Linq;

namespace ObvoTra
{
    public class ImportDocuments
    {
        #region variables
        /// <summary>
        /// Backing field of ImportTextOnlyFlag; being static, it keeps the setting of the last
        /// imported document between calls and is what later steps receive.
        /// </summary>
        private static bool interpreterAttribute;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
        #region properties
        /// <summary>
        /// Text only import flag, read from the export settings of the XML document
        /// </summary>
        public static bool ImportTextOnlyFlag
        {
            get => interpreterAttribute;
            set => interpreterAttribute = value;
        }
        #endregion
        #region public methods
        /// <summary>
        /// Imports the document
        /// </summary>
        public static void ImportDocument(string filePath, dynamic filterApp)
        {
            Reporting rObj = new Reporting();
            rObj.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ImportDocuments_ImportText, true, false, 14);
            SettingsContainer.Instance.ProgressBarMessage = Resources.Localize_ImportDocuments_FileSelected + Path.GetFileName(filePath);
            rObj.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ImportDocuments_FileSelected + Path.GetFileName(filePath) + Environment.NewLine, true, false, 14);
            string strPSDDocXMLFilePath = string.Empty;
            string strPSDDocDocxFilePath = string.Empty;
            bool blnIsDocxFile = false;
            // Extensions are compared in lower case, so ".DOCX" also counts as Word input; for any
            // other extension the XML path stays unset and the XML existence check below stops the
            // import.
            if (Path.GetExtension(filePath).ToLower() == ".docx")
            {
                // The XML sits beside the Word file with only the last extension swapped, e.g.
                // "Poster.psd.docx" gives "Poster.psd.xml".
                strPSDDocXMLFilePath = Path.ChangeExtension(filePath, ".xml");
                strPSDDocDocxFilePath = filePath;
                blnIsDocxFile = true;
            }
            else if (Path.GetExtension(filePath).ToLower() == ".xml")
            {
                strPSDDocXMLFilePath = filePath;
            }
            // Removing the last extension yields the target document, e.g. "Poster.psd.xml" or
            // "Poster.psd.docx" both give "Poster.psd"; the input name must therefore carry the
            // target's own extension in front.
            string strPSDDocFilePath = Path.ChangeExtension(filePath, null);
            if (File.Exists(strPSDDocFilePath) == false)
            {
                rObj.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_ILUDocNOTexist + strPSDDocFilePath + Environment.NewLine, false, false, 0);
                Log.Error("Error: Photoshop document could not be opened.");
                return;
            }
            if (File.Exists(strPSDDocXMLFilePath) == false)
            {
                rObj.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_XMLDocNOTexist + strPSDDocXMLFilePath + Environment.NewLine, false, false, 0);
                Log.Error("Error: XML document could not be opened.");
                return;
            }
            rObj.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ImportDocuments_ProcessingDoc + Environment.NewLine, false, false, 0);
            PSDocumentAttribute tsDocument = TellevioXmlSerializer.Deserialize<PSDocumentAttribute>(strPSDDocXMLFilePath);
            if (tsDocument == null)
            {
                rObj.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_XMLnotOpen + Environment.NewLine, false, false, 0);
                Log.Error("Error: XML document could not be opened." + filePath);
                return;
            }
            try
            {
                // Any exception from the conversion is treated as a missing tag and ends the
                // import before the target document is opened.
                ImportTextOnlyFlag = Convert.ToBoolean(tsDocument.ExportSettingTypeTextOnly);
            }
            catch (Exception)
            {
                rObj.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_ExportSettingTypeTextOnlyTagMissing + Environment.NewLine, false, false, 0);
                Log.Error("Error: XML ExportSettingTypeTextOnly Tag not found" + filePath);
                return;
            }
            UIValues.ImportFileTypes fileType = UIValues.ImportFileTypes.NotDefined;
            // Only a .psd target sets the file type that later triggers closing the document; any
            // other extension leaves it NotDefined and the document stays open after saving.
            if (Path.GetExtension(strPSDDocFilePath).ToLower() == ".psd")
            {
                fileType = UIValues.ImportFileTypes.PSD;
            }
            // The opened document reference is used by every later step; the method waits half a
            // second after the open call before checking it for null.
            dynamic objAppFilterAppDocRef = Photoshop_Tasks.OpenFilterDocument(filterApp, strPSDDocFilePath);
            Thread.Sleep(500);
            if (objAppFilterAppDocRef == null)
            {
                rObj.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error + Resources.Localize_Photoshop_Tasks_AppFileNotOpen + Environment.NewLine, false, false, 0);
                return;
            }
            // The && means conversion only runs for Word input; passing tsDocument by ref lets the
            // converter update the model whose frames are read below. On failure the already
            // opened document is closed before returning.
            if (blnIsDocxFile && DocxX2XML.FromDOCX2XML(ref tsDocument, strPSDDocDocxFilePath, "Textframes", "Paragraphs", "CharacterAttributes", ImportTextOnlyFlag) == false)
            {
                rObj.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_NotConvertDOCXTable + Environment.NewLine, false, false, 0);
                Log.Error("Error: Could not convert DOCX table to XML." + filePath);
                Photoshop_Tasks.CloseFilterDocument(objAppFilterAppDocRef, false);
                return;
            }
            // convert into list
            List<TextFrameAttributes> listTextFrames = new List<TextFrameAttributes>();
            // Frames are copied into a list so the optional pseudo-translation can be applied to
            // each one before content creation.
            listTextFrames.AddRange(tsDocument.AITextFrames.ToList<TextFrameAttributes>());
            if (SettingsContainer.Instance.PseudoTranslateOnImport)
            {
                listTextFrames.ForEach(frame => PseudoTranslation.TranslateFrame(frame, SettingsContainer.Instance.PseudoTranslateExtraPercent));
            }
            AITextframeAttributesCreationImport tsFrameCreationObj = new AITextframeAttributesCreationImport();
            // A failure here is only reported and logged; the method still goes on to save the
            // document.
            if (!tsFrameCreationObj.CreateImportContent(objAppFilterAppDocRef, filePath, listTextFrames, filterApp, ImportTextOnlyFlag))
            {
                rObj.AddText(Reporting.reportPath, "Error: Looping textframes." + Environment.NewLine, false, false, 0);
                Log.Error("Error: Looping textframes.");
            }
            // Save, PDF creation and closing share one handler, so an exception in Save also skips
            // the PDF and the close, and only its message is logged.
            try
            {
                // A pseudo-translated document is saved beside the original, which stays as it was.
                if (SettingsContainer.Instance.PseudoTranslateOnImport)
                {
                    objAppFilterAppDocRef.SaveAs(PseudoTranslation.OutputPath(strPSDDocFilePath));
                }
                else
                {
                    objAppFilterAppDocRef.Save();
                }
                if (SettingsContainer.Instance.CreatePDFFileImport == true)
                {
                    // The PDF is created from the original input path, not from the target
                    // document path.
                    Photoshop_Tasks.CreatePDF(filePath, objAppFilterAppDocRef);
                }
                // Documents of other types stay open in the application after this method returns.
                if (fileType == UIValues.ImportFileTypes.PSD)
                {
                    Photoshop_Tasks.CloseFilterDocument(objAppFilterAppDocRef, false);
                }
            }
            catch(Exception ex)
            {
                rObj.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error + "Error Save Process" + Environment.NewLine, false, false, 0);
                Log.Error("Error: Error Saving Process PDF/PDF: " + ex.Message);
            }
        }
        #endregion
    }
}

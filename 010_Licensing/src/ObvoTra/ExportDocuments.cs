/*
 * Exports one Photoshop document, reached through a dynamic scripting object, into an XML file and
 * optionally a DOCX and a PDF. The export runs in a fixed order: open the document, gather and
 * filter text frame attributes per layer, wrap them with document and export-setting metadata,
 * serialize to XML, then optionally build the DOCX, move the outputs into subdirectories and
 * create the PDF. Every stage writes to the shared report. Most failure paths also log, close the
 * document without saving and return early. All options come from the SettingsContainer singleton,
 * so they must be set before the call.
 */
using System;
namespace ObvoTra {
    using System;
    using System.Collections.Generic;
    using System.Collections.Concurrent;
    using Tellevio.Base.MSWord;
    using Licensing;
    using System.ComponentModel;
    using Tellevio.Base.XML;
    using System.IO;
    using log4net;
    using Tellevio.Photoshop.Language;
    using Tellevio.Photoshop.Base;
    using Tellevio.Photoshop.Settings;
    using Tellevio.Photoshop.Export;
    using System.Reflection;

    /// <summary>
    /// Together with the static constructor, this makes LicenseManager.Validate run once before the
    /// type is first used. An invalid license throws from the type initializer, so no export can
    /// start.
    /// </summary>
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public class ExportDocuments
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// These three flags are held on a throwaway instance created inside the static export
        /// method, so they only carry state within a single call.
        /// </summary>
        private bool CreateXMLSuccessfull { get; set; }

        private bool CreateWordDocWithTableExportSuccess { get; set; }

        private bool CreateDOCXfromXMLSuccess { get; set; }

        static ExportDocuments()
        {
            LicenseManager.Validate(typeof(ExportDocuments));
        }

        /// <summary>
        /// filterApp is dynamic, so its name() and version() calls are resolved at run time and
        /// fail only when reached.
        /// </summary>
        public static void ExportPhotoshopDocument(string filePath, dynamic filterApp)
        {
            Reporting reporting = new Reporting();
            ExportDocuments exportDocuments = new ExportDocuments();

            var openFilePS = Photoshop_Tasks.OpenFilterDocument(filterApp, filePath);

            // A null result means the document never opened, so this return has nothing to close.
            if (openFilePS == null)
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.Localize_Photoshop_Tasks_AppFileNotOpen + Environment.NewLine);
                Log.Error("Error: Photoshop document could not be opened." + filePath);
                return;
            }

            reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ExportDocuments_ExportingText);
            reporting.AddText(Reporting.reportPath, Environment.NewLine + Resources.Localize_ExportDocuments_TargetFolder + Path.GetDirectoryName(SettingsContainer.Instance.InputFolder) + Environment.NewLine, Path.GetDirectoryName(SettingsContainer.Instance.InputFolder));


            SettingsContainer.Instance.ProgressBarMessage = Resources.Localize_ExportDocuments_TargetFolder + Path.GetDirectoryName(SettingsContainer.Instance.InputFolder);
            Log.Info("Open File:" + filePath);

            var tftaAICreation = new AITextframeAttributesCreationExport();
            
            // CreateExportContent fills TotalLayersWithText, which is read next. A false result
            // stops the export before any file is written.
            if (!tftaAICreation.CreateExportContent(filterApp, openFilePS, filePath))
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.Localize_ErrorCreating_exportText + Environment.NewLine);
                Log.Error("Error: Creating ExportContents");
                return;
            }

            //Get all dictionaries/ Liste der Textframes eines Dokumentes:
            ConcurrentDictionary<int, List<TextFrameAttributes>> tlwtClone = tftaAICreation.TotalLayersWithText;
            var textframeAttributeAll = new List<TextFrameAttributes>();

            try
            {
                // Layers are flattened in the dictionary's enumeration order, which
                // ConcurrentDictionary does not guarantee to match the int keys. A layer whose
                // filter result is null adds nothing.
                foreach (var entry in tlwtClone)
                {
                    //Get the list of textframeattribute in a specific layer
                    List<TextFrameAttributes> ltlTframes = entry.Value;

                    //split add ltlTframes in one list
                    if ((ltlTframes = TextFilter.FilterListExport(ltlTframes)) != null)
                    {
                        textframeAttributeAll.AddRange(ltlTframes);
                    }
                }
            }
            catch (Exception ex)
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.LOC_Setting_Export_SerializeError + Environment.NewLine);
                Log.Error("Error: Export Serialize Error." + ex?.ToString());
                Photoshop_Tasks.CloseFilterDocument(openFilePS, false);
                return;
            }
            //Document attributes
            PSDocumentAttribute PSdocumentAttribute;

            // The document metadata and the flattened frame list become the single object that is
            // serialized. Any exception here, including from the dynamic name() or version()
            // calls, aborts the export.
            try
            {
                //Abrufen des Daten des Dokumentes
                PSdocumentAttribute = new PSDocumentAttribute
                {
                    AIDocumentName = Path.GetFileName(filePath),
                    RemoteApplicationName = filterApp.name(),
                    RemoteApplicationVersion = filterApp.version(),
                    TellevioApplication = Assembly.GetExecutingAssembly().GetName().Name + " " + Assembly.GetExecutingAssembly().GetName().Version,
                    ExportSettingExportOnlyFromLayer = SettingsContainer.Instance.ExportOnlyFromLayer,
                };
                // When layer filtering is off, the layer name is set to an empty string, so the
                // XML never records a name that is not in effect. The layer-set name below follows
                // the same rule.
                if (SettingsContainer.Instance.ExportOnlyFromLayer)
                {
                    PSdocumentAttribute.ExportSettingLayerName = SettingsContainer.Instance.LayerName;
                }
                else
                {
                    PSdocumentAttribute.ExportSettingLayerName = "";
                }

                PSdocumentAttribute.ExportSettingExportOnlyFromLayerSet = SettingsContainer.Instance.ExportOnlyFromLayerSet;
                if (SettingsContainer.Instance.ExportOnlyFromLayerSet)
                {
                    PSdocumentAttribute.ExportSettingLayerSetName = SettingsContainer.Instance.LayerSetName;
                }
                else
                {
                    PSdocumentAttribute.ExportSettingLayerSetName = "";
                }
                PSdocumentAttribute.ExportSettingEditableText = SettingsContainer.Instance.ExportNotEditable;
                PSdocumentAttribute.ExportSettingTypeTextOnly = SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly;

                //Setting the list of textframeattribute for a document
                PSdocumentAttribute.AITextFrames = textframeAttributeAll;
            }
            catch (Exception)
            {
                reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.LOC_Setting_Export_DocInfoCouldNotCreated + Environment.NewLine);
                Log.Error("Error:  DocInfo could not be created." + filePath);
                Photoshop_Tasks.CloseFilterDocument(openFilePS, false);
                return;
            }

            // The XML name appends to the full source name, for example "a.psd" becomes
            // "a.psd.xml" in the same folder. A false result stops everything after this point.
            exportDocuments.CreateXMLSuccessfull = TellevioXmlSerializer.Serialize(filePath + ".xml", PSdocumentAttribute);

            if (!exportDocuments.CreateXMLSuccessfull)
            {
                reporting.AddText(Reporting.reportPath, string.Format(Resources.Localize_Word_Tasks_Error, Array.Empty<object>()) + Resources.LOC_Setting_Export_CreatingXMLFile + Environment.NewLine);
                Photoshop_Tasks.CloseFilterDocument(openFilePS, false);
                return;
            }

            if (exportDocuments.CreateXMLSuccessfull)
            {
                reporting.AddText(Reporting.reportPath, Resources.LOC_Setting_Export_XMLdocumentCreated + filePath + ".XML" + Environment.NewLine, filePath + ".XML");
                SettingsContainer.Instance.ProgressBarMessage = Resources.LOC_Setting_Export_XMLdocumentCreated + filePath + ".XML";
            }

            // Either DOCX option needs the Word document to exist first. The conversion only runs
            // if that creation succeeded.
            if ((SettingsContainer.Instance.OutputFormatXMLDOCX) || (SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly))
            {
                //Now the word document will be created:
                exportDocuments.CreateWordDocWithTableExportSuccess = TellevioWordTasks.CreateWordDocWithTableExport(filePath + ".docx", SettingsContainer.Instance.InputFolder);

                if (exportDocuments.CreateWordDocWithTableExportSuccess)
                {
                    if (SettingsContainer.Instance.OutputFormatXMLDOCX)
                    {
                        // The full conversion is passed the element names for frames, paragraphs
                        // and character attributes. The text-only variant below is passed only the
                        // frame element name.
                        exportDocuments.CreateDOCXfromXMLSuccess = XML2Docx.FromXML2DOCX(filePath + ".docx", "Textframes", "Paragraphs", "CharacterAttributes");
                    }
                    // If both DOCX options are on, this second conversion runs after the full one
                    // and overwrites CreateDOCXfromXMLSuccess. For example, full succeeds (true)
                    // and text-only fails (false), and the result is reported as a failure.
                    if (SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly)
                    {
                        exportDocuments.CreateDOCXfromXMLSuccess = XML2Docx.FromXML2DOCXTextOnly(filePath + ".docx", "Textframes");
                    }
                    if (exportDocuments.CreateDOCXfromXMLSuccess)
                    {
                        reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_DocCreated + filePath + ".docx" + Environment.NewLine, filePath + ".docx");
                    }
                }

                // When Word document creation fails, CreateDOCXfromXMLSuccess keeps its default
                // false, so both failure causes land in this one branch.
                if ((!exportDocuments.CreateWordDocWithTableExportSuccess) || (!exportDocuments.CreateDOCXfromXMLSuccess))
                {
                    reporting.AddText(Reporting.reportPath, Resources.Localize_ExportDocuments_Error + Resources.LOC_Setting_Export_DOCXNotCreated + Environment.NewLine);
                    Log.Error("Error: DOCX document (incl. Formattings) could not be created." + filePath);

                    Photoshop_Tasks.CloseFilterDocument(openFilePS, false);
                    return;
                }
            }

            //Save in subdirectories
            HelpersGeneral.SaveinSubDirectories(filePath + ".xml");
            // The DOCX is only moved when one of the DOCX options produced it. The XML is moved
            // every time.
            if ((SettingsContainer.Instance.OutputFormatXMLDOCX) || (SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly))
            {
                HelpersGeneral.SaveinSubDirectories(filePath + ".docx");
            }

            if (SettingsContainer.Instance.CreatePDFFile)
            {
                //Create the PDF file
                Photoshop_Tasks.CreatePDF( filePath, openFilePS);
                // Unlike the appended ".xml" and ".docx" names, the PDF path replaces the
                // extension, so "a.psd" maps to "a.pdf".
                HelpersGeneral.SaveinSubDirectories(Path.ChangeExtension(filePath, "pdf"));
            }

            //CLose the document
            Photoshop_Tasks.CloseFilterDocument(openFilePS, false);
        }
    }
}

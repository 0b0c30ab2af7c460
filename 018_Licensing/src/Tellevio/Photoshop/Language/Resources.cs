namespace Tellevio.Photoshop.Language {
    using System;


    /// <summary>
    /// Strongly typed access to the Photoshop interface texts, in the same form as
    /// Tellevio.CorelDraw.Language.Resources: each property looks up its key in the embedded
    /// resources of this base name for Culture (de-DE falls back to de, any other culture to the
    /// neutral texts) and returns null for a key that no set holds.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Tellevio.Photoshop.Language.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string FontMapping_FontsLoaded {
            get {
                return ResourceManager.GetString("FontMapping_FontsLoaded", resourceCulture);
            }
        }

        public static string FontMapping_LoadFailed {
            get {
                return ResourceManager.GetString("FontMapping_LoadFailed", resourceCulture);
            }
        }

        public static string FontMapping_Loading {
            get {
                return ResourceManager.GetString("FontMapping_Loading", resourceCulture);
            }
        }

        public static string General_ApplicationTitle {
            get {
                return ResourceManager.GetString("General_ApplicationTitle", resourceCulture);
            }
        }

        public static string General_ConfigFileName {
            get {
                return ResourceManager.GetString("General_ConfigFileName", resourceCulture);
            }
        }

        public static string General_EMailAddress {
            get {
                return ResourceManager.GetString("General_EMailAddress", resourceCulture);
            }
        }

        public static string General_VersionPreFix {
            get {
                return ResourceManager.GetString("General_VersionPreFix", resourceCulture);
            }
        }

        public static string HelpersGeneral_CopySubdirectory {
            get {
                return ResourceManager.GetString("HelpersGeneral_CopySubdirectory", resourceCulture);
            }
        }

        public static string HelpersGeneral_NotCopySubdirectory {
            get {
                return ResourceManager.GetString("HelpersGeneral_NotCopySubdirectory", resourceCulture);
            }
        }

        public static string ImportErrorTF {
            get {
                return ResourceManager.GetString("ImportErrorTF", resourceCulture);
            }
        }

        public static string Import_TFnotFound {
            get {
                return ResourceManager.GetString("Import_TFnotFound", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_CouldNotAddAttributes {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_CouldNotAddAttributes", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_CreatingXMLFile {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_CreatingXMLFile", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_DOCXNotCreated {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_DOCXNotCreated", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_DocInfoCouldNotCreated {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_DocInfoCouldNotCreated", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_DocxXMLTags {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_DocxXMLTags", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_DocxXMLText {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_DocxXMLText", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_ExportNotEditable {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_ExportNotEditable", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_MSG_ExpTextframeAttribute {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_MSG_ExpTextframeAttribute", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_SerializeError {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_SerializeError", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_TextframeContentNotExported {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_TextframeContentNotExported", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_XMLTags {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_XMLTags", resourceCulture);
            }
        }

        public static string LOC_Setting_Export_XMLdocumentCreated {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_XMLdocumentCreated", resourceCulture);
            }
        }

        public static string LOC_mainView_ProjectName {
            get {
                return ResourceManager.GetString("LOC_mainView_ProjectName", resourceCulture);
            }
        }

        public static string Localize_ErrorCreating_exportText {
            get {
                return ResourceManager.GetString("Localize_ErrorCreating_exportText", resourceCulture);
            }
        }

        public static string Localize_ExportDocuments_DocCreated {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_DocCreated", resourceCulture);
            }
        }

        public static string Localize_ExportDocuments_Error {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_Error", resourceCulture);
            }
        }

        public static string Localize_ExportDocuments_ExportingText {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_ExportingText", resourceCulture);
            }
        }

        public static string Localize_ExportDocuments_TargetFolder {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_TargetFolder", resourceCulture);
            }
        }

        public static string Localize_ExportDocuments_Warning {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_Warning", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_Error {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_Error", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_ExportSettingTypeTextOnlyTagMissing {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_ExportSettingTypeTextOnlyTagMissing", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_FileSelected {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_FileSelected", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_ILUDocNOTexist {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_ILUDocNOTexist", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_ImportText {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_ImportText", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_NOTsaveXML {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_NOTsaveXML", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_NoXMLfromDOCXtable {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_NoXMLfromDOCXtable", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_NotConvertDOCXTable {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_NotConvertDOCXTable", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_NotCountTextframes {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_NotCountTextframes", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_ProcessingDoc {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_ProcessingDoc", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_TFimportError {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_TFimportError", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_XMLDocNOTexist {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_XMLDocNOTexist", resourceCulture);
            }
        }

        public static string Localize_ImportDocuments_XMLnotOpen {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_XMLnotOpen", resourceCulture);
            }
        }

        public static string Localize_MainWindow_AppsNotStarted {
            get {
                return ResourceManager.GetString("Localize_MainWindow_AppsNotStarted", resourceCulture);
            }
        }

        public static string Localize_MainWindow_CancelingProcess {
            get {
                return ResourceManager.GetString("Localize_MainWindow_CancelingProcess", resourceCulture);
            }
        }

        public static string Localize_MainWindow_CharacterDoc {
            get {
                return ResourceManager.GetString("Localize_MainWindow_CharacterDoc", resourceCulture);
            }
        }

        public static string Localize_MainWindow_CharacterTotal {
            get {
                return ResourceManager.GetString("Localize_MainWindow_CharacterTotal", resourceCulture);
            }
        }

        public static string Localize_MainWindow_DocNotCreate {
            get {
                return ResourceManager.GetString("Localize_MainWindow_DocNotCreate", resourceCulture);
            }
        }

        public static string Localize_MainWindow_DocStatic {
            get {
                return ResourceManager.GetString("Localize_MainWindow_DocStatic", resourceCulture);
            }
        }

        public static string Localize_MainWindow_FileAdded {
            get {
                return ResourceManager.GetString("Localize_MainWindow_FileAdded", resourceCulture);
            }
        }

        public static string Localize_MainWindow_FileCreated {
            get {
                return ResourceManager.GetString("Localize_MainWindow_FileCreated", resourceCulture);
            }
        }

        public static string Localize_MainWindow_FileNotAdded {
            get {
                return ResourceManager.GetString("Localize_MainWindow_FileNotAdded", resourceCulture);
            }
        }

        public static string Localize_MainWindow_FilenotSplit {
            get {
                return ResourceManager.GetString("Localize_MainWindow_FilenotSplit", resourceCulture);
            }
        }

        public static string Localize_MainWindow_MergeDoc {
            get {
                return ResourceManager.GetString("Localize_MainWindow_MergeDoc", resourceCulture);
            }
        }

        public static string Localize_MainWindow_OnlyEditableText {
            get {
                return ResourceManager.GetString("Localize_MainWindow_OnlyEditableText", resourceCulture);
            }
        }

        public static string Localize_MainWindow_OutputFormat {
            get {
                return ResourceManager.GetString("Localize_MainWindow_OutputFormat", resourceCulture);
            }
        }

        public static string Localize_MainWindow_ProcessCancelled {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessCancelled", resourceCulture);
            }
        }

        public static string Localize_MainWindow_ProcessFinished {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessFinished", resourceCulture);
            }
        }

        public static string Localize_MainWindow_ProcessStarted {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessStarted", resourceCulture);
            }
        }

        public static string Localize_MainWindow_ProcessTextFrame {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessTextFrame", resourceCulture);
            }
        }

        public static string Localize_MainWindow_ProcessingFile {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessingFile", resourceCulture);
            }
        }

        public static string Localize_MainWindow_Report {
            get {
                return ResourceManager.GetString("Localize_MainWindow_Report", resourceCulture);
            }
        }

        public static string Localize_MainWindow_ReportFileCreated {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ReportFileCreated", resourceCulture);
            }
        }

        public static string Localize_MainWindow_Report_Title {
            get {
                return ResourceManager.GetString("Localize_MainWindow_Report_Title", resourceCulture);
            }
        }

        public static string Localize_MainWindow_SplitDoc {
            get {
                return ResourceManager.GetString("Localize_MainWindow_SplitDoc", resourceCulture);
            }
        }

        public static string Localize_MainWindow_StartingProcess {
            get {
                return ResourceManager.GetString("Localize_MainWindow_StartingProcess", resourceCulture);
            }
        }

        public static string Localize_MainWindow_TextLayer {
            get {
                return ResourceManager.GetString("Localize_MainWindow_TextLayer", resourceCulture);
            }
        }

        public static string Localize_MainWindow_TextLayerSet {
            get {
                return ResourceManager.GetString("Localize_MainWindow_TextLayerSet", resourceCulture);
            }
        }

        public static string Localize_MainWindow_TotalDoc {
            get {
                return ResourceManager.GetString("Localize_MainWindow_TotalDoc", resourceCulture);
            }
        }

        public static string Localize_MainWindow_TotalWordsCharacter {
            get {
                return ResourceManager.GetString("Localize_MainWindow_TotalWordsCharacter", resourceCulture);
            }
        }

        public static string Localize_MainWindow_WaitingForOtherInstance {
            get {
                return ResourceManager.GetString("Localize_MainWindow_WaitingForOtherInstance", resourceCulture);
            }
        }

        public static string Localize_MainWindow_WordsCharacter {
            get {
                return ResourceManager.GetString("Localize_MainWindow_WordsCharacter", resourceCulture);
            }
        }

        public static string Localize_MainWindow_WordsDoc {
            get {
                return ResourceManager.GetString("Localize_MainWindow_WordsDoc", resourceCulture);
            }
        }

        public static string Localize_MainWindow_WordsTotal {
            get {
                return ResourceManager.GetString("Localize_MainWindow_WordsTotal", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_AppFileNotOpen {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_AppFileNotOpen", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_AppNotClose {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_AppNotClose", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_AppNotOpen {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_AppNotOpen", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_AppStarted {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_AppStarted", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_CheckingLayerError {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_CheckingLayerError", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_CloseSaveDocument {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_CloseSaveDocument", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_ClosingDocument {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_ClosingDocument", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_CreatingPdf {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_CreatingPdf", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_DeletedLayer {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_DeletedLayer", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_DocNotFound {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_DocNotFound", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_ErrorDeletingLayer {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_ErrorDeletingLayer", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_FileNotCloseSave {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_FileNotCloseSave", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_FileNotOpen {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_FileNotOpen", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_LayerRenaming {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_LayerRenaming", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_OpenDoc {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_OpenDoc", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_PathNotFound {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_PathNotFound", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_PdfNotCreate {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_PdfNotCreate", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_ResultLayerRename {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_ResultLayerRename", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_SourceLayerName {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_SourceLayerName", resourceCulture);
            }
        }

        public static string Localize_Photoshop_Tasks_TargetLayerName {
            get {
                return ResourceManager.GetString("Localize_Photoshop_Tasks_TargetLayerName", resourceCulture);
            }
        }

        public static string Localize_SettingsContainer_MyId {
            get {
                return ResourceManager.GetString("Localize_SettingsContainer_MyId", resourceCulture);
            }
        }

        public static string Localize_SettingsContainer_MyProject {
            get {
                return ResourceManager.GetString("Localize_SettingsContainer_MyProject", resourceCulture);
            }
        }

        public static string Localize_SettingsContainer_TellevioPhotoshop {
            get {
                return ResourceManager.GetString("Localize_SettingsContainer_TellevioPhotoshop", resourceCulture);
            }
        }

        public static string Localize_SoftwareActivation_ErrorCode {
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_ErrorCode", resourceCulture);
            }
        }

        public static string Localize_SoftwareActivation_LicenseFile {
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_LicenseFile", resourceCulture);
            }
        }

        public static string Localize_SoftwareActivation_SoftwareActivated {
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_SoftwareActivated", resourceCulture);
            }
        }

        public static string Localize_SoftwareActivation_SoftwareNotActivated {
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_SoftwareNotActivated", resourceCulture);
            }
        }

        public static string Localize_UIMainWindow_Cancel {
            get {
                return ResourceManager.GetString("Localize_UIMainWindow_Cancel", resourceCulture);
            }
        }

        public static string Localize_Warning_SmartObject {
            get {
                return ResourceManager.GetString("Localize_Warning_SmartObject", resourceCulture);
            }
        }

        public static string Localize_WelcomeRegister_CloseWindow {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_CloseWindow", resourceCulture);
            }
        }

        public static string Localize_WelcomeRegister_RemainingDays {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_RemainingDays", resourceCulture);
            }
        }

        public static string Localize_WelcomeRegister_SoftwareActivated {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_SoftwareActivated", resourceCulture);
            }
        }

        public static string Localize_WelcomeRegister_TestSotware {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_TestSotware", resourceCulture);
            }
        }

        public static string Localize_WelcomeRegister_tag_code {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_tag_code", resourceCulture);
            }
        }

        public static string Localize_Word_Tasks_Error {
            get {
                return ResourceManager.GetString("Localize_Word_Tasks_Error", resourceCulture);
            }
        }

        public static string Localize_Word_Tasks_TablesNotFound {
            get {
                return ResourceManager.GetString("Localize_Word_Tasks_TablesNotFound", resourceCulture);
            }
        }

        public static string Overflow_TabTitle {
            get {
                return ResourceManager.GetString("Overflow_TabTitle", resourceCulture);
            }
        }

        public static string Preflight_Cancelled {
            get {
                return ResourceManager.GetString("Preflight_Cancelled", resourceCulture);
            }
        }

        public static string Preflight_CheckFailed {
            get {
                return ResourceManager.GetString("Preflight_CheckFailed", resourceCulture);
            }
        }

        public static string Preflight_Checking {
            get {
                return ResourceManager.GetString("Preflight_Checking", resourceCulture);
            }
        }

        public static string Preflight_ColEmpty {
            get {
                return ResourceManager.GetString("Preflight_ColEmpty", resourceCulture);
            }
        }

        public static string Preflight_ColFile {
            get {
                return ResourceManager.GetString("Preflight_ColFile", resourceCulture);
            }
        }

        public static string Preflight_ColFonts {
            get {
                return ResourceManager.GetString("Preflight_ColFonts", resourceCulture);
            }
        }

        public static string Preflight_ColHidden {
            get {
                return ResourceManager.GetString("Preflight_ColHidden", resourceCulture);
            }
        }

        public static string Preflight_ColIssues {
            get {
                return ResourceManager.GetString("Preflight_ColIssues", resourceCulture);
            }
        }

        public static string Preflight_ColLayers {
            get {
                return ResourceManager.GetString("Preflight_ColLayers", resourceCulture);
            }
        }

        public static string Preflight_ColLocked {
            get {
                return ResourceManager.GetString("Preflight_ColLocked", resourceCulture);
            }
        }

        public static string Preflight_ColOverset {
            get {
                return ResourceManager.GetString("Preflight_ColOverset", resourceCulture);
            }
        }

        public static string Preflight_ColSavedWith {
            get {
                return ResourceManager.GetString("Preflight_ColSavedWith", resourceCulture);
            }
        }

        public static string Preflight_ColStatus {
            get {
                return ResourceManager.GetString("Preflight_ColStatus", resourceCulture);
            }
        }

        public static string Preflight_Done {
            get {
                return ResourceManager.GetString("Preflight_Done", resourceCulture);
            }
        }

        public static string Preflight_NoFilesSelected {
            get {
                return ResourceManager.GetString("Preflight_NoFilesSelected", resourceCulture);
            }
        }

        public static string Preflight_PhotoshopNotStarted {
            get {
                return ResourceManager.GetString("Preflight_PhotoshopNotStarted", resourceCulture);
            }
        }

        public static string Preflight_Summary {
            get {
                return ResourceManager.GetString("Preflight_Summary", resourceCulture);
            }
        }

        public static string Preflight_Title {
            get {
                return ResourceManager.GetString("Preflight_Title", resourceCulture);
            }
        }

        public static string TextLanguage_Keep {
            get {
                return ResourceManager.GetString("TextLanguage_Keep", resourceCulture);
            }
        }
    }
}

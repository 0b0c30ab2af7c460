namespace Tellevio.PDF.Language
{
	using System.ComponentModel;

	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.ComponentModel.LicenseProviderAttribute(typeof(global::Licensing.DesignLicenseProvider))]
	public class Resources {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources() {
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(global::ResourceStrings.CipherProvider.Decrypt(0), typeof(Resources).Assembly);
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
		
		public static string About_View_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(88), resourceCulture);
			}
		}
		
		public static string ApplicationSettings_View_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(124), resourceCulture);
			}
		}
		
		public static string Decision_CorruptedPdf {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(188), resourceCulture);
			}
		}
		
		public static string Decision_NativeText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(234), resourceCulture);
			}
		}
		
		public static string Decision_OCRRecommended {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(276), resourceCulture);
			}
		}
		
		public static string Decision_OCRRequired {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(326), resourceCulture);
			}
		}
		
		public static string Decision_PasswordProtectedPdf {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(370), resourceCulture);
			}
		}
		
		public static string Decision_Processing_CorruptedPdf {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(432), resourceCulture);
			}
		}
		
		public static string Decision_Processing_ManualReviewRequired {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(500), resourceCulture);
			}
		}
		
		public static string Decision_Processing_PasswordProtectedPdf {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(584), resourceCulture);
			}
		}
		
		public static string Decision_VectorTextPdf {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(668), resourceCulture);
			}
		}
		
		public static string DocumentSelection_View_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(716), resourceCulture);
			}
		}
		
		public static string General_ActivateSoftware {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(776), resourceCulture);
			}
		}
		
		public static string General_ApplicationTitle {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(828), resourceCulture);
			}
		}
		
		public static string General_ConfigFileName {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(880), resourceCulture);
			}
		}
		
		public static string General_Documents {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(928), resourceCulture);
			}
		}
		
		public static string General_EMailAddress {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(966), resourceCulture);
			}
		}
		
		public static string General_LoadProject {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1010), resourceCulture);
			}
		}
		
		public static string General_VersionPreFix {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1052), resourceCulture);
			}
		}
		
		public static string HelpersGeneral_CopySubdirectory {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1098), resourceCulture);
			}
		}
		
		public static string HelpersGeneral_NotCopySubdirectory {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1164), resourceCulture);
			}
		}
		
		public static string Import_TFnotFound {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1236), resourceCulture);
			}
		}
		
		public static string ImportErrorTF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1274), resourceCulture);
			}
		}
		
		public static string ImportProblemWithAttributes {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1304), resourceCulture);
			}
		}
		
		public static string ImportWarningColor {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1362), resourceCulture);
			}
		}
		
		public static string L10n_None {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1402), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A___Level_B_conformance {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1424), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A_2 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1492), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A_2_Standard___Level_A_conformance {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1520), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A_2_Standard___Level_U_conformance {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1610), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A_3 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1700), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A_3___Level_A_conformance {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1728), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A_3___Level_U_conformance {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1800), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A_4 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1872), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A_4E {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1900), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A_4F {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1930), resourceCulture);
			}
		}
		
		public static string L10n_PDF_A_ISO___Level_A_conformance {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(1960), resourceCulture);
			}
		}
		
		public static string L10n_PDF_X_1a_2001 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2036), resourceCulture);
			}
		}
		
		public static string LanguageSettings_View_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2076), resourceCulture);
			}
		}
		
		public static string Loc_Activated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2134), resourceCulture);
			}
		}
		
		public static string Loc_AITextframeAttributesCreationExport_Error {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2164), resourceCulture);
			}
		}
		
		public static string Loc_AITextframeAttributesCreationExport_LayerUnkown {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2258), resourceCulture);
			}
		}
		
		public static string Loc_AppActions_AddNewLayAction {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2364), resourceCulture);
			}
		}
		
		public static string Loc_AppActions_DeleteLayAction {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2428), resourceCulture);
			}
		}
		
		public static string Loc_AppActions_sourceLayName {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2492), resourceCulture);
			}
		}
		
		public static string Loc_AppActions_targeLayName {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2552), resourceCulture);
			}
		}
		
		public static string LOC_Change_PDF_File_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2610), resourceCulture);
			}
		}
		
		public static string Loc_Deactivated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2662), resourceCulture);
			}
		}
		
		public static string LOC_Error {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2696), resourceCulture);
			}
		}
		
		public static string LOC_Failed_to_add_file {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2718), resourceCulture);
			}
		}
		
		public static string LOC_Generic_About {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2766), resourceCulture);
			}
		}
		
		public static string LOC_Generic_AppSet {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2804), resourceCulture);
			}
		}
		
		public static string LOC_Generic_Load {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2844), resourceCulture);
			}
		}
		
		public static string LOC_Generic_Quit {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2880), resourceCulture);
			}
		}
		
		public static string LOC_Generic_Save {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2916), resourceCulture);
			}
		}
		
		public static string LOC_Generic_Support {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2952), resourceCulture);
			}
		}
		
		public static string LOC_LayerActionsGrid_ActionType {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(2994), resourceCulture);
			}
		}
		
		public static string LOC_LayerActionsGrid_Activate {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3060), resourceCulture);
			}
		}
		
		public static string LOC_LayerActionsGrid_Delete {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3122), resourceCulture);
			}
		}
		
		public static string LOC_LayerActionsGrid_SourceLayer {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3180), resourceCulture);
			}
		}
		
		public static string LOC_LayerActionsGrid_TargetLayer {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3248), resourceCulture);
			}
		}
		
		public static string LOC_LicenseDeactivation_Create_Removal_Code {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3316), resourceCulture);
			}
		}
		
		public static string Loc_LicenseDeactivation_DeactivateCode {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3406), resourceCulture);
			}
		}
		
		public static string Loc_LicenseDeactivation_DeactivationCode {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3486), resourceCulture);
			}
		}
		
		public static string Loc_LicenseDeactivation_LicenseDeactivated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3570), resourceCulture);
			}
		}
		
		public static string Loc_LicenseDeactivation_ReactivateLicense {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3658), resourceCulture);
			}
		}
		
		public static string Loc_LicenseDeactivation_SendDeactivationCode {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3744), resourceCulture);
			}
		}
		
		public static string LOC_mainView_ProjectID {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3836), resourceCulture);
			}
		}
		
		public static string LOC_mainView_ProjectName {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3884), resourceCulture);
			}
		}
		
		public static string LOC_MessageBox_Cancel {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3936), resourceCulture);
			}
		}
		
		public static string LOC_MessageBox_LanguageSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(3982), resourceCulture);
			}
		}
		
		public static string LOC_MessageBox_OK {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4048), resourceCulture);
			}
		}
		
		public static string LOC_OutputFormatPDF2DOCXviaOCR {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4086), resourceCulture);
			}
		}
		
		public static string LOC_OutputFormatPDF2DOCXWithLayout {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4150), resourceCulture);
			}
		}
		
		public static string LOC_OutputFormatPDF2XML {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4222), resourceCulture);
			}
		}
		
		public static string LOC_OutputFormatPDF2XML_SuitableBody {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4272), resourceCulture);
			}
		}
		
		public static string LOC_OutputFormatPDF2XML_SuitableHeader {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4348), resourceCulture);
			}
		}
		
		public static string LOC_pdfApplyCompressionSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4428), resourceCulture);
			}
		}
		
		public static string LOC_Setting_AddPostfixToFilename {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4494), resourceCulture);
			}
		}
		
		public static string LOC_Setting_AddPrefixToFilename {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4562), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Analyse_TextInfo1 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4628), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Analyse_TextInfo2 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4690), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ApplyPDFActions {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4752), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Author_PDF_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4810), resourceCulture);
			}
		}
		
		public static string LOC_Setting_CompressionOfImages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4868), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ConvertPDFToImage {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4934), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ConvertToMultiTiff {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(4996), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ConvertToPDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5060), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Copyright_PDF_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5112), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Create_Searchable_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5176), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Create_Searchable_PDF_TB {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5246), resourceCulture);
			}
		}
		
		public static string LOC_Setting_DocumentProperties {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5322), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Enter_Remove_Password {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5386), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Enter_Set_Password {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5456), resourceCulture);
			}
		}
		
		public static string LOC_Setting_EnterNumberInDPI {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5520), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_AddEntry {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5580), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_CouldNotAddAttributes {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5638), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_CreatePdfFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5722), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_CreatingXMLFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5790), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_DeleteAllEntry {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5862), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_DeleteEntry {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5932), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_DocInfoCouldNotCreated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(5996), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_DOCXNotCreated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6082), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_DocxXMLTags {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6152), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_DocxXMLText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6216), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_ExportNotEditable {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6280), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_ExportText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6356), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_LockedText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6418), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_OutputFormat {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6480), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_SerializeError {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6546), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_TextFromLayerset {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6616), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_XMLdocumentCreated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6690), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Export_XMLTags {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6768), resourceCulture);
			}
		}
		
		public static string LOC_Setting_FileSize {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6824), resourceCulture);
			}
		}
		
		public static string LOC_Setting_FontNames {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6868), resourceCulture);
			}
		}
		
		public static string LOC_Setting_FontOptimization {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6914), resourceCulture);
			}
		}
		
		public static string LOC_Setting_FontSize_ChangeFontsSmallerThan {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(6974), resourceCulture);
			}
		}
		
		public static string LOC_Setting_FontSize_NewFontSize {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7064), resourceCulture);
			}
		}
		
		public static string LOC_Setting_FontSize_OriginalFontSize {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7132), resourceCulture);
			}
		}
		
		public static string LOC_Setting_General_ReportFilePath {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7210), resourceCulture);
			}
		}
		
		public static string LOC_Setting_General_ReportFilePathHint {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7282), resourceCulture);
			}
		}
		
		public static string LOC_Setting_General_ReportFilePathTitle {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7362), resourceCulture);
			}
		}
		
		public static string LOC_Setting_GIF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7444), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ImageProcessing_CopyImagesToFolder {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7478), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ImageProcessing_ExportCommentsOption {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7574), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ImageProcessing_ImageFolderName {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7674), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ImageProcessing_RemoveImagesFromDOCX {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7764), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ImageProcessing_ScanImagesOCR {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7864), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ImageQualityHigh {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(7950), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ImageQualityLow {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8010), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ImageQualityMiddle {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8068), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ImageQualityUserDefined {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8132), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Import_CreatePDFFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8206), resourceCulture);
			}
		}
		
		public static string LOC_Setting_JBIGJPEGImageCompression {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8274), resourceCulture);
			}
		}
		
		public static string LOC_Setting_JoinFilesToPDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8350), resourceCulture);
			}
		}
		
		public static string LOC_Setting_JoinPDFFiles {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8406), resourceCulture);
			}
		}
		
		public static string LOC_Setting_JpgJPEG {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8458), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Keywords_PDF_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8500), resourceCulture);
			}
		}
		
		public static string LOC_Setting_LanguageRecognition {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8562), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Languages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8628), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Maximal_Number_Of_Pages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8674), resourceCulture);
			}
		}
		
		public static string LOC_Setting_MaximalPagesPerPagePDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8748), resourceCulture);
			}
		}
		
		public static string LOC_Setting_MaximalPagesPerPagePDF1 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8820), resourceCulture);
			}
		}
		
		public static string LOC_Setting_NumberOfComments {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8894), resourceCulture);
			}
		}
		
		public static string LOC_Setting_NumberOfImages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(8954), resourceCulture);
			}
		}
		
		public static string LOC_Setting_NumberOfPages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9010), resourceCulture);
			}
		}
		
		public static string LOC_Setting_OCR_CorrectSkewedImages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9064), resourceCulture);
			}
		}
		
		public static string LOC_Setting_OCR_RecognizeAutomatically {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9138), resourceCulture);
			}
		}
		
		public static string LOC_Setting_OCR_RecognizeRemoveLines {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9218), resourceCulture);
			}
		}
		
		public static string LOC_Setting_OCR_RecognizeRotations {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9294), resourceCulture);
			}
		}
		
		public static string LOC_Setting_OCR_RemoveNoiseFilters {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9366), resourceCulture);
			}
		}
		
		public static string LOC_Setting_OCR_ScanBarcodes {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9438), resourceCulture);
			}
		}
		
		public static string LOC_Setting_OCR_Settings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9498), resourceCulture);
			}
		}
		
		public static string LOC_Setting_OCR_UseDictionary {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9550), resourceCulture);
			}
		}
		
		public static string LOC_Setting_OptimizeForWebView {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9612), resourceCulture);
			}
		}
		
		public static string LOC_Setting_PasswordProtectionInfo {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9676), resourceCulture);
			}
		}
		
		public static string LOC_Setting_PDF_File_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9748), resourceCulture);
			}
		}
		
		public static string LOC_Setting_PDF_Password_Settings_TB {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9802), resourceCulture);
			}
		}
		
		public static string LOC_Setting_PDFA {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9878), resourceCulture);
			}
		}
		
		public static string LOC_Setting_PDFCompr_ChangeFormatVersion {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9914), resourceCulture);
			}
		}
		
		public static string LOC_Setting_PDFCompression {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(9998), resourceCulture);
			}
		}
		
		public static string LOC_Setting_PDFFormatVersion {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10054), resourceCulture);
			}
		}
		
		public static string LOC_Setting_PDFSavePath {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10114), resourceCulture);
			}
		}
		
		public static string LOC_Setting_PDFSpecialFormats {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10164), resourceCulture);
			}
		}
		
		public static string LOC_Setting_PNG {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10226), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Postfix {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10260), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Prefix {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10302), resourceCulture);
			}
		}
		
		public static string LOC_Setting_ProcessRecommendations {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10342), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Remove_Password {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10414), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Separator_For_File_Name {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10472), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Set_Password {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10546), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Split_PDF_Into_Batches {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10598), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Subject_PDF_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10670), resourceCulture);
			}
		}
		
		public static string LOC_Setting_SubjectRecognition {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10730), resourceCulture);
			}
		}
		
		public static string LOC_Setting_TIFF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10794), resourceCulture);
			}
		}
		
		public static string LOC_Setting_Title_PDF_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10830), resourceCulture);
			}
		}
		
		public static string LOC_Settings_Actions_LayerAction {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10886), resourceCulture);
			}
		}
		
		public static string LOC_Settings_AISaveOptions_CreatPDFCompFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(10954), resourceCulture);
			}
		}
		
		public static string LOC_Settings_AISaveOptions_ICCProfiles {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11044), resourceCulture);
			}
		}
		
		public static string LOC_Settings_AISaveOptions_IncludeLinkedFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11124), resourceCulture);
			}
		}
		
		public static string LOC_Settings_AISaveOptions_SaveOption {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11216), resourceCulture);
			}
		}
		
		public static string LOC_Settings_AISaveOptions_SubsetEmbedFonts {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11294), resourceCulture);
			}
		}
		
		public static string LOC_Settings_AISaveOptions_UseCompression {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11384), resourceCulture);
			}
		}
		
		public static string LOC_Settings_ConfigFile_ResetDefault {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11470), resourceCulture);
			}
		}
		
		public static string LOC_Settings_EmbedFontsApplications {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11546), resourceCulture);
			}
		}
		
		public static string LOC_Settings_SaveSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11620), resourceCulture);
			}
		}
		
		public static string LOC_Settings_SaveSettings_Hint_OutputPath {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11674), resourceCulture);
			}
		}
		
		public static string LOC_Settings_SaveSettings_SubFolderName {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11760), resourceCulture);
			}
		}
		
		public static string Loc_SoftwareActivated_Restart {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11842), resourceCulture);
			}
		}
		
		public static string LOC_SoftwareActivation_ClickOn {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11904), resourceCulture);
			}
		}
		
		public static string LOC_SoftwareActivation_LicenseFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(11968), resourceCulture);
			}
		}
		
		public static string LOC_SoftwareActivation_ResetDefault {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12040), resourceCulture);
			}
		}
		
		public static string LOC_SoftwareActivation_Softwarecode {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12114), resourceCulture);
			}
		}
		
		public static string LOC_SoftwareActivation_ZouActivated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12188), resourceCulture);
			}
		}
		
		public static string Loc_SoftwareNotActivated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12262), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Analyze_DecisionSupport {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12314), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Analyze_ImageTextAnalysis {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12396), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Analyze_LanguageDetection {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12482), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Analyze_LayoutQuality {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12568), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Analyze_Overview {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12646), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Analyze_ProcessingRecommendation {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12714), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Analyze_RiskIndicators {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12814), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Analyze_ScanDetection {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12894), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Analyze_TextAvailability {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(12972), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_OCR_Settings_Activate_All {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(13056), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_OCR_Settings_Copy {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(13142), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_OCR_Settings_Deactivate_All {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(13212), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_OCR_Settings_OCR_Sprachpaket {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(13302), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_PDF_Save_Options_PDF_Speicheroptionen_aktivieren {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(13394), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_Analyse_CopyClassifiedPdfs {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(13526), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_Analyse_Counts_all_comments_notes_and_mark_ups_in_your_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(13630), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_Analyse_Displays_the_documents_size_in_MB_or_KB {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(13798), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_Analyse_How_our_analysis_helps_you_understand_and_optimize_your_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(13944), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_Analyse_Instantly_see_how_many_pages_your_document_contains {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(14130), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_Analyse_Lists_every_font_family_applied_in_the_document {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(14300), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_Analyse_Provides_actionable_suggestions_to_reduce_size_and_boost_per {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(14462), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_Analyse_Reports_how_many_images_are_embedded_in_the_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(14650), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_Analyse_Shows_author_title_subject_and_creation_date {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(14812), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_Export_OCR_Einstellungen_Open {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(14968), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Setting_General_Passwörter_anwenden_und_Passwortschutz_aufheben {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15078), resourceCulture);
			}
		}
		
		public static string LOC_UserControl_Settings_ConfigFile_ResetDefault {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15240), resourceCulture);
			}
		}
		
		public static string LOC_WelcomeRegister_LicensedActivate {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15340), resourceCulture);
			}
		}
		
		public static string LOC_WelcomeRegister_OrderInfo {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15416), resourceCulture);
			}
		}
		
		public static string LOC_WelcomeRegister_TellevioTestFree {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15478), resourceCulture);
			}
		}
		
		public static string LOC_WelcomeRegister_TellevioTranslationProjects {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15556), resourceCulture);
			}
		}
		
		public static string LOC_WelcomeRegister_TrialMaxFilesPerRunInfo {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15656), resourceCulture);
			}
		}
		
		public static string LOC_WelcomeRegister_TrialVersion {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15746), resourceCulture);
			}
		}
		
		public static string LOC_WelcomeRegister_Willkommen {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15814), resourceCulture);
			}
		}
		
		public static string LOC_WindowDocumentSelection_DocSelection {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15878), resourceCulture);
			}
		}
		
		public static string LOC_WindowDocumentSelection_EnterFilePath {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(15962), resourceCulture);
			}
		}
		
		public static string LOC_WindowDocumentSelection_Files_missing {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16048), resourceCulture);
			}
		}
		
		public static string LOC_WindowDocumentSelection_FilesNotFound {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16134), resourceCulture);
			}
		}
		
		public static string LOC_WindowDocumentSelection_FileType {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16220), resourceCulture);
			}
		}
		
		public static string LOC_WindowDocumentSelection_FolderSelectionTip {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16296), resourceCulture);
			}
		}
		
		public static string LOC_WindowDocumentSelection_OpenExplorerTip {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16392), resourceCulture);
			}
		}
		
		public static string LOC_WindowDocumentSelection_OpenRefreshTip {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16482), resourceCulture);
			}
		}
		
		public static string LOC_WindowDocumentSelection_Search_by_Filename {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16570), resourceCulture);
			}
		}
		
		public static string LOC_WindowReportingResults_Close_this_window {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16666), resourceCulture);
			}
		}
		
		public static string LOC_WindowReportingResults_Close_View {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16758), resourceCulture);
			}
		}
		
		public static string LOC_WindowReportingResults_Open_Analysis_Report {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16836), resourceCulture);
			}
		}
		
		public static string LOC_WindowReportingResults_Open_Folder_in_Explorer {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(16934), resourceCulture);
			}
		}
		
		public static string LOC_WindowReportingResults_Open_Report_in_Browser {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17038), resourceCulture);
			}
		}
		
		public static string LOC_WindowReportingResults_Open_the_PDF_Analysis_Report {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17140), resourceCulture);
			}
		}
		
		public static string LOC_WindowReportingResults_ProcessFinished {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17254), resourceCulture);
			}
		}
		
		public static string LOC_WindowSaveLocation_Copy2subfolder {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17342), resourceCulture);
			}
		}
		
		public static string LOC_WindowSaveLocation_Please_create_a_folder {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17420), resourceCulture);
			}
		}
		
		public static string LOC_WindowSaveLocation_Subfolder_Name {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17514), resourceCulture);
			}
		}
		
		public static string LOC_WindowTaskSelection_Date {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17592), resourceCulture);
			}
		}
		
		public static string LOC_WindowTaskSelection_Project_Manager {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17652), resourceCulture);
			}
		}
		
		public static string Loc_WindowTaskSelection_TaskAccomplished {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17734), resourceCulture);
			}
		}
		
		public static string LOC_WindowTaskSettings_PDF_Conversions {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17818), resourceCulture);
			}
		}
		
		public static string Localization_Delete_Layer {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17898), resourceCulture);
			}
		}
		
		public static string Localization_Duplicate_Layer {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(17952), resourceCulture);
			}
		}
		
		public static string Localization_ImportFileTypes_Documents {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18012), resourceCulture);
			}
		}
		
		public static string Localization_ImportFileTypes_DOCX {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18092), resourceCulture);
			}
		}
		
		public static string Localization_ImportFileTypes_DOCXandXML {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18162), resourceCulture);
			}
		}
		
		public static string Localization_ImportFileTypes_Images {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18244), resourceCulture);
			}
		}
		
		public static string Localization_ImportFileTypes_ImagesAndDocuments {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18318), resourceCulture);
			}
		}
		
		public static string Localization_ImportFileTypes_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18416), resourceCulture);
			}
		}
		
		public static string Localization_ImportFileTypes_PSD {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18484), resourceCulture);
			}
		}
		
		public static string Localization_ImportFileTypes_XML {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18552), resourceCulture);
			}
		}
		
		public static string Localization_MergeForDeeplTranslateTaskSelection {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18620), resourceCulture);
			}
		}
		
		public static string Localization_PDFVersion1_0 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18720), resourceCulture);
			}
		}
		
		public static string Localization_PDFVersion1_1 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18776), resourceCulture);
			}
		}
		
		public static string Localization_PDFVersion1_2 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18832), resourceCulture);
			}
		}
		
		public static string Localization_PDFVersion1_3 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18888), resourceCulture);
			}
		}
		
		public static string Localization_PDFVersion1_4 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(18944), resourceCulture);
			}
		}
		
		public static string Localization_PDFVersion1_5 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19000), resourceCulture);
			}
		}
		
		public static string Localization_PDFVersion1_6 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19056), resourceCulture);
			}
		}
		
		public static string Localization_PDFVersion1_7 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19112), resourceCulture);
			}
		}
		
		public static string Localization_PDFVersion2_0 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19168), resourceCulture);
			}
		}
		
		public static string Localization_Rename_Layer {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19224), resourceCulture);
			}
		}
		
		public static string Localization_SplitAfterDeeplTranslateTaskSelection {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19278), resourceCulture);
			}
		}
		
		public static string Localization_Task_Convert2PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19382), resourceCulture);
			}
		}
		
		public static string Localization_Task_ConvertPDF2Images {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19444), resourceCulture);
			}
		}
		
		public static string Localization_Task_Create_Searchable_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19518), resourceCulture);
			}
		}
		
		public static string Localization_Task_OCRImages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19600), resourceCulture);
			}
		}
		
		public static string Localization_Task_PDFActions {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19658), resourceCulture);
			}
		}
		
		public static string Localization_Task_PDFAnalyse {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19718), resourceCulture);
			}
		}
		
		public static string Localization_Task_SplitPDFIntoBatches {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19778), resourceCulture);
			}
		}
		
		public static string Localization_Task_TextExport {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19856), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ActiveExportSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19916), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_CommentsAreExported {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(19992), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ErrorDocxExport {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20066), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ErrorDocxOcrExport {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20132), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ErrorExportingComments {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20204), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ErrorSettingsOrExport {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20284), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ErrorXmlExport {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20362), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ExportFormat_PdfToDocxViaOcr {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20426), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ExportFormat_PdfToDocxWithLayout {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20518), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ExportFormat_PdfToXml {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20618), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_FileProcessedSuccessfully {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20696), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_FileProcessError {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20782), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ImagesCopiedToSeparateFolder {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20850), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ImagesRemovedFromWord {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(20942), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_ImageTargetFolder {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21020), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_NewFontSize {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21090), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_NoCommentsInPdf {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21148), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_OcrDetectionEnabled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21214), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_OpenExportedFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21288), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_OpenOriginalFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21356), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_OriginalFontSize {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21424), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_SmallFontsAdjusted {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21492), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_Warning_NoText_Full {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21564), resourceCulture);
			}
		}
		
		public static string Localize_DocExp_Warning_NoText_OcrHint {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21638), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Active_export_settings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21718), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Comments_are_exported {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21818), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Export_format_PDF_To_DOCX_via_OCR {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(21916), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Export_format_PDF_To_DOCX_with_layout {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(22038), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Export_format_PDF_To_XML {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(22168), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Images_are_copied_to_a_separate_folder {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(22272), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Images_are_removed_from_the_Word_document {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(22404), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_New_font_size {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(22542), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_No_comments_present_in_the_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(22624), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_OCR_detection_for_embedded_images_is_enabled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(22740), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Open_exported_file {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(22884), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Open_original_file {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(22976), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Original_font_size {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23068), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Small_font_sizes_are_adjusted {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23160), resourceCulture);
			}
		}
		
		public static string Localize_DocumentExporter_Target_folder_for_images {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23274), resourceCulture);
			}
		}
		
		public static string Localize_DocxX2XML_Error {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23378), resourceCulture);
			}
		}
		
		public static string Localize_DocxX2XML_TellevioXML {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23430), resourceCulture);
			}
		}
		
		public static string Localize_DocxX2XML_TablesNotFound {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23496), resourceCulture);
			}
		}
		
		public static string Localize_DocxX2XML_Text {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23566), resourceCulture);
			}
		}
		
		public static string Localize_ErrorCreating_exportText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23616), resourceCulture);
			}
		}
		
		public static string Localize_ExportDocuments_DocCreated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23686), resourceCulture);
			}
		}
		
		public static string Localize_ExportDocuments_Error {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23760), resourceCulture);
			}
		}
		
		public static string Localize_ExportDocuments_ExportingText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23824), resourceCulture);
			}
		}
		
		public static string Localize_ExportDocuments_TableDocCreated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23904), resourceCulture);
			}
		}
		
		public static string Localize_ExportDocuments_TargetFolder {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(23988), resourceCulture);
			}
		}
		
		public static string Localize_ExportDocuments_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24066), resourceCulture);
			}
		}
		
		public static string Localize_HelpersGeneral_ErrorDecoding {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24134), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_Error {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24212), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_ExportSettingTypeTextOnlyTagMissing {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24276), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_FileSelected {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24400), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_ImportText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24478), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_NotConvertDOCXTable {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24552), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_NotCountTextframes {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24644), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_NOTsaveXML {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24734), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_NoXMLfromDOCXtable {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24808), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_ProcessingDoc {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24898), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_TextFrames {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(24978), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_XMLDocNOTexist {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25052), resourceCulture);
			}
		}
		
		public static string Localize_ImportDocuments_XMLnotOpen {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25134), resourceCulture);
			}
		}
		
		public static string Localize_Language_Settings_Deutsch {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25208), resourceCulture);
			}
		}
		
		public static string Localize_Language_Settings_Englisch {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25280), resourceCulture);
			}
		}
		
		public static string Localize_Language_Settings_Spanisch {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25354), resourceCulture);
			}
		}
		
		public static string Localize_Language_Settings_Thai {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25428), resourceCulture);
			}
		}
		
		public static string Localize_LicenseDeactivation_CopyClipboard {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25494), resourceCulture);
			}
		}
		
		public static string Localize_LicenseDeactivation_DeactivationCode {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25582), resourceCulture);
			}
		}
		
		public static string Localize_LicenseDeactivation_ReactivateLicense {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25676), resourceCulture);
			}
		}
		
		public static string Localize_LicenseDeactivation_RemovalCode {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25772), resourceCulture);
			}
		}
		
		public static string Localize_LicenseStatus_Hint {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25856), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_CancelingProcess {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25914), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_CharacterDoc {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(25990), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_CharacterTotal {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26058), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_DocNotCreate {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26130), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_DocStatic {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26198), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_ErrorMergingDOCX {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26260), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_FileAdded {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26336), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_FileCreated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26398), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_FileNotAdded {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26464), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_FilenotSplit {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26532), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_Merge {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26600), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_MergeDoc {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26654), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_OcrParallelFilesPages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26714), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_OnlyEditableText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26800), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_OutputFormat {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26876), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_ProcessCancelled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(26944), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_ProcessFinished {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27020), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_ProcessingFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27094), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_ProcessPage {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27166), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_ProcessStarted {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27232), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_ProcessTextFrame {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27304), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_ProcessType {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27380), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_Report {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27446), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_Report_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27502), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_ReportFileCreated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27570), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_SplitDoc {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27648), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_StartingProcess {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27708), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_TextLayer {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27782), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_TextLayerSet {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27844), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_TotalDoc {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27912), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_TotalWordsCharacter {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(27972), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_TrialMaxFilesPerRunReached {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28054), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_WordsCharacter {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28150), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_WordsDoc {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28222), resourceCulture);
			}
		}
		
		public static string Localize_MainWindow_WordsTotal {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28282), resourceCulture);
			}
		}
		
		public static string Localize_OCRImageProcessor_OCR_process_completed_successfully {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28346), resourceCulture);
			}
		}
		
		public static string Localize_OCRImageProcessor_OCR_process_started {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28472), resourceCulture);
			}
		}
		
		public static string Localize_PDF_Tasks_AppNotOpen {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28568), resourceCulture);
			}
		}
		
		public static string Localize_PDF_Tasks_DocNotFound {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28630), resourceCulture);
			}
		}
		
		public static string Localize_PDF_Tasks_FileNotOpen {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28694), resourceCulture);
			}
		}
		
		public static string Localize_PDF_Tasks_OpenDoc {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28758), resourceCulture);
			}
		}
		
		public static string Localize_PDF_Tasks_PathNotFound {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28814), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactory_Preparing_PDF_actions_completed_successfully {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(28880), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactory_Preparing_PDF_actions_started {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(29038), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Author {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(29166), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Bildqualität_aktiv {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(29264), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Copyright {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(29386), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Ende_des_Settings_Reports {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(29490), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_High_enabled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(29626), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Keywords {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(29736), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Konformitätslevel {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(29838), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Konformitätslevel_0_disabled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(29958), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Low_enabled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(30100), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Middle_enabled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(30208), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Passwort_gesetzt_0_disabled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(30322), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Passwort_Optionen {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(30462), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_PDF_Action_Settings_Report {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(30582), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_PDF_Metadaten {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(30720), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_PDF_Speicheroptionen {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(30832), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_PDFVersion {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(30958), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Subject {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(31064), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(31164), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Um_die_PDFA_Konformität_abschließend_zu_check_empfehlen_wir_ {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(31260), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_UserDefined_DPI {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(31466), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_UserDefined_enabled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(31582), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Version_0_disabled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(31706), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsFactoryReporter_Warning_document_wird_nicht_passwortgeschützt_da_Konformität {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(31828), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Author {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(32034), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Copyright {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(32114), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Image_Quality_Settings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(32200), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Keywords {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(32312), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Metadata {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(32396), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_No_actions_were_applied_to_the_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(32480), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Optimize_Fonts {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(32616), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Optimize_for_Web {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(32712), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Password_Protection {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(32812), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_PDF_Actions_Applied {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(32918), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_PDF_Version {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(33024), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_PDFA_Compliance_Level {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(33114), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Quality_Level {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(33224), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Subject {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(33318), resourceCulture);
			}
		}
		
		public static string Localize_PdfActionOptionsLogger_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(33400), resourceCulture);
			}
		}
		
		public static string Localize_PDFActionsExecutor_Error_executing_PDF_actions_for_document {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(33478), resourceCulture);
			}
		}
		
		public static string Localize_PDFActionsExecutor_Executing_PDF_actions_completed_successfully_for_document {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(33618), resourceCulture);
			}
		}
		
		public static string Localize_PDFActionsExecutor_Executing_PDF_actions_started {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(33792), resourceCulture);
			}
		}
		
		public static string Localize_PDFActionsExecutor_Open_output_document {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(33910), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Analyzing_PDF_content_completed_successfully {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(34010), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Analyzing_PDF_content_started {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(34158), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_BarLabel_CorruptedPdfs {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(34276), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_BarLabel_NativeText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(34380), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_BarLabel_OcrRecommended {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(34478), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_BarLabel_OcrRequired {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(34584), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_BarLabel_PasswordProtectedPdf {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(34684), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_BarLabel_Total {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(34802), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_BarLabel_VectorTextPdfs {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(34890), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_ChartsDetected_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(34996), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_CopyClassifiedPdf_Failed_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(35094), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_CopyClassifiedPdf_Skipped_InvalidInputFolder_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(35218), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_CopyClassifiedPdf_Skipped_SourceAlreadyInTarget_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(35376), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_CopyClassifiedPdf_Success_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(35540), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_DocumentNotLoaded_Skipping {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(35660), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_ErrorDuringAnalyzingPdfContent {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(35772), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_File_Path {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(35892), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Font_Installed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(35970), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Font_NotInstalled {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(36058), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Fonts_None {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(36152), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_HighConfidenceTextImages_OcrOptional_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(36232), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_CorruptedPdfs {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(36380), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_Legend_CorruptedPdfs {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(36476), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_Legend_NativeText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(36586), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_Legend_OcrRecommended {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(36690), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_Legend_OcrRequired {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(36802), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_Legend_PasswordProtectedPdf {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(36908), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_PasswordProtectedPdfs {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(37032), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_PdfsWithRestrictions_Label {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(37144), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_PdfsWithRestrictions_Tooltip {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(37266), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_ReadableTextApproxWords {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(37392), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_HTML_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(37508), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_TotalFiles {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(37588), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_TotalPages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(37678), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Html_VectorGraphicTextPdfs {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(37768), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_HtmlReportSavedAt {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(37880), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_ImageAnalysis_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(37974), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_ImageOcrRecommended_TextProbability40_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(38070), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Language_UnreliableSuffix {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(38220), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_LanguageDetection_Unreliable_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(38330), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Metadata_TemplateHtml {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(38462), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_MixedContent_BelowThreshold_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(38564), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_MixedContent_OcrRecommended_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(38688), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_NoExtractableText_OcrRequired_Critical {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(38818), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_NoTranslationRecommendations {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(38954), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_OpenPassword_CannotAnalyze_Critical {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(39070), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_PagesWithoutExtractableText_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(39200), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_PasswordProtected_OcrRecommended_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(39330), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_PDF_Document {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(39470), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Processing_NativeText_Docx_Ok {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(39554), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Processing_OcrRecommended_Docx_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(39672), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Processing_OcrRequired_Docx_Critical {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(39808), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Rec_ContainsComments {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(39940), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Rec_FileTooLarge {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(40040), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Rec_ImagesMayContainText {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(40132), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Rec_LanguageDetected {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(40240), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Rec_LanguageNotDetected {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(40340), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Rec_MissingAuthor {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(40446), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Rec_MissingFonts {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(40540), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Rec_NoText_OCRAdvice {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(40632), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Rec_TooManyPages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(40732), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_ScannedPages_OcrRecommended_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(40824), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_ScannedPagesRatio_OcrRequired_Critical {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(40954), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_SignaturesDetected_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(41090), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_SubsetFonts_Warning {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(41196), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Summary_Automatic {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(41294), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_TextFragmented_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(41388), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_TextLikeImages_Info {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(41486), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_FileName {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(41584), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_FileNumber {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(41666), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_FileSize {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(41752), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_FontsUsed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(41834), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_Language {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(41918), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_NumberOfComments {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(42000), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_NumberOfImages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(42098), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_NumberOfPages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(42192), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_NumberOfWords {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(42284), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_PdfMetadata {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(42376), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Th_Recommendations {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(42464), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Type3Fonts_OcrRequired_Critical {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(42560), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_Unit_MB {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(42682), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_UnprocessableImages_OcrRequired_Critical {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(42756), resourceCulture);
			}
		}
		
		public static string Localize_PDFContentAnalyzer_VectorGraphicsOnly_Critical {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(42896), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Converted_document_file_to_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(43010), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Converted_image_file_to_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(43118), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Converted_PDF_to_GIF_images {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(43220), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Converted_PDF_to_JPG_images {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(43322), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Converted_PDF_to_multi_page_TIFF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(43424), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Converted_PDF_to_PNG_images {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(43536), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Converted_PDF_to_TIFF_images {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(43638), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Converting_file_to_PDF_completed_successfully {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(43742), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Converting_file_to_PDF_started {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(43880), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Deleted_temporary_file {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(43988), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Error {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44080), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Error_converting_PDF_to_images {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44138), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_File {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44246), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Generated_files {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44302), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Merged_multiple_PDF_files_successfully_Final_merged_file {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44380), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_More_generated_files {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44540), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Output_folder {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44628), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Separator {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44702), resourceCulture);
			}
		}
		
		public static string Localize_PDFConverter_Text {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44768), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Bildausgabeordner_erstellt {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44824), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_CheckSecurityAndPermissions_NoPasswordProtectionOrPermissionsSet {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(44922), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_CheckSecurityAndPermissions_OwnerPasswordApplied {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(45096), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_DOCX_Konvertierung_ohne_Layout_started {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(45238), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_DOCX_Konvertierung_with_layout_started {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(45360), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Ergebnis_saved_unter {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(45482), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_ERROR_during_SplitByFixedNumber {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(45568), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_ERROR_during_splitting_batch {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(45676), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Extrahiere_Images_aus_PDF_in_separate_Dateien {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(45778), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_HandleDocumentLoadFailure_DocumentCouldNotBeOpened {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(45914), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Image_auf_Page_successful_recognized {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(46060), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_InitializePdfFocus_PdfOpenedSuccessfully {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(46178), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Insgesamt_Imageer_saved_im_folder {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(46304), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LoadPdfDocument_PasswordProtectedCannotBeOpened {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(46416), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LoadPdfDocument_WithoutPassword {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(46556), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogDocumentLoadSuccess_PdfLoadedSuccessfully {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(46664), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_AssembleDocumentAllowed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(46798), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_CopyAccessibilityContentAllowed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(46946), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_CopyContentAllowed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(47110), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_DefaultPermissions {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(47248), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_EditAnnotationsAllowed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(47386), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_EditContentAllowed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(47532), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_EncryptionTypeAndKeySize {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(47670), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_FillFormFieldsAllowed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(47820), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_FullQualityPrintAllowed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(47964), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_MostImportantOwnerPermissions {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(48112), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_LogEncryptionAndPermissions_PrintingAllowed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(48272), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Merged_PDF_file_saved_as {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(48404), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Note_In_diesem_PDF_Dokument_wurden_no_Images_found {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(48498), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Note_No_OCR_Text_recognized_no_File_saved {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(48644), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Note_No_Text_auf_Page_recognized {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(48772), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Note_No_Text_recognized_in_Image_Page {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(48882), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_OCR_Ergebnis_successful_saved_unter {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(49002), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_OCR_Erkennung_started_mit_Sprachpaket {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(49118), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_OCR_Sprachpaket {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(49238), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Page_extrahiert {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(49314), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Page_successful_recognized_und_ins_DOCX_übernommen {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(49390), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_Texte_aus_Bildern_saved_unter {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(49536), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_TryLoadWithPassword_IncorrectPassword {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(49640), resourceCulture);
			}
		}
		
		public static string Localize_PdfDocument_TryLoadWithPassword_WithPassword {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(49760), resourceCulture);
			}
		}
		
		public static string Localize_PDFDocumentSplitter_Created_split_files {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(49870), resourceCulture);
			}
		}
		
		public static string Localize_PDFDocumentSplitter_Error_during_PDF_split {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(49970), resourceCulture);
			}
		}
		
		public static string Localize_PDFDocumentSplitter_PDF_split_operation_completed_successfully {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(50076), resourceCulture);
			}
		}
		
		public static string Localize_PDFDocumentSplitter_Splitting_PDF_document_by_fixed_number_of_pages {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(50222), resourceCulture);
			}
		}
		
		public static string Localize_PDFDocumentSplitter_Starting_split_operation_on_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(50378), resourceCulture);
			}
		}
		
		public static string Localize_PDFDocumentSplitter_Total_number_of_batches_created {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(50502), resourceCulture);
			}
		}
		
		public static string Localize_ProductName {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(50626), resourceCulture);
			}
		}
		
		public static string Localize_SearchablePDFCreator_Original_file {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(50670), resourceCulture);
			}
		}
		
		public static string Localize_SearchablePDFCreator_Searchable_PDF_erstellt {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(50760), resourceCulture);
			}
		}
		
		public static string Localize_Settings_Actions_Chinese {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(50870), resourceCulture);
			}
		}
		
		public static string Localize_Settings_Actions_English {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(50940), resourceCulture);
			}
		}
		
		public static string Localize_Settings_Actions_German {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51010), resourceCulture);
			}
		}
		
		public static string Localize_Settings_Actions_Spanish {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51078), resourceCulture);
			}
		}
		
		public static string Localize_SettingsContainer_MyId {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51148), resourceCulture);
			}
		}
		
		public static string Localize_SettingsContainer_MyProject {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51214), resourceCulture);
			}
		}
		
		public static string Localize_SettingsContainer_OutputFormatXML {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51290), resourceCulture);
			}
		}
		
		public static string Localize_SettingsContainer_OutputFormatXMLDOCX {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51378), resourceCulture);
			}
		}
		
		public static string Localize_SettingsContainer_TagCode {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51474), resourceCulture);
			}
		}
		
		public static string Localize_SoftwareActivation_CopyClipboard {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51546), resourceCulture);
			}
		}
		
		public static string Localize_SoftwareActivation_ErrorCode {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51632), resourceCulture);
			}
		}
		
		public static string Localize_SoftwareActivation_LicenseFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51710), resourceCulture);
			}
		}
		
		public static string Localize_SoftwareActivation_LoadlicenseFile {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51792), resourceCulture);
			}
		}
		
		public static string Localize_SoftwareActivation_Send {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51882), resourceCulture);
			}
		}
		
		public static string Localize_SoftwareActivation_SoftwareActivated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(51950), resourceCulture);
			}
		}
		
		public static string Localize_SoftwareActivation_SoftwareNotActivated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(52044), resourceCulture);
			}
		}
		
		public static string Localize_TellevioWindow_TellevioConfig {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(52144), resourceCulture);
			}
		}
		
		public static string Localize_TellevioWindow_tagCode {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(52228), resourceCulture);
			}
		}
		
		public static string Localize_UIMainWindow_Cancel {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(52296), resourceCulture);
			}
		}
		
		public static string Localize_UserControl_OCR_Settingsxaml_Are_you_sure_you_want_to_delete_selected_items {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(52356), resourceCulture);
			}
		}
		
		public static string Localize_UserControl_OCR_Settingsxaml_Failed_to_add_file_Error {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(52528), resourceCulture);
			}
		}
		
		public static string Localize_UserControl_OCR_Settingsxaml_Failed_to_delete_file_Error {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(52656), resourceCulture);
			}
		}
		
		public static string Localize_UserControl_OCR_Settingsxaml_No_items_are_selected_for_deletion {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(52790), resourceCulture);
			}
		}
		
		public static string Localize_UserControl_OCR_Settingsxaml_Selected_items_have_been_deleted_successfully {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(52938), resourceCulture);
			}
		}
		
		public static string Localize_UserControl_OCR_Settingsxaml_Text_copied_to_clipboard {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53108), resourceCulture);
			}
		}
		
		public static string Localize_Warning_SmartObject {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53236), resourceCulture);
			}
		}
		
		public static string Localize_WelcomeRegister_ActivateSoftware {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53296), resourceCulture);
			}
		}
		
		public static string Localize_WelcomeRegister_CloseWindow {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53382), resourceCulture);
			}
		}
		
		public static string Localize_WelcomeRegister_OrderInfo {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53458), resourceCulture);
			}
		}
		
		public static string Localize_WelcomeRegister_RemainingDays {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53530), resourceCulture);
			}
		}
		
		public static string Localize_WelcomeRegister_SoftwareActivated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53610), resourceCulture);
			}
		}
		
		public static string Localize_WelcomeRegister_SoftwareNotActivated {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53698), resourceCulture);
			}
		}
		
		public static string Localize_WelcomeRegister_tag_code {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53792), resourceCulture);
			}
		}
		
		public static string Localize_WelcomeRegister_TestSotware {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53862), resourceCulture);
			}
		}
		
		public static string Localize_WindowDocumentSelection_CheckAll {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(53938), resourceCulture);
			}
		}
		
		public static string Localize_WindowDocumentSelection_CheckHighlight {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(54024), resourceCulture);
			}
		}
		
		public static string Localize_WindowDocumentSelection_IncludeSubFolders {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(54122), resourceCulture);
			}
		}
		
		public static string Localize_WindowDocumentSelection_UncheckAll {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(54226), resourceCulture);
			}
		}
		
		public static string Localize_WindowDocumentSelection_UncheckHighlight {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(54316), resourceCulture);
			}
		}
		
		public static string Localize_WindowReportingResultsxaml_Error_converting_DOCX_to_HTML_n {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(54418), resourceCulture);
			}
		}
		
		public static string Localize_WindowReportingResultsxaml_Error_opening_Analysis_Report_n {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(54556), resourceCulture);
			}
		}
		
		public static string Localize_WindowReportingResultsxaml_Error_opening_folder_n {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(54694), resourceCulture);
			}
		}
		
		public static string Localize_WindowReportingResultsxaml_Error_opening_HTML_file_n {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(54814), resourceCulture);
			}
		}
		
		public static string Localize_WindowReportingResultsxaml_The_Analysis_HTML_file_does_not_exist {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(54940), resourceCulture);
			}
		}
		
		public static string Localize_WindowReportingResultsxaml_The_DOCX_file_does_not_exist {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(55090), resourceCulture);
			}
		}
		
		public static string Localize_WindowReportingResultsxaml_The_file_path_is_invalid_or_does_not_exist {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(55222), resourceCulture);
			}
		}
		
		public static string Localize_WindowReportingResultsxaml_The_folder_does_not_exist {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(55382), resourceCulture);
			}
		}
		
		public static string Localize_WindowReportingResultsxaml_The_HTML_file_does_not_exist {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(55508), resourceCulture);
			}
		}
		
		public static string Localize_WindowSaveLocation_CreateSubCopyFiles {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(55640), resourceCulture);
			}
		}
		
		public static string Localize_Word_Tasks_Error {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(55736), resourceCulture);
			}
		}
		
		public static string Localize_Word_Tasks_FileOverwritten {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(55790), resourceCulture);
			}
		}
		
		public static string Localize_Word_Tasks_Report1 {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(55864), resourceCulture);
			}
		}
		
		public static string Localize_Word_Tasks_SplittedFileSave {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(55922), resourceCulture);
			}
		}
		
		public static string Localize_Word_Tasks_TablesNotFound {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(55998), resourceCulture);
			}
		}
		
		public static string Localize_XML_Tasks_TellevioXML {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56070), resourceCulture);
			}
		}
		
		public static string Localize_XML2Docx_TellevioXML {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56136), resourceCulture);
			}
		}
		
		public static string Localize_XML2Docx_Text {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56200), resourceCulture);
			}
		}
		
		public static string MainWin_Document_TIP {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56248), resourceCulture);
			}
		}
		
		public static string MainWin_Save {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56292), resourceCulture);
			}
		}
		
		public static string MainWin_Save_TIP {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56320), resourceCulture);
			}
		}
		
		public static string MainWin_SaveProject {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56356), resourceCulture);
			}
		}
		
		public static string MainWin_Settings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56398), resourceCulture);
			}
		}
		
		public static string MainWin_Settings_TIP {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56434), resourceCulture);
			}
		}
		
		public static string MainWin_Start {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56478), resourceCulture);
			}
		}
		
		public static string MainWin_Start_TIP {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56508), resourceCulture);
			}
		}
		
		public static string MainWin_Task {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56546), resourceCulture);
			}
		}
		
		public static string MainWin_Task_TIP {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56574), resourceCulture);
			}
		}
		
		public static string ProjectSettings_View_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56610), resourceCulture);
			}
		}
		
		public static string Report_SubTitle {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56666), resourceCulture);
			}
		}
		
		public static string Report_View_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56700), resourceCulture);
			}
		}
		
		public static string reportDocumentProcessed {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56738), resourceCulture);
			}
		}
		
		public static string TaskSelection_View_Title {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56788), resourceCulture);
			}
		}
		
		public static string TextExportSettingsPDF2DOCXContinuousTXT {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56840), resourceCulture);
			}
		}
		
		public static string TextExportSettingsPDF2DOCXWithLayout {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56922), resourceCulture);
			}
		}
		
		public static string TreeViewItem_Actions {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(56998), resourceCulture);
			}
		}
		
		public static string TreeViewItem_ActionSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57042), resourceCulture);
			}
		}
		
		public static string TreeViewItem_ActivateSoftware {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57100), resourceCulture);
			}
		}
		
		public static string TreeViewItem_ActivationSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57162), resourceCulture);
			}
		}
		
		public static string TreeViewItem_AISaveOptions {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57228), resourceCulture);
			}
		}
		
		public static string TreeViewItem_AISaveSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57284), resourceCulture);
			}
		}
		
		public static string TreeViewItem_Analyse {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57342), resourceCulture);
			}
		}
		
		public static string TreeViewItem_Convert2PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57386), resourceCulture);
			}
		}
		
		public static string TreeViewItem_ConvertPDF2Documents {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57438), resourceCulture);
			}
		}
		
		public static string TreeViewItem_ConvertPDF2Images {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57508), resourceCulture);
			}
		}
		
		public static string TreeViewItem_Create_Searchable_PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57572), resourceCulture);
			}
		}
		
		public static string TreeViewItem_DeactivateLicense {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57644), resourceCulture);
			}
		}
		
		public static string TreeViewItem_DefaultSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57708), resourceCulture);
			}
		}
		
		public static string TreeViewItem_ExportSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57768), resourceCulture);
			}
		}
		
		public static string TreeViewItem_GeneralSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57826), resourceCulture);
			}
		}
		
		public static string TreeViewItem_ImportSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57886), resourceCulture);
			}
		}
		
		public static string TreeViewItem_JoinFiles2PDF {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(57944), resourceCulture);
			}
		}
		
		public static string TreeViewItem_LanguageSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58000), resourceCulture);
			}
		}
		
		public static string TreeViewItem_OCRSettings {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58062), resourceCulture);
			}
		}
		
		public static string TreeViewItem_PDFActions {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58114), resourceCulture);
			}
		}
		
		public static string TreeViewItem_PDFCompress {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58164), resourceCulture);
			}
		}
		
		public static string TreeViewItem_PDFFileInfo {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58216), resourceCulture);
			}
		}
		
		public static string TreeViewItem_PDFPassword {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58268), resourceCulture);
			}
		}
		
		public static string TreeViewItem_SideBySide {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58320), resourceCulture);
			}
		}
		
		public static string TreeViewItem_SpecialFormat {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58370), resourceCulture);
			}
		}
		
		public static string TreeViewItem_SplitPDFIntoBatches {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58426), resourceCulture);
			}
		}
		
		public static string TreeViewItem_TextExport {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58494), resourceCulture);
			}
		}
		
		public static string TreeViewItem_TextImport {
			get {
				return ResourceManager.GetString(global::ResourceStrings.CipherProvider.Decrypt(58544), resourceCulture);
			}
		}
		
		static Resources() {
			global::System.ComponentModel.LicenseManager.Validate(typeof(Resources));
		}
	}
}

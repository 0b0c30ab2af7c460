using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace Tellevio.CorelDraw.Language {
    using System;


    /// <summary>
    /// This class gives strongly typed access to the interface texts stored under the base name set
    /// in the ResourceManager getter. Each property passes one fixed key and the class-wide culture
    /// to ResourceManager.GetString and returns the result unchanged. Only the manager is cached
    /// here, so each property read is a fresh lookup. The attribute names
    /// StronglyTypedResourceBuilder as the producer, so keys and texts belong in the matching
    /// .resx. A property whose key has no entry there returns null. With Just My Code enabled, the
    /// debugger steps over these getters.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        /// <summary>
        /// The manager is built lazily by the ResourceManager getter and then reused for the life
        /// of the process. Every caller shares this one instance and its per-culture resource set
        /// cache.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// This is the culture passed to every GetString call in this class. It is shared
        /// process-wide rather than kept per thread, so two windows cannot show different languages
        /// through this class at the same time.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The constructor is internal, so no code outside the assembly can create an instance. All
        /// members are static, and an instance carries no state.
        /// </summary>
        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            // The manager is created on the first read of this property. The null check takes no
            // lock, so two threads reading for the first time at once may each build a manager,
            // and the later assignment is the one kept. Both use the same base name and assembly,
            // so either one yields the same texts.
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource name exactly: the namespace
                    // followed by the .resx file name without its extension. If the .resx is moved
                    // or the namespace changes without updating this string, no neutral resource
                    // set is found. The first GetString call then throws
                    // MissingManifestResourceException instead of returning null. The manager is
                    // tied to this type's assembly, so satellite assemblies for other cultures are
                    // looked up beside it by the usual culture-folder rule.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Tellevio.CorelDraw.Language.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                // During that first-read race, callers may receive different manager instances.
                // Code must not rely on reference identity of this property's value.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            // This is null until something assigns it. Null here does not mean the invariant
            // culture; it means each lookup falls back to the thread's CurrentUICulture.
            get {
                return resourceCulture;
            }
            // The backing field is static, so a value set here applies to every later property
            // read on every thread, not only the calling one. Strings already handed out keep the
            // text of the culture in force when they were read. A view that read its labels once
            // keeps the old language until it reads them again. Example: setting new
            // CultureInfo("de-DE") makes each lookup try de-DE, then de, then the neutral
            // resources, and the first set holding the key wins. Assigning null makes each lookup
            // follow the calling thread's CurrentUICulture again.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Every getter in this class follows this pattern. The string literal is the key, not the
        /// property name: renaming the property keeps the lookup working, but changing the literal
        /// breaks it. Lookup is case-sensitive, so the literal must match the .resx entry letter
        /// for letter. If the key is missing from the chosen culture and from every fallback, the
        /// getter returns null, not an empty string and not an exception. Callers that format,
        /// measure or concatenate the result must allow for null.
        /// </summary>
        public static string About_View_Title {
            get {
                return ResourceManager.GetString("About_View_Title", resourceCulture);
            }
        }
        
        public static string ApplicationSettings_View_Title {
            get {
                return ResourceManager.GetString("ApplicationSettings_View_Title", resourceCulture);
            }
        }
        
        public static string DocumentSelection_View_Title {
            get {
                return ResourceManager.GetString("DocumentSelection_View_Title", resourceCulture);
            }
        }
        
        public static string General_ActivateSoftware {
            get {
                return ResourceManager.GetString("General_ActivateSoftware", resourceCulture);
            }
        }
        
        public static string General_ApplicationTitle {
            get {
                return ResourceManager.GetString("General_ApplicationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// This value goes through the culture chain like any interface text. A satellite assembly
        /// that carries this key can supply a different value per culture, so anything built from
        /// it depends on the active Culture.
        /// </summary>
        public static string General_ConfigFileName {
            get {
                return ResourceManager.GetString("General_ConfigFileName", resourceCulture);
            }
        }
        
        public static string General_Documents {
            get {
                return ResourceManager.GetString("General_Documents", resourceCulture);
            }
        }
        
        public static string General_EMailAddress {
            get {
                return ResourceManager.GetString("General_EMailAddress", resourceCulture);
            }
        }
        
        public static string General_LoadProject {
            get {
                return ResourceManager.GetString("General_LoadProject", resourceCulture);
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
        
        public static string Import_TFnotFound {
            get {
                return ResourceManager.GetString("Import_TFnotFound", resourceCulture);
            }
        }
        
        public static string ImportErrorTF {
            get {
                return ResourceManager.GetString("ImportErrorTF", resourceCulture);
            }
        }
        
        public static string ImportProblemWithAttributes {
            get {
                return ResourceManager.GetString("ImportProblemWithAttributes", resourceCulture);
            }
        }
        
        public static string ImportWarningColor {
            get {
                return ResourceManager.GetString("ImportWarningColor", resourceCulture);
            }
        }
        
        public static string LanguageSettings_View_Title {
            get {
                return ResourceManager.GetString("LanguageSettings_View_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal must match the .resx entry character for character. Changing the spelling on
        /// one side only makes this getter return null.
        /// </summary>
        public static string Loc_AITextframeAttributesCreationExport_Error {
            get {
                return ResourceManager.GetString("Loc_AITextframeAttributesCreationExport_Error", resourceCulture);
            }
        }
        
        public static string Loc_AITextframeAttributesCreationExport_LayerUnkown {
            get {
                return ResourceManager.GetString("Loc_AITextframeAttributesCreationExport_LayerUnkown", resourceCulture);
            }
        }
        
        /// <summary>
        /// Key prefixes in this class differ only by letter case (Loc_, LOC_) or by length
        /// (Localize_, Localization_). Because lookup is case-sensitive, two keys differing only in
        /// prefix case would be separate entries with separate texts.
        /// </summary>
        public static string Loc_AppActions_AddNewLayAction {
            get {
                return ResourceManager.GetString("Loc_AppActions_AddNewLayAction", resourceCulture);
            }
        }
        
        public static string Loc_AppActions_DeleteLayAction {
            get {
                return ResourceManager.GetString("Loc_AppActions_DeleteLayAction", resourceCulture);
            }
        }
        
        public static string Loc_AppActions_sourceLayName {
            get {
                return ResourceManager.GetString("Loc_AppActions_sourceLayName", resourceCulture);
            }
        }
        
        public static string Loc_AppActions_targeLayName {
            get {
                return ResourceManager.GetString("Loc_AppActions_targeLayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Impressum.
        /// </summary>
        public static string LOC_Generic_About {
            get {
                return ResourceManager.GetString("LOC_Generic_About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anwendungseinstellungen.
        /// </summary>
        public static string LOC_Generic_AppSet {
            get {
                return ResourceManager.GetString("LOC_Generic_AppSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Laden.
        /// </summary>
        public static string LOC_Generic_Load {
            get {
                return ResourceManager.GetString("LOC_Generic_Load", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Programm beenden.
        /// </summary>
        public static string LOC_Generic_Quit {
            get {
                return ResourceManager.GetString("LOC_Generic_Quit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speichern.
        /// </summary>
        public static string LOC_Generic_Save {
            get {
                return ResourceManager.GetString("LOC_Generic_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support.
        /// </summary>
        public static string LOC_Generic_Support {
            get {
                return ResourceManager.GetString("LOC_Generic_Support", resourceCulture);
            }
        }
        
        public static string LOC_LayerActionsGrid_ActionType {
            get {
                return ResourceManager.GetString("LOC_LayerActionsGrid_ActionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soll die Layeraktion aktiv sein.
        /// </summary>
        public static string LOC_LayerActionsGrid_Activate {
            get {
                return ResourceManager.GetString("LOC_LayerActionsGrid_Activate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soll der Layer innerhalb der Datei entfernt werden.  Der Ergebnislayer wird bei dem Schritt angelegt.  Der Ergebnis-Layer enthält das jeweilige Layer-Ergebnis.
        /// </summary>
        public static string LOC_LayerActionsGrid_Delete {
            get {
                return ResourceManager.GetString("LOC_LayerActionsGrid_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quell-Layer-Name.
        /// </summary>
        public static string LOC_LayerActionsGrid_SourceLayer {
            get {
                return ResourceManager.GetString("LOC_LayerActionsGrid_SourceLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ziel-Layer-Name.
        /// </summary>
        public static string LOC_LayerActionsGrid_TargetLayer {
            get {
                return ResourceManager.GetString("LOC_LayerActionsGrid_TargetLayer", resourceCulture);
            }
        }
        
        public static string Loc_LicenseDeactivation_DeactivateCode {
            get {
                return ResourceManager.GetString("Loc_LicenseDeactivation_DeactivateCode", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from Localize_LicenseDeactivation_DeactivationCode. The two resolve
        /// independently, so editing one text leaves the other unchanged.
        /// </summary>
        public static string Loc_LicenseDeactivation_DeactivationCode {
            get {
                return ResourceManager.GetString("Loc_LicenseDeactivation_DeactivationCode", resourceCulture);
            }
        }
        
        public static string Loc_LicenseDeactivation_LicenseDeactivated {
            get {
                return ResourceManager.GetString("Loc_LicenseDeactivation_LicenseDeactivated", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from Localize_LicenseDeactivation_ReactivateLicense. Each has its
        /// own entry and its own text.
        /// </summary>
        public static string Loc_LicenseDeactivation_ReactivateLicense {
            get {
                return ResourceManager.GetString("Loc_LicenseDeactivation_ReactivateLicense", resourceCulture);
            }
        }
        
        public static string Loc_LicenseDeactivation_SendDeactivationCode {
            get {
                return ResourceManager.GetString("Loc_LicenseDeactivation_SendDeactivationCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name für den neu zu erstellenden Layer..
        /// </summary>
        public static string LOC_mainView_ProjectID {
            get {
                return ResourceManager.GetString("LOC_mainView_ProjectID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Für alle Dokumente wird der Projektname verwendet..
        /// </summary>
        public static string LOC_mainView_ProjectName {
            get {
                return ResourceManager.GetString("LOC_mainView_ProjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abbruch.
        /// </summary>
        public static string LOC_MessageBox_Cancel {
            get {
                return ResourceManager.GetString("LOC_MessageBox_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spracheinstellungen.
        /// </summary>
        public static string LOC_MessageBox_LanguageSettings {
            // This key is independent of TreeViewItem_LanguageSettings even though the summaries
            // show the same wording. Changing one entry does not change the other.
            get {
                return ResourceManager.GetString("LOC_MessageBox_LanguageSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string LOC_MessageBox_OK {
            // This key is independent of Preflight_StatusOK; the two entries can be worded
            // differently per culture.
            get {
                return ResourceManager.GetString("LOC_MessageBox_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Eintrag hinzufügen.
        /// </summary>
        public static string LOC_Setting_Export_AddEntry {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_AddEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Attribute konnten nicht hinzugefügt werden, da sie bereits existieren..
        /// </summary>
        public static string LOC_Setting_Export_CouldNotAddAttributes {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_CouldNotAddAttributes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Aktivierung wird für jedes Dokument eine PDF-Datei erzeugt. Diese wird im gleichen Ordner mit der selben Dateinamen gespeichert..
        /// </summary>
        public static string LOC_Setting_Export_CreatePdfFile {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_CreatePdfFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit aktiver Option werden im Vorwärtschritt Text-Attribute eingefügt. Für den Rückwärtsschritt werden die Attribute für den Bereich eingelesen..
        /// </summary>
        public static string LOC_Setting_Export_CreatingXMLFile {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_CreatingXMLFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vorhandene Einträge löschen mit einem Klick.
        /// </summary>
        public static string LOC_Setting_Export_DeleteAllEntry {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_DeleteAllEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to vorhandene Einträge löschen.
        /// </summary>
        public static string LOC_Setting_Export_DeleteEntry {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_DeleteEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dokumentiformationen kann nicht erstellt werden. Methoden von CorelDRAW sind nicht verfügbar, bitte den direkte Export verwenden..
        /// </summary>
        public static string LOC_Setting_Export_DocInfoCouldNotCreated {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_DocInfoCouldNotCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wenn das DOCX-Tabellenfile möglicherweise durch den ähnlichen XML-Subdokument überschrieben kann. Wenn beide Dokumenten gleichzeitig erstellt wurden. Bitte einmalig einzeln die Dokumenten erstellen und tranlationsverbesserung in dem DOCX-Dokument speichern. Speichern Sie das XML mit dem letzten Scheitt.
        /// </summary>
        public static string LOC_Setting_Export_DOCXNotCreated {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_DOCXNotCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aktiven Sie bitte einen der XML-Optionen, für Subdokument und Tabelle.
        /// </summary>
        public static string LOC_Setting_Export_DocxXMLTags {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_DocxXMLTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sie können nur einen Export oder Attribute auswählen.
        /// </summary>
        public static string LOC_Setting_Export_DocxXMLText {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_DocxXMLText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export-Optionen können nicht ausgewählt werden, sie sind in der Software konfiguriert..
        /// </summary>
        public static string LOC_Setting_Export_ExportNotEditable {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_ExportNotEditable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Aktivierung wird ein Text-Export durchgeführt. Die Option Attribute exportieren ist hierbei nicht aktiv und der Text wird ausserhalb des Strings in die Datei eingefügt..
        /// </summary>
        public static string LOC_Setting_Export_ExportText {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_ExportText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gesperrte Inhalte soll exportiert werden.
        /// </summary>
        public static string LOC_Setting_Export_LockedText {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_LockedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei enthält Absatz- und Zeichenattribute. Es müssen bei dem Prozess aber nur die Unique-Zeichenattribute exportieret werden. Die Attribute bleiben auch nach der Übersetzung erhalten..
        /// </summary>
        public static string LOC_Setting_Export_MSG_ErrorParagraphAndCharacterAttributes {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_MSG_ErrorParagraphAndCharacterAttributes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Es sind für den Export XML-Attribute im Textrahmen notwendig. Bitte aktivieren Sie den Datenexport oder verwenden Sie die Aktion zum Erstellen der Code..
        /// </summary>
        public static string LOC_Setting_Export_MSG_ExpTextframeAttribute {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_MSG_ExpTextframeAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ausgabeformat.
        /// </summary>
        public static string LOC_Setting_Export_OutputFormat {
            // This key is independent of Localize_MainWindow_OutputFormat even though the
            // summaries show the same wording.
            get {
                return ResourceManager.GetString("LOC_Setting_Export_OutputFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Problem beim abspeichern einer XML-Datei. Die Entität Component konnte nicht serialisiert werden. Speichern Sie die Datei in einem unformatierten Text..
        /// </summary>
        public static string LOC_Setting_Export_SerializeError {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_SerializeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Inhalte der Textrahmen werden nicht übersetzt, sie sind in Textframes eingebunden die mit XML-Attributen belegt sind..
        /// </summary>
        public static string LOC_Setting_Export_TextframeContentNotExported {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_TextframeContentNotExported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soll der Text in eigene Textblöcke klassifiziert werden z.B. Thumbnail.
        /// </summary>
        public static string LOC_Setting_Export_TextFromLayerset {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_TextFromLayerset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Aktivierung wird ein XML-Export durchgeführt. Daraus können ebenfalls Tabellen und Subdokumente erstellt werden..
        /// </summary>
        public static string LOC_Setting_Export_XMLdocumentCreated {
            // The summary shows the same wording as Localize_SettingsContainer_OutputFormatXML,
            // but the two keys are stored separately and must be kept in step by hand.
            get {
                return ResourceManager.GetString("LOC_Setting_Export_XMLdocumentCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User-Tags Filterung.
        /// </summary>
        public static string LOC_Setting_Export_XMLTags {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_XMLTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tellevio-Software für CorelDRAW.
        /// </summary>
        public static string LOC_Setting_General_AppsVersion {
            get {
                return ResourceManager.GetString("LOC_Setting_General_AppsVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software nachdem das Projekt gestartet wurde im Task-Manager schliessen.
        /// </summary>
        public static string LOC_Setting_General_CloseApps {
            get {
                return ResourceManager.GetString("LOC_Setting_General_CloseApps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Option wird zu den Importdateien das Orignial PDF im Zielordner gelegt.
        /// </summary>
        public static string LOC_Setting_Import_CreatePDFFile {
            get {
                return ResourceManager.GetString("LOC_Setting_Import_CreatePDFFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schritte.
        /// </summary>
        public static string LOC_Settings_Actions_LayerAction {
            get {
                return ResourceManager.GetString("LOC_Settings_Actions_LayerAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Aktivierung wird zu jedem eingelesenen Adobe Illustrator Dokument ein zusätzliches PDF mit dem Zielformat erzeugt. Dieses PDF liegt im gleichen Verzeichnis wie das Export-PDF..
        /// </summary>
        public static string LOC_Settings_AISaveOptions_CreatPDFCompFile {
            get {
                return ResourceManager.GetString("LOC_Settings_AISaveOptions_CreatPDFCompFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soll für das exportierte Dokument die CMYK und RGB ICC-Profile eingebunden werden.
        /// </summary>
        public static string LOC_Settings_AISaveOptions_ICCProfiles {
            get {
                return ResourceManager.GetString("LOC_Settings_AISaveOptions_ICCProfiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Option wird zu dem Adobe Illustrator Dokument auch das original PDF-Hintergrund gespeichert. Mit Änderung der Option muss ein neues Exportdokument erstellt werden..
        /// </summary>
        public static string LOC_Settings_AISaveOptions_IncludeLinkedFile {
            get {
                return ResourceManager.GetString("LOC_Settings_AISaveOptions_IncludeLinkedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hier sollten Sie auf Illustrator  CS6 eingestellt lassen. Nur wenn Inhalte nachbearbeitet werden müssen wählen Sie eine höhere Version. Damit kann allerdings die Interoperabilität der Ai-Datei mit Illustrator und Adobe Designer verloren gehen.
        /// </summary>
        public static string LOC_Settings_AISaveOptions_SaveOption {
            get {
                return ResourceManager.GetString("LOC_Settings_AISaveOptions_SaveOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zeichensätze eingebunden / Teilmenge einbinden.
        /// </summary>
        public static string LOC_Settings_AISaveOptions_SubsetEmbedFonts {
            get {
                return ResourceManager.GetString("LOC_Settings_AISaveOptions_SubsetEmbedFonts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Komprimiert speichern.
        /// </summary>
        public static string LOC_Settings_AISaveOptions_UseCompression {
            get {
                return ResourceManager.GetString("LOC_Settings_AISaveOptions_UseCompression", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is one of three separate reset-default keys, alongside
        /// LOC_SoftwareActivation_ResetDefault and
        /// LOC_UserControl_Settings_ConfigFile_ResetDefault. Each resolves on its own.
        /// </summary>
        public static string LOC_Settings_ConfigFile_ResetDefault {
            get {
                return ResourceManager.GetString("LOC_Settings_ConfigFile_ResetDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die vollständigen Zeichensätze werden in die Grafik eingebunden..
        /// </summary>
        public static string LOC_Settings_EmbedFontsApplications {
            get {
                return ResourceManager.GetString("LOC_Settings_EmbedFontsApplications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verlaufskompatibilität.
        /// </summary>
        public static string LOC_Settings_EPSCompatibleGradients {
            get {
                return ResourceManager.GetString("LOC_Settings_EPSCompatibleGradients", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tellevio Support Kontakt..
        /// </summary>
        public static string LOC_Settings_EPSInclThumbnail {
            get {
                return ResourceManager.GetString("LOC_Settings_EPSInclThumbnail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Option wird bei der Ausgabe von RGB-Dokumenten auch eine CMYK Git- bzw. Trapping-Information geschrieben. Diese Infromationen sind bei EPS-Dateien oftmals im RIP nicht auswertbar..
        /// </summary>
        public static string LOC_Settings_EPSIncludeCMYKPostscriptinRGBfiles {
            get {
                return ResourceManager.GetString("LOC_Settings_EPSIncludeCMYKPostscriptinRGBfiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Den originalen PDF-Hintergrund in der EPS einbinden.
        /// </summary>
        public static string LOC_Settings_EPSIncludeLinkedfile {
            get {
                return ResourceManager.GetString("LOC_Settings_EPSIncludeLinkedfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kompatiblität festlegen.
        /// </summary>
        public static string LOC_Settings_EPSOptions_Compatibility {
            get {
                return ResourceManager.GetString("LOC_Settings_EPSOptions_Compatibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sie finden die verschiedenen OPI-Support Optionen.
        /// </summary>
        public static string LOC_Settings_EPSOptions_PostScript {
            get {
                return ResourceManager.GetString("LOC_Settings_EPSOptions_PostScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setzen Sie die EPS-Vorschau.
        /// </summary>
        public static string LOC_Settings_EPSOptions_PreviewFormat {
            get {
                return ResourceManager.GetString("LOC_Settings_EPSOptions_PreviewFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vektor- und Pixeleigenschaften.
        /// </summary>
        public static string LOC_Settings_EPSOptions_SaveOptions {
            get {
                return ResourceManager.GetString("LOC_Settings_EPSOptions_SaveOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transparentes Design bewahren.
        /// </summary>
        public static string LOC_Settings_EPSOptions_TransDesign {
            get {
                return ResourceManager.GetString("LOC_Settings_EPSOptions_TransDesign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allgemeine Ablageinformationen.  Ablaufeinstellungen.  Exporteinstellungen.
        /// </summary>
        public static string LOC_Settings_SaveSettings {
            get {
                return ResourceManager.GetString("LOC_Settings_SaveSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Für den Export wird der Quelldateiname verwendet. Auch der Ausgabepfad der Quelldatei wird verwendet, wenn das nicht ausgewählt ist.
        /// </summary>
        public static string LOC_Settings_SaveSettings_Hint_OutputPath {
            get {
                return ResourceManager.GetString("LOC_Settings_SaveSettings_Hint_OutputPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unterordner Name.
        /// </summary>
        public static string LOC_Settings_SaveSettings_SubFolderName {
            get {
                return ResourceManager.GetString("LOC_Settings_SaveSettings_SubFolderName", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is independent of LOC_SoftwareActivation_ClickOn and
        /// Localize_SoftwareActivation_SoftwareActivated, whose summaries show the same restart
        /// wording.
        /// </summary>
        public static string Loc_SoftwareActivated_Restart {
            get {
                return ResourceManager.GetString("Loc_SoftwareActivated_Restart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software aktiviert, bitte starten Sie die Software neu..
        /// </summary>
        public static string LOC_SoftwareActivation_ClickOn {
            get {
                return ResourceManager.GetString("LOC_SoftwareActivation_ClickOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bitte laden Sie die Lizenzdatei, nachdem Sie die Software aktiviert-Befehl gehandelt haben.  Sie müssen im Anschluss Tellevio CorelDRAW neu starten..
        /// </summary>
        public static string LOC_SoftwareActivation_LicenseFile {
            get {
                return ResourceManager.GetString("LOC_SoftwareActivation_LicenseFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setzen Sie die Einstellungen der Systemsoftware auf die Standardwerte zurück.
        /// </summary>
        public static string LOC_SoftwareActivation_ResetDefault {
            get {
                return ResourceManager.GetString("LOC_SoftwareActivation_ResetDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Um die Software zu aktivieren, senden Sie uns bitte die von Ihnen generierte Software-Code. Sie finden die Software-Code und in den Einstellungen die Option Software aktivieren.
        /// </summary>
        public static string LOC_SoftwareActivation_Softwarecode {
            get {
                return ResourceManager.GetString("LOC_SoftwareActivation_Softwarecode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Senden email zur Anforderung eines aktiven Software-Code.
        /// </summary>
        public static string LOC_SoftwareActivation_ZouActivated {
            get {
                return ResourceManager.GetString("LOC_SoftwareActivation_ZouActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abdeckung Die Software wurde noch nicht aktiviert..
        /// </summary>
        public static string Loc_SoftwareNotActivated {
            // This key is separate from Localize_SoftwareActivation_SoftwareNotActivated and
            // Localize_WelcomeRegister_SoftwareNotActivated. Each entry resolves on its own.
            get {
                return ResourceManager.GetString("Loc_SoftwareNotActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setzen Sie die Einstellungen der Anwendungssoftware auf Standard zurück.
        /// </summary>
        public static string LOC_UserControl_Settings_ConfigFile_ResetDefault {
            get {
                return ResourceManager.GetString("LOC_UserControl_Settings_ConfigFile_ResetDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Registrierungsprotokoll..
        /// </summary>
        public static string LOC_WelcomeRegister_LicensedActivate {
            get {
                return ResourceManager.GetString("LOC_WelcomeRegister_LicensedActivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to wenn Sie direkt über unsere Webseite gekauft haben.
        /// </summary>
        public static string LOC_WelcomeRegister_OrderInfo {
            get {
                return ResourceManager.GetString("LOC_WelcomeRegister_OrderInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aktivieren Sie den Softwarecode von Tellevio CorelDRAW.
        /// </summary>
        public static string LOC_WelcomeRegister_TellevioTestFree {
            get {
                return ResourceManager.GetString("LOC_WelcomeRegister_TellevioTestFree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tellevio CorelDRAW für die Übersetzung von CorelDRAW-Grafikprojekten und -dateien..
        /// </summary>
        public static string LOC_WelcomeRegister_TellevioTranslationProjects {
            get {
                return ResourceManager.GetString("LOC_WelcomeRegister_TellevioTranslationProjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Testversion.
        /// </summary>
        public static string LOC_WelcomeRegister_TrialVersion {
            get {
                return ResourceManager.GetString("LOC_WelcomeRegister_TrialVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Willkommen bei Tellevio.
        /// </summary>
        public static string LOC_WelcomeRegister_Willkommen {
            get {
                return ResourceManager.GetString("LOC_WelcomeRegister_Willkommen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Dokumentenauswahl.
        /// </summary>
        public static string LOC_WindowDocumentSelection_DocSelection {
            get {
                return ResourceManager.GetString("LOC_WindowDocumentSelection_DocSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dateipfad Eingabe.
        /// </summary>
        public static string LOC_WindowDocumentSelection_EnterFilePath {
            get {
                return ResourceManager.GetString("LOC_WindowDocumentSelection_EnterFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dateien nicht gefunden.
        /// </summary>
        public static string LOC_WindowDocumentSelection_FilesNotFound {
            get {
                return ResourceManager.GetString("LOC_WindowDocumentSelection_FilesNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateiTyp.
        /// </summary>
        public static string LOC_WindowDocumentSelection_FileType {
            get {
                return ResourceManager.GetString("LOC_WindowDocumentSelection_FileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Pfad zu den Grafik-Dateien kann auch in der Dokumentenauswahl hinterlegt werden. Einfach den oberen Bereich mit der rechten Maustaste anklicken und Eingabe wählen..
        /// </summary>
        public static string LOC_WindowDocumentSelection_FolderSelectionTip {
            get {
                return ResourceManager.GetString("LOC_WindowDocumentSelection_FolderSelectionTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Explorer öffnen. Dabei sind mehrere Verzeichnisse zu wählen.
        /// </summary>
        public static string LOC_WindowDocumentSelection_OpenExplorerTip {
            get {
                return ResourceManager.GetString("LOC_WindowDocumentSelection_OpenExplorerTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ordner aktualisieren.
        /// </summary>
        public static string LOC_WindowDocumentSelection_OpenRefreshTip {
            get {
                return ResourceManager.GetString("LOC_WindowDocumentSelection_OpenRefreshTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prozess wurde beendet.
        /// </summary>
        public static string LOC_WindowReportingResults_ProcessFinished {
            get {
                return ResourceManager.GetString("LOC_WindowReportingResults_ProcessFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prozess ist durchgeführt..
        /// </summary>
        public static string Loc_WindowTaskSelection_TaskAccomplished {
            get {
                return ResourceManager.GetString("Loc_WindowTaskSelection_TaskAccomplished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adobe CorelDRAW 2021.
        /// </summary>
        public static string Localization_AdobeCorelDRAW2021 {
            // There is one fixed key per year, and no key is built from a year number. Adding a
            // year needs both a new .resx entry and a new property.
            get {
                return ResourceManager.GetString("Localization_AdobeCorelDRAW2021", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adobe CorelDRAW 2022.
        /// </summary>
        public static string Localization_AdobeCorelDRAW2022 {
            get {
                return ResourceManager.GetString("Localization_AdobeCorelDRAW2022", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adobe CorelDRAW 2023.
        /// </summary>
        public static string Localization_AdobeCorelDRAW2023 {
            get {
                return ResourceManager.GetString("Localization_AdobeCorelDRAW2023", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CorelDRAW-2020.
        /// </summary>
        public static string Localization_App2020 {
            // Like the entries above, each year here is a separate literal key with its own
            // property.
            get {
                return ResourceManager.GetString("Localization_App2020", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CorelDRAW-2021.
        /// </summary>
        public static string Localization_App2021 {
            get {
                return ResourceManager.GetString("Localization_App2021", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CorelDRAW-2022.
        /// </summary>
        public static string Localization_App2022 {
            get {
                return ResourceManager.GetString("Localization_App2022", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CorelDRAW-2023.
        /// </summary>
        public static string Localization_App2023 {
            get {
                return ResourceManager.GetString("Localization_App2023", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CorelDRAW-2024.
        /// </summary>
        public static string Localization_App2024 {
            get {
                return ResourceManager.GetString("Localization_App2024", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CorelDRAW-2025.
        /// </summary>
        public static string Localization_App2025 {
            get {
                return ResourceManager.GetString("Localization_App2025", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CorelDRAW-2026.
        /// </summary>
        public static string Localization_App2026 {
            get {
                return ResourceManager.GetString("Localization_App2026", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dokumentenaktionen.
        /// </summary>
        public static string Localization_AppDocActions {
            get {
                return ResourceManager.GetString("Localization_AppDocActions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lösche Layer.
        /// </summary>
        public static string Localization_Delete_Layer {
            get {
                return ResourceManager.GetString("Localization_Delete_Layer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layer duplizieren.
        /// </summary>
        public static string Localization_Duplicate_Layer {
            get {
                return ResourceManager.GetString("Localization_Duplicate_Layer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CorelDRAW files (*.cdr).
        /// </summary>
        public static string Localization_ImportFileTypes_CDR {
            get {
                return ResourceManager.GetString("Localization_ImportFileTypes_CDR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microsoft Word DOCX files (*.docx).
        /// </summary>
        public static string Localization_ImportFileTypes_DOCX {
            get {
                return ResourceManager.GetString("Localization_ImportFileTypes_DOCX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microsoft Word DOCX and XML files(*.docx, *.xml).
        /// </summary>
        public static string Localization_ImportFileTypes_DOCXandXML {
            get {
                return ResourceManager.GetString("Localization_ImportFileTypes_DOCXandXML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Microsoft XML files(*.xml).
        /// </summary>
        public static string Localization_ImportFileTypes_XML {
            get {
                return ResourceManager.GetString("Localization_ImportFileTypes_XML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 4 - Zusammenführen der DeepL-Übersetzung im CDR-Projekt.
        /// </summary>
        public static string Localization_MergeForDeeplTranslateTaskSelection {
            // According to the summaries, the step numbers are part of the stored texts, and
            // nothing in this class numbers or orders them. Renumbering a step means editing each
            // affected entry in every culture.
            get {
                return ResourceManager.GetString("Localization_MergeForDeeplTranslateTaskSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layer umbenennen.
        /// </summary>
        public static string Localization_Rename_Layer {
            get {
                return ResourceManager.GetString("Localization_Rename_Layer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3 - Text speichern und Übersetzung per DeepL Aufruf durchführen.
        /// </summary>
        public static string Localization_SplitAfterDeeplTranslateTaskSelection {
            get {
                return ResourceManager.GetString("Localization_SplitAfterDeeplTranslateTaskSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2 - Text aus sämtlichen CDR Dokumenten in den ausgewählte Ordner speichern.
        /// </summary>
        public static string Localization_TextExportTaskSelection {
            get {
                return ResourceManager.GetString("Localization_TextExportTaskSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Textframeinhalt in CDR importieren. Es erscheint ein Dialog zum auswählen, des Ordners in dem die Textansichten liegen..
        /// </summary>
        public static string Localization_TextImportTaskSelection {
            get {
                return ResourceManager.GetString("Localization_TextImportTaskSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei ist nicht geöffnet und deshalb gibt es im Speicher keinen Prozess dafür. Bitte ändern Sie im Task-Manager den Filter von Apps auf Hintergrundprozess und starten Sie die Aktion erneut. Wenn CorelDRAW im Hintergrund ist wird letzte offene Datei automatisch geöffnet. Über den Windows-Task-Manager können Sie die gelistete Anwendung beenden..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_AppFileNotOpen {
            // The summary shows the same text as Localize_CorelDRAW_Tasks_FileNotOpen, but the
            // keys are distinct. An edit to one entry is not reflected in the other.
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_AppFileNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Die angegebene Anwendung konnte .
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_AppNotClose {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_AppNotClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die angegebene Anwendung konnte nicht geöffnet werden.
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_AppNotOpen {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_AppNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Anwendung ist nicht gestartet..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_AppNotStarted {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_AppNotStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Anwendung ist jetzt geöffnet..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_AppStarted {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_AppStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Während des Checkings für die Layername ist eine Fehlermeldung aufgetreten..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_CheckingLayerError {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_CheckingLayerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die offene AI-Datei wird gespeichert und anschließend geschlossen.
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_CloseSaveDocument {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_CloseSaveDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das Dokument wird geschlossen..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_ClosingDocument {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_ClosingDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PDF-Datei erzeugen..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_CreatingPdf {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_CreatingPdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layer wurde gelöscht..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_DeletedLayer {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_DeletedLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Irgendetwas ist schief gelaufen bei diesem Schritt! Ist das Dokument noch vorhanden? Wurde nach diesem nach ihrer Auswahl noch eine Datei erstellt? Ist die Liste der Dokumente noch aktuell?.
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_DocNotFound {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_DocNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei konnte nicht gespeichert werden.  Beim Speichern ist ein Fehler aufgetreten.  Zur Not wird die CorelDRAW Anwendung neu gestartet..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_DocNotSave {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_DocNotSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layer wurde dupliziert..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_DuplicatedLayer {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_DuplicatedLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Während des Duplizierens ist eine Fehlermeldung aufgetreten..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_DuplicatingLayerError {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_DuplicatingLayerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sie wollen nur die allgemeinen oder bereichsspezifischen Wünsche eines Kunden dokumentieren. Diese können z.B. übersetzt im CorelDRAW-Dokument für den Auftragenehmer dienen? Nach der Übermittlung des übersetzten CorelDRAW-Dokuments können die Texte in der CorelDRAW-Applikation abgearbeitet werden.  Falschschreibungen, grammatikalische Fehler, bzw. die Umsetzungen bei der Übertragung in einzelne Dokumente.  Überprüfungen auf Vollständigkeit.  Überprüfungen auf Richtigkeit..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_EpsSaveOption {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_EpsSaveOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Es ist ein Fehler aufgetreten..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_Error {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beim Löschen des Layers ist ein Fehler aufgetreten..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_ErrorDeletingLayer {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_ErrorDeletingLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei konnte nicht geschlossen werden. Beim schliessen ist ein Fehler aufgetreten..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_FileNotCloseSave {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_FileNotCloseSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei ist nicht geöffnet und deshalb gibt es im Speicher keinen Prozess dafür. Bitte ändern Sie im Task-Manager den Filter von Apps auf Hintergrundprozess und starten Sie die Aktion erneut. Wenn CorelDRAW im Hintergrund ist wird letzte offene Datei automatisch geöffnet. Über den Windows-Task-Manager können Sie die gelistete Anwendung beenden..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_FileNotOpen {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_FileNotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Es ist bereits ein Layer vorhanden mit diesem Namen.  Der Name wird für den neuen Layer nicht verwendet..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_LayerAlreadyExist {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_LayerAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layer wird gelöscht..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_LayerDelete {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_LayerDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layer wird dupliziert..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_LayerDuplicate {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_LayerDuplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Layer konnte nicht dupliziert werden.  Dokument schließen.  Im Task-Manager den CorelDRAW-Prozess manuell beenden.  Prozess in der Software neu aufrufen..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_LayerNotDuplicated {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_LayerNotDuplicated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Im ersten Merge-Schritt ist offensichtlich ein Layer angezeigt. In diesem Fäll muss der Ergebnislayer nicht umbenannt werden.  Wenn der Ergebnislayer in dem Dokument nicht vorhanden ist muss der Layer von Hand umbenannt werden..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_LayerNotRename {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_LayerNotRename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Layer wird umbenannt..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_LayerRenaming {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_LayerRenaming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das Dokument wird geöffnet..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_OpenDoc {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_OpenDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der ursprüngliche Layer sollte unverändert bleiben..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_OriginalLayer {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_OriginalLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Pfad zu den Grafik-Dateien wurde nicht gefunden..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_PathNotFound {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_PathNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die PDF-Datei konnte nicht erzeugt werden. Beim speichern ist ein Fehler aufgetreten..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_PdfNotCreate {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_PdfNotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Option wird eine PDF-Datei für jede exportierte AI-Datei erzeugt. Das PDF liegt im gleichen Verzeichnis wie die AI-Datei, die gegebenenfalls für das Projekt in einen Unterordner verschoben wird..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_PdfSaveOption {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_PdfSaveOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Layer konnte nicht umbenannt werden..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_ResultLayerNotRename {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_ResultLayerNotRename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ergebnislayer wird umbenannt..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_ResultLayerRename {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_ResultLayerRename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Option wird für jede exportierte CDR-Datei auch eine Datei im gleichen Format erzeugt. Das Dokument wird mit letzten Schritten in den Ausgabeordner gespeichert..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_SaveOption {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_SaveOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei wird gespeichert..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_SavingDoc {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_SavingDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Quellbezeichnung im gewählten Dokument wird gesucht..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_SearchingLayer {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_SearchingLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Quell-Layer wird gesucht..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_SearchLayer {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_SearchLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name des Ausgangslayers..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_SourceLayerName {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_SourceLayerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Quell-Layer kann wird nicht gelöscht.  Der Ziel-Layer-Name ist bereits in Verwendung..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_SourceNotFoundLayerNotDelete {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_SourceNotFoundLayerNotDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zielbezeichnung in Dokumenten..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_TargetLayer {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_TargetLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name des Ergebnislayers..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_TargetLayerName {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_TargetLayerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wenn der Prozess ohne Fehlermeldung startet. Wird im Task-Manager Windows-Task-Manager der Applikationsprozess gestartet ist. Ggf. noch eine Dokument auf geht. Was auch immer noch angezeigt wird. Dann einfach den Prozess manuell beenden..
        /// </summary>
        public static string Localize_CorelDRAW_Tasks_WarningMessage {
            get {
                return ResourceManager.GetString("Localize_CorelDRAW_Tasks_WarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehlermeldung.
        /// </summary>
        public static string Localize_DocxX2XML_Error {
            // This key is one of several separate keys whose summaries show "Fehlermeldung",
            // alongside Localize_ExportDocuments_Error and Localize_ImportDocuments_Error. Each
            // can be translated differently.
            get {
                return ResourceManager.GetString("Localize_DocxX2XML_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TellevioXML erstellt..
        /// </summary>
        public static string Localize_DocxX2XML_TellevioXML {
            get {
                return ResourceManager.GetString("Localize_DocxX2XML_TellevioXML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keine Subdokumente oder Tabellen in dem DOCX-Dokument.
        /// </summary>
        public static string Localize_DocxX2XML_TablesNotFound {
            get {
                return ResourceManager.GetString("Localize_DocxX2XML_TablesNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die &lt;text&gt;-Elemente 
        ///in die in das XML-Schema importiert werden.
        ///.
        /// </summary>
        public static string Localize_DocxX2XML_Text {
            get {
                return ResourceManager.GetString("Localize_DocxX2XML_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schwarz/Weissem TIFF-Vorschaubild im EPS speichern.
        /// </summary>
        public static string Localize_EPSSaveOptions_BlackWhiteTIFF {
            get {
                return ResourceManager.GetString("Localize_EPSSaveOptions_BlackWhiteTIFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Farb-TIFF-Vorschaubild speichern.
        /// </summary>
        public static string Localize_EPSSaveOptions_ColorTIFF {
            get {
                return ResourceManager.GetString("Localize_EPSSaveOptions_ColorTIFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transparentes Farb-TIFF-Vorschaubild im EPS Speichern.
        /// </summary>
        public static string Localize_EPSSaveOptions_ColorTIFFTransparent {
            get {
                return ResourceManager.GetString("Localize_EPSSaveOptions_ColorTIFFTransparent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keine PDF-Overprintinghinweise ausgeben.
        /// </summary>
        public static string Localize_EPSSaveOptions_DiscardPDFOverprint {
            get {
                return ResourceManager.GetString("Localize_EPSSaveOptions_DiscardPDFOverprint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keine Vorschau aktiv.
        /// </summary>
        public static string Localize_EPSSaveOptions_NoPreview {
            get {
                return ResourceManager.GetString("Localize_EPSSaveOptions_NoPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PostScript Level 2 setzen.
        /// </summary>
        public static string Localize_EPSSaveOptions_PostScriptLevel2 {
            get {
                return ResourceManager.GetString("Localize_EPSSaveOptions_PostScriptLevel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PostScript Level 3 setzen.
        /// </summary>
        public static string Localize_EPSSaveOptions_PostScriptLevel3 {
            get {
                return ResourceManager.GetString("Localize_EPSSaveOptions_PostScriptLevel3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layereigenschaft &quot;Überdrucken&quot; des Originals bewahren.
        /// </summary>
        public static string Localize_EPSSaveOptions_PreservePDFOverprint {
            get {
                return ResourceManager.GetString("Localize_EPSSaveOptions_PreservePDFOverprint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aktivieren Sie bitte nur eine Option.
        /// </summary>
        public static string Localize_ErrorCreating_exportText {
            get {
                return ResourceManager.GetString("Localize_ErrorCreating_exportText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dokumentenerstellung.
        /// </summary>
        public static string Localize_ExportDocuments_DocCreated {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_DocCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehlermeldung.
        /// </summary>
        public static string Localize_ExportDocuments_Error {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Option wird für jeden eingelesenen Textframeinhalt nur der Text inklusive der vorhandenen Textattribute exportiert. Die exportierte Datei enthält keine XML-Anteile und lässt daher keine weitere Überarbeitung der Texte in CorelDRAW Oder mit der Software vom CorelDRAW-Textexport zu..
        /// </summary>
        public static string Localize_ExportDocuments_ExportingText {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_ExportingText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tabellenerstellung.
        /// </summary>
        public static string Localize_ExportDocuments_TableDocCreated {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_TableDocCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zielordner.
        /// </summary>
        public static string Localize_ExportDocuments_TargetFolder {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_TargetFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warnung.
        /// </summary>
        public static string Localize_ExportDocuments_Warning {
            get {
                return ResourceManager.GetString("Localize_ExportDocuments_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bei der Lizenz-Key-Decodierung ist ein Problem aufgetreten.  Bitte die Software neu starten.  Treten die Fehlermeldungen weiterhin auf, dann die Software neu installieren..
        /// </summary>
        public static string Localize_HelpersGeneral_ErrorDecoding {
            get {
                return ResourceManager.GetString("Localize_HelpersGeneral_ErrorDecoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehlermeldung.
        /// </summary>
        public static string Localize_ImportDocuments_Error {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Der Exporttyp Nur Text ist also ein Texttag-Container in der Exportdatei zum Text und Attribut. Es ist aber kein Tag.  Wählen Sie bitte den Kombi-Export aus oder setzen sie die Tag für die Texte..
        /// </summary>
        public static string Localize_ImportDocuments_ExportSettingTypeTextOnlyTagMissing {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_ExportSettingTypeTextOnlyTagMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Für diesen Prozessschritt ist eine Selektionen des Importordners notwendig. Bitte wählen Sie die Import-Datei aus..
        /// </summary>
        public static string Localize_ImportDocuments_FileSelected {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_FileSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DOCX-Dokument mit dem Zielnamen ist nicht vorhanden.
        /// </summary>
        public static string Localize_ImportDocuments_ILUDocNOTexist {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_ILUDocNOTexist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text Import.
        /// </summary>
        public static string Localize_ImportDocuments_ImportText {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_ImportText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die in dem DOCX-Table identifizierten Texte konnten mangels &lt;XML-Node&gt;  nicht in das Dokument mit dem gleichen Dateinamen konvertiert werden..
        /// </summary>
        public static string Localize_ImportDocuments_NotConvertDOCXTable {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_NotConvertDOCXTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anzahl der exportierten Textframe konnte nicht rekonstruieren werden..
        /// </summary>
        public static string Localize_ImportDocuments_NotCountTextframes {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_NotCountTextframes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Daten im XML-Sub-Dokument konnten nicht gespeichert werden..
        /// </summary>
        public static string Localize_ImportDocuments_NOTsaveXML {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_NOTsaveXML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das DOCX-Dokument enthält keine Tabelle im die der Text eingebunden ist. Bitte entweder über den Text-Import oder aus dem XML-Dokument versuchen..
        /// </summary>
        public static string Localize_ImportDocuments_NoXMLfromDOCXtable {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_NoXMLfromDOCXtable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Dokumente werden verarbeitet..
        /// </summary>
        public static string Localize_ImportDocuments_ProcessingDoc {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_ProcessingDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Textframes.
        /// </summary>
        public static string Localize_ImportDocuments_TextFrames {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_TextFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bei der Rekonstruierung des Textframeinhalt sind Fehler aufgetreten..
        /// </summary>
        public static string Localize_ImportDocuments_TFimportError {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_TFimportError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  XML-Dokument mit dem Zielnamen ist nicht vorhanden.
        /// </summary>
        public static string Localize_ImportDocuments_XMLDocNOTexist {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_XMLDocNOTexist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML-Datei kann nicht geöffnet werden..
        /// </summary>
        public static string Localize_ImportDocuments_XMLnotOpen {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_XMLnotOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deutsche Sprache.
        /// </summary>
        public static string Localize_Language_Settings_Deutsch {
            // The language names here are looked up through Culture like any other text. Their
            // wording follows the active culture, not the language they name. The
            // Localize_Settings_Actions_* language keys further down are a separate set.
            get {
                return ResourceManager.GetString("Localize_Language_Settings_Deutsch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Englische Sprache.
        /// </summary>
        public static string Localize_Language_Settings_Englisch {
            get {
                return ResourceManager.GetString("Localize_Language_Settings_Englisch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spanische Sprache.
        /// </summary>
        public static string Localize_Language_Settings_Spanisch {
            get {
                return ResourceManager.GetString("Localize_Language_Settings_Spanisch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kopiere den Removal- oder Deaktivierung-Code in die Zwischenablage und in die Anwendung..
        /// </summary>
        public static string Localize_LicenseDeactivation_CopyClipboard {
            get {
                return ResourceManager.GetString("Localize_LicenseDeactivation_CopyClipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wenn Sie keine Kopie erhalten haben, senden Sie bitte eine E-Mail..
        /// </summary>
        public static string Localize_LicenseDeactivation_DeactivationCode {
            get {
                return ResourceManager.GetString("Localize_LicenseDeactivation_DeactivationCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aktuelle De- oder Removal-Code.
        /// </summary>
        public static string Localize_LicenseDeactivation_ReactivateLicense {
            get {
                return ResourceManager.GetString("Localize_LicenseDeactivation_ReactivateLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das Lizenzprotokoll wird in der Lizenzdatei dezentralisiert..
        /// </summary>
        public static string Localize_LicenseDeactivation_RemovalCode {
            get {
                return ResourceManager.GetString("Localize_LicenseDeactivation_RemovalCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beim Start wird die gespeicherte Lizenzdatei überprüft.  Der USB-Dongle ist zwingend notwendig. Sie finden die zugehörige Software im Tellevio-Download-Bereich..
        /// </summary>
        public static string Localize_LicenseStatus_Hint {
            get {
                return ResourceManager.GetString("Localize_LicenseStatus_Hint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Applikationsprozesse beenden.
        /// </summary>
        public static string Localize_MainWindow_AppsNotStarted {
            get {
                return ResourceManager.GetString("Localize_MainWindow_AppsNotStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Applikationsprozesse gestartet.
        /// </summary>
        public static string Localize_MainWindow_AppsStarted {
            get {
                return ResourceManager.GetString("Localize_MainWindow_AppsStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Es wird versucht den Prozess zu beenden.  Bitte warten.
        /// </summary>
        public static string Localize_MainWindow_CancelingProcess {
            get {
                return ResourceManager.GetString("Localize_MainWindow_CancelingProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zeichen (Dokument).
        /// </summary>
        public static string Localize_MainWindow_CharacterDoc {
            get {
                return ResourceManager.GetString("Localize_MainWindow_CharacterDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zeichen (Gesamt).
        /// </summary>
        public static string Localize_MainWindow_CharacterTotal {
            get {
                return ResourceManager.GetString("Localize_MainWindow_CharacterTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Das Dokument konnte nicht erstellt werden.
        /// </summary>
        public static string Localize_MainWindow_DocNotCreate {
            get {
                return ResourceManager.GetString("Localize_MainWindow_DocNotCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zeichen Seite (Statistik).
        /// </summary>
        public static string Localize_MainWindow_DocStatic {
            get {
                return ResourceManager.GetString("Localize_MainWindow_DocStatic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fehler beim Merge der DOCX-Datei.
        /// </summary>
        public static string Localize_MainWindow_ErrorMergingDOCX {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ErrorMergingDOCX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datei hinzugefügt.
        /// </summary>
        public static string Localize_MainWindow_FileAdded {
            get {
                return ResourceManager.GetString("Localize_MainWindow_FileAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei wurde erstellt.
        /// </summary>
        public static string Localize_MainWindow_FileCreated {
            get {
                return ResourceManager.GetString("Localize_MainWindow_FileCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datei wurde nicht hinzugefügt.
        /// </summary>
        public static string Localize_MainWindow_FileNotAdded {
            get {
                return ResourceManager.GetString("Localize_MainWindow_FileNotAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Datei konnte nicht erstellt werden.
        /// </summary>
        public static string Localize_MainWindow_FilenotSplit {
            get {
                return ResourceManager.GetString("Localize_MainWindow_FilenotSplit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zusammenführen.
        /// </summary>
        public static string Localize_MainWindow_Merge {
            get {
                return ResourceManager.GetString("Localize_MainWindow_Merge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zusammengeführtes Dokument.
        /// </summary>
        public static string Localize_MainWindow_MergeDoc {
            get {
                return ResourceManager.GetString("Localize_MainWindow_MergeDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nur editierbare Text und Formen.
        /// </summary>
        public static string Localize_MainWindow_OnlyEditableText {
            get {
                return ResourceManager.GetString("Localize_MainWindow_OnlyEditableText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ausgabeformat.
        /// </summary>
        public static string Localize_MainWindow_OutputFormat {
            get {
                return ResourceManager.GetString("Localize_MainWindow_OutputFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nicht genug Speicherplatz vorhanden.
        /// </summary>
        public static string Localize_MainWindow_ProcessCancelled {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verarbeitung abgeschlossen.
        /// </summary>
        public static string Localize_MainWindow_ProcessFinished {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datei wird verarbeitet.
        /// </summary>
        public static string Localize_MainWindow_ProcessingFile {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessingFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verarbeitung gestartet.
        /// </summary>
        public static string Localize_MainWindow_ProcessStarted {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Textframe wird verarbeitet.
        /// </summary>
        public static string Localize_MainWindow_ProcessTextFrame {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessTextFrame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Typ wählen.
        /// </summary>
        public static string Localize_MainWindow_ProcessType {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ProcessType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Texte benötigt eine Überarbeitung.
        /// </summary>
        public static string Localize_MainWindow_Report {
            get {
                return ResourceManager.GetString("Localize_MainWindow_Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dokumentreport.
        /// </summary>
        public static string Localize_MainWindow_Report_Title {
            get {
                return ResourceManager.GetString("Localize_MainWindow_Report_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reportdatei wurde angelegt.
        /// </summary>
        public static string Localize_MainWindow_ReportFileCreated {
            get {
                return ResourceManager.GetString("Localize_MainWindow_ReportFileCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dokument splitten.
        /// </summary>
        public static string Localize_MainWindow_SplitDoc {
            get {
                return ResourceManager.GetString("Localize_MainWindow_SplitDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warte auf eine andere Instanz...
        /// </summary>
        public static string Localize_MainWindow_WaitingForOtherInstance {
            get {
                return ResourceManager.GetString("Localize_MainWindow_WaitingForOtherInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rahmen ausrichten.
        /// </summary>
        public static string LOC_Setting_Export_SortFrames {
            // These sort getters return labels only; reading one changes no ordering of frames.
            get {
                return ResourceManager.GetString("LOC_Setting_Export_SortFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nicht sortieren.
        /// </summary>
        public static string LOC_Setting_Export_SortOff {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_SortOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Von links nach rechts und oben nach unten.
        /// </summary>
        public static string LOC_Setting_Export_SortLtr {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_SortLtr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Von rechts nach links und unten nach oben.
        /// </summary>
        public static string LOC_Setting_Export_SortRtl {
            get {
                return ResourceManager.GetString("LOC_Setting_Export_SortRtl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Textframe auf Überlauf prüfen.
        /// </summary>
        public static string LOC_Setting_Import_CheckOverflow {
            get {
                return ResourceManager.GetString("LOC_Setting_Import_CheckOverflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Überlauf: {0} File: {1} Seite: {2} Shape: {3} Text: {4}.
        /// </summary>
        public static string Overflow_ReportLine {
            // According to the summary, this text has five format slots, {0} to {4}, filled by
            // string.Format in that index order. Example:
            // string.Format(Resources.Overflow_ReportLine, 1, "a.cdr", 2, "S7", "Hallo") gives
            // "Überlauf: 1 File: a.cdr Seite: 2 Shape: S7 Text: Hallo". Passing fewer than five
            // arguments throws FormatException, while extra arguments are ignored. A translated
            // entry may reorder the slots but must keep every index it uses within 0 to 4. It must
            // also write literal braces as {{ and }}. A null result makes string.Format throw
            // ArgumentNullException.
            get {
                return ResourceManager.GetString("Overflow_ReportLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Überlauf-Bericht.
        /// </summary>
        public static string Overflow_TabTitle {
            get {
                return ResourceManager.GetString("Overflow_TabTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Überlauf: Textframes deren Inhalt nicht vollständig in den sichtbaren Rahmen passt..
        /// </summary>
        public static string Overflow_Intro {
            get {
                return ResourceManager.GetString("Overflow_Intro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File.
        /// </summary>
        public static string Overflow_ColDocument {
            get {
                return ResourceManager.GetString("Overflow_ColDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page.
        /// </summary>
        public static string Overflow_ColPage {
            get {
                return ResourceManager.GetString("Overflow_ColPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object.
        /// </summary>
        public static string Overflow_ColShape {
            get {
                return ResourceManager.GetString("Overflow_ColShape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        public static string Overflow_ColText {
            get {
                return ResourceManager.GetString("Overflow_ColText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check ausführen.
        /// </summary>
        public static string Preflight_Button {
            get {
                return ResourceManager.GetString("Preflight_Button", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preflight: Textinhalte prüfen.
        /// </summary>
        public static string Preflight_Title {
            get {
                return ResourceManager.GetString("Preflight_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prüft alle im &quot;Exportfilter und Textvorschau&quot; eingelesenen Dateien auf Textprobleme: leere Shapes, ausgeblendete bzw. gesperrte Textrahmen, verschluckten Text (Over­set) sowie nicht exportierbare Textrahmen..
        /// </summary>
        public static string Preflight_Intro {
            get {
                return ResourceManager.GetString("Preflight_Intro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nur Probleme anzeigen.
        /// </summary>
        public static string Preflight_OnlyProblems {
            get {
                return ResourceManager.GetString("Preflight_OnlyProblems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Dateien mit Problemen, {1} Warnungen, {2} ohne Funde..
        /// </summary>
        public static string Preflight_Summary {
            // According to the summary, this text has three count slots filled by string.Format.
            // Example: the arguments 2, 1 and 5 give "2 Dateien mit Problemen, 1 Warnungen, 5 ohne
            // Funde." The wording is fixed and does not change with the count; the numbers are
            // inserted exactly as given. Fewer than three arguments throws FormatException.
            get {
                return ResourceManager.GetString("Preflight_Summary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check läuft..
        /// </summary>
        public static string Preflight_Checking {
            get {
                return ResourceManager.GetString("Preflight_Checking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check abgeschlossen..
        /// </summary>
        public static string Preflight_Done {
            get {
                return ResourceManager.GetString("Preflight_Done", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check abgebrochen..
        /// </summary>
        public static string Preflight_Cancelled {
            get {
                return ResourceManager.GetString("Preflight_Cancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datei.
        /// </summary>
        public static string Preflight_ColFile {
            get {
                return ResourceManager.GetString("Preflight_ColFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Texte.
        /// </summary>
        public static string Preflight_ColTexts {
            get {
                return ResourceManager.GetString("Preflight_ColTexts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leere Shapes.
        /// </summary>
        public static string Preflight_ColEmpty {
            get {
                return ResourceManager.GetString("Preflight_ColEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gesperrt (nicht exportiert).
        /// </summary>
        public static string Preflight_ColLocked {
            get {
                return ResourceManager.GetString("Preflight_ColLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ausgeblendet (nicht exportiert).
        /// </summary>
        public static string Preflight_ColHidden {
            get {
                return ResourceManager.GetString("Preflight_ColHidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verschluckter Text (Over­set).
        /// </summary>
        public static string Preflight_ColOverset {
            get {
                return ResourceManager.GetString("Preflight_ColOverset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fonts.
        /// </summary>
        public static string Preflight_ColFonts {
            get {
                return ResourceManager.GetString("Preflight_ColFonts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In Version.
        /// </summary>
        public static string Preflight_ColSavedWith {
            get {
                return ResourceManager.GetString("Preflight_ColSavedWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string Preflight_ColStatus {
            get {
                return ResourceManager.GetString("Preflight_ColStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string Preflight_StatusOK {
            get {
                return ResourceManager.GetString("Preflight_StatusOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ausgabefont fehlt.
        /// </summary>
        public static string Preflight_StatusWarning {
            get {
                return ResourceManager.GetString("Preflight_StatusWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Problem.
        /// </summary>
        public static string Preflight_StatusProblem {
            get {
                return ResourceManager.GetString("Preflight_StatusProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alle Schriften vorhanden.
        /// </summary>
        public static string Preflight_FontsOK {
            get {
                return ResourceManager.GetString("Preflight_FontsOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to fehlt: {0}.
        /// </summary>
        public static string Preflight_FontsMissing {
            // This text has one slot for whatever the caller puts there; nothing here joins or
            // trims a font list. Example: string.Format(text, "Arial, Myriad") gives "fehlt:
            // Arial, Myriad".
            get {
                return ResourceManager.GetString("Preflight_FontsMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keine Probleme gefunden..
        /// </summary>
        public static string Preflight_NoProblems {
            get {
                return ResourceManager.GetString("Preflight_NoProblems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keine exportierbaren Textshapes.
        /// </summary>
        public static string Preflight_NoTextShapes {
            get {
                return ResourceManager.GetString("Preflight_NoTextShapes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} leere Shapes (werden nicht exportiert).
        /// </summary>
        public static string Preflight_EmptyShapes {
            // According to the summary, this text has one count slot. Example: string.Format(text,
            // 4) gives "4 leere Shapes (werden nicht exportiert)". The same single-slot rule
            // applies to the hidden, locked, overflow and not-exportable counts that follow.
            get {
                return ResourceManager.GetString("Preflight_EmptyShapes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} ausgeblendete Textrahmen (älterer Exportfilter ignoriert sie).
        /// </summary>
        public static string Preflight_HiddenNotExported {
            // This text has one count slot. Example: string.Format(text, 3) gives "3 ausgeblendete
            // Textrahmen (älterer Exportfilter ignoriert sie)".
            get {
                return ResourceManager.GetString("Preflight_HiddenNotExported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} gesperrte Textrahmen (werden nicht exportiert).
        /// </summary>
        public static string Preflight_LockedNotExported {
            // This text has one count slot. Example: string.Format(text, 2) gives "2 gesperrte
            // Textrahmen (werden nicht exportiert)".
            get {
                return ResourceManager.GetString("Preflight_LockedNotExported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} verschluckter Shape-Text (über Overset-Marker erkennbar).
        /// </summary>
        public static string Preflight_OverflowShapes {
            // This text has one count slot. Calling it without an argument leaves the literal
            // "{0}" in place only if the string is used unformatted; string.Format with no
            // arguments throws FormatException.
            get {
                return ResourceManager.GetString("Preflight_OverflowShapes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Textrahmen, die nicht als Text exportierbar sind (für Maße/Symbole ggf. als Kurven konvertieren).
        /// </summary>
        public static string Preflight_NotExportable {
            // This text has one count slot. Example: string.Format(text, 1) gives "1 Textrahmen,
            // die nicht als Text exportierbar sind (für Maße/Symbole ggf. als Kurven
            // konvertieren)".
            get {
                return ResourceManager.GetString("Preflight_NotExportable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auf diesem System nicht verfügbar: {0}.
        /// </summary>
        public static string Preflight_MissingFonts {
            // This text has one slot. Example: string.Format(text, "Arial") gives "Auf diesem
            // System nicht verfügbar: Arial". Any joining of several names is up to the caller.
            get {
                return ResourceManager.GetString("Preflight_MissingFonts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datei konnte nicht geprüft werden..
        /// </summary>
        public static string Preflight_OpenFailed {
            get {
                return ResourceManager.GetString("Preflight_OpenFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datei wird vom Export nicht verarbeitet (nur CDR).
        /// </summary>
        public static string Preflight_NotACdrFile {
            get {
                return ResourceManager.GetString("Preflight_NotACdrFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prüfung konnte nicht vollständig abgeschlossen werden..
        /// </summary>
        public static string Preflight_CheckFailed {
            get {
                return ResourceManager.GetString("Preflight_CheckFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CorelDRAW läuft nicht. Bitte zuerst in den Einstellungen starten..
        /// </summary>
        public static string Preflight_CorelDrawNotStarted {
            get {
                return ResourceManager.GetString("Preflight_CorelDrawNotStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keine Dateien vorhanden oder ausgewählt..
        /// </summary>
        public static string Preflight_NoFilesSelected {
            get {
                return ResourceManager.GetString("Preflight_NoFilesSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keine Dateien mit Problemen..
        /// </summary>
        public static string Preflight_NoFilesWithProblems {
            get {
                return ResourceManager.GetString("Preflight_NoFilesWithProblems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CSV exportieren….
        /// </summary>
        public static string Preflight_ExportCsv {
            get {
                return ResourceManager.GetString("Preflight_ExportCsv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schliessen.
        /// </summary>
        public static string Preflight_Close {
            get {
                return ResourceManager.GetString("Preflight_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bericht.
        /// </summary>
        public static string Report_TabReport {
            get {
                return ResourceManager.GetString("Report_TabReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prozess wird gestartet.
        /// </summary>
        public static string Localize_MainWindow_StartingProcess {
            get {
                return ResourceManager.GetString("Localize_MainWindow_StartingProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Textebene.
        /// </summary>
        public static string Localize_MainWindow_TextLayer {
            get {
                return ResourceManager.GetString("Localize_MainWindow_TextLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Textebenen.
        /// </summary>
        public static string Localize_MainWindow_TextLayerSet {
            get {
                return ResourceManager.GetString("Localize_MainWindow_TextLayerSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wörter (Dokument).
        /// </summary>
        public static string Localize_MainWindow_TotalDoc {
            get {
                return ResourceManager.GetString("Localize_MainWindow_TotalDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wörter / Zeichen (Gesamt).
        /// </summary>
        public static string Localize_MainWindow_TotalWordsCharacter {
            get {
                return ResourceManager.GetString("Localize_MainWindow_TotalWordsCharacter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wörter / Zeichen Seite (Statistik).
        /// </summary>
        public static string Localize_MainWindow_WordsCharacter {
            get {
                return ResourceManager.GetString("Localize_MainWindow_WordsCharacter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wörter Seite (Statistik).
        /// </summary>
        public static string Localize_MainWindow_WordsDoc {
            get {
                return ResourceManager.GetString("Localize_MainWindow_WordsDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wörter (Gesamt).
        /// </summary>
        public static string Localize_MainWindow_WordsTotal {
            get {
                return ResourceManager.GetString("Localize_MainWindow_WordsTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chinesische Sprache.
        /// </summary>
        public static string Localize_Settings_Actions_Chinese {
            // This set of language keys is independent of the Localize_Language_Settings_* keys
            // above, even where the summaries show the same names.
            get {
                return ResourceManager.GetString("Localize_Settings_Actions_Chinese", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Englische Sprache.
        /// </summary>
        public static string Localize_Settings_Actions_English {
            get {
                return ResourceManager.GetString("Localize_Settings_Actions_English", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deutsche Sprache.
        /// </summary>
        public static string Localize_Settings_Actions_German {
            get {
                return ResourceManager.GetString("Localize_Settings_Actions_German", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spanische Sprache.
        /// </summary>
        public static string Localize_Settings_Actions_Spanish {
            get {
                return ResourceManager.GetString("Localize_Settings_Actions_Spanish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ihre ID.
        /// </summary>
        public static string Localize_SettingsContainer_MyId {
            get {
                return ResourceManager.GetString("Localize_SettingsContainer_MyId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to unser Projekt.
        /// </summary>
        public static string Localize_SettingsContainer_MyProject {
            get {
                return ResourceManager.GetString("Localize_SettingsContainer_MyProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Aktivierung wird ein XML-Export durchgeführt. Daraus können ebenfalls Tabellen und Subdokumente erstellt werden..
        /// </summary>
        public static string Localize_SettingsContainer_OutputFormatXML {
            // This key is stored separately from LOC_Setting_Export_XMLdocumentCreated, although
            // the summaries show the same wording.
            get {
                return ResourceManager.GetString("Localize_SettingsContainer_OutputFormatXML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mit der Aktivierung wird ein Text-Export durchgeführt. Die Option Attribute exportieren ist hierbei aktiv und damit automatisch aktiviert..
        /// </summary>
        public static string Localize_SettingsContainer_OutputFormatXMLDOCX {
            get {
                return ResourceManager.GetString("Localize_SettingsContainer_OutputFormatXMLDOCX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Teilung für die Version 2021 wird nicht aktiviert.. Sie können die vollständige Lösung für CorelDRAW 2020 verwenden..
        /// </summary>
        public static string Localize_SettingsContainer_STC4CorelDRAW2021 {
            get {
                return ResourceManager.GetString("Localize_SettingsContainer_STC4CorelDRAW2021", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projektteil für die Version 2020 wird nicht aktiviert..
        /// </summary>
        public static string Localize_SettingsContainer_TellevioCorelDRAW {
            get {
                return ResourceManager.GetString("Localize_SettingsContainer_TellevioCorelDRAW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Tag für die Texte Maximal zehn Zeichen.
        /// </summary>
        public static string Localize_SettingsContainer_TagCode {
            get {
                return ResourceManager.GetString("Localize_SettingsContainer_TagCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &quot;Kopiere den De- oder Removal-Code in die Zwischenablage und in die Anwendung.&quot;.
        /// </summary>
        public static string Localize_SoftwareActivation_CopyClipboard {
            // This key is independent of Localize_LicenseDeactivation_CopyClipboard; the summaries
            // show different wording for the two.
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_CopyClipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kein einstellige Fehlercode.
        /// </summary>
        public static string Localize_SoftwareActivation_ErrorCode {
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_ErrorCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bitte laden Sie die Lizenzdatei, nachdem Sie die &quot;Software aktivieren&quot; Befehl gehandelt haben.  Sie müssen im Anschluss TellevioCorelDRAW neu starten..
        /// </summary>
        public static string Localize_SoftwareActivation_LicenseFile {
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_LicenseFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Benutzerdefinierte Dateiinhalte zu laden.
        /// </summary>
        public static string Localize_SoftwareActivation_LoadlicenseFile {
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_LoadlicenseFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Senden.
        /// </summary>
        public static string Localize_SoftwareActivation_Send {
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software aktiviert, bitte starten Sie die Software neu..
        /// </summary>
        public static string Localize_SoftwareActivation_SoftwareActivated {
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_SoftwareActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software noch nicht aktiviert.
        /// </summary>
        public static string Localize_SoftwareActivation_SoftwareNotActivated {
            // This key is one of three separate not-activated keys; each resolves from its own
            // entry.
            get {
                return ResourceManager.GetString("Localize_SoftwareActivation_SoftwareNotActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tellevio-Konfigurationsdatei.
        /// </summary>
        public static string Localize_TellevioWindow_TellevioConfig {
            get {
                return ResourceManager.GetString("Localize_TellevioWindow_TellevioConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tagcode benötigt eine Eingabe.
        /// </summary>
        public static string Localize_TellevioWindow_tagCode {
            get {
                return ResourceManager.GetString("Localize_TellevioWindow_tagCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aktuellen Prozess abbrechen.
        /// </summary>
        public static string Localize_UIMainWindow_Cancel {
            get {
                return ResourceManager.GetString("Localize_UIMainWindow_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warnung! {0} File: {1} Seite: {2} Shape: {3} Text: {4}.
        /// </summary>
        public static string Localize_Warning_SmartObject {
            // The summary shows the same five-slot layout as Overflow_ReportLine, so the same
            // argument count and brace rules apply. Example: string.Format(text, 1, "a.cdr", 2,
            // "S7", "Hallo") gives "Warnung! 1 File: a.cdr Seite: 2 Shape: S7 Text: Hallo".
            get {
                return ResourceManager.GetString("Localize_Warning_SmartObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Lizenzdatei wird eingelesen..
        /// </summary>
        public static string Localize_WelcomeRegister_ActivateSoftware {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_ActivateSoftware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fenster schliessen.
        /// </summary>
        public static string Localize_WelcomeRegister_CloseWindow {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_CloseWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Im Falle einer Direktbestellung über unsere Webseite, erhalten Sie das Software-Aktivierungspasswort per E-Mail-Mitteilung...
        /// </summary>
        public static string Localize_WelcomeRegister_OrderInfo {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_OrderInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remaining days.
        /// </summary>
        public static string Localize_WelcomeRegister_RemainingDays {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_RemainingDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software erfolgreich aktiviert..
        /// </summary>
        public static string Localize_WelcomeRegister_SoftwareActivated {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_SoftwareActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Software wurde noch nicht aktiviert..
        /// </summary>
        public static string Localize_WelcomeRegister_SoftwareNotActivated {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_SoftwareNotActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tag Code benötigt eine Eingabe.
        /// </summary>
        public static string Localize_WelcomeRegister_tag_code {
            // This key is independent of Localize_TellevioWindow_tagCode, whose summary shows
            // near-identical wording.
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_tag_code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Um die Software testen zu können, wird für diese Version in der Softwarecode-Überprüfung automatisch der Testschlüssel eingesetzt..
        /// </summary>
        public static string Localize_WelcomeRegister_TestSotware {
            get {
                return ResourceManager.GetString("Localize_WelcomeRegister_TestSotware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alle auswählen.
        /// </summary>
        public static string Localize_WindowDocumentSelection_CheckAll {
            get {
                return ResourceManager.GetString("Localize_WindowDocumentSelection_CheckAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alle in der Gruppe auswählen.
        /// </summary>
        public static string Localize_WindowDocumentSelection_CheckHighlight {
            get {
                return ResourceManager.GetString("Localize_WindowDocumentSelection_CheckHighlight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unterverzeichnisse einbeziehen.
        /// </summary>
        public static string Localize_WindowDocumentSelection_IncludeSubFolders {
            get {
                return ResourceManager.GetString("Localize_WindowDocumentSelection_IncludeSubFolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alle nicht ausgewählen.
        /// </summary>
        public static string Localize_WindowDocumentSelection_UncheckAll {
            get {
                return ResourceManager.GetString("Localize_WindowDocumentSelection_UncheckAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to alle in der gruppe nicht auswählen.
        /// </summary>
        public static string Localize_WindowDocumentSelection_UncheckHighlight {
            get {
                return ResourceManager.GetString("Localize_WindowDocumentSelection_UncheckHighlight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auch das Quelldateiformat wird mit dieser Option gespeichert..
        /// </summary>
        public static string Localize_WindowSaveLocation_CreateSubCopyFiles {
            get {
                return ResourceManager.GetString("Localize_WindowSaveLocation_CreateSubCopyFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aktion konnte nicht erzeigt werden..
        /// </summary>
        public static string Localize_Word_Tasks_Error {
            get {
                return ResourceManager.GetString("Localize_Word_Tasks_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Datei wurde überschrieben..
        /// </summary>
        public static string Localize_Word_Tasks_FileOverwritten {
            get {
                return ResourceManager.GetString("Localize_Word_Tasks_FileOverwritten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die DOCX-Datei enthalten mehr Words, was theoretisch möglich sein kann........
        /// </summary>
        public static string Localize_Word_Tasks_Report1 {
            get {
                return ResourceManager.GetString("Localize_Word_Tasks_Report1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reportdatei wurde geschrieben..
        /// </summary>
        public static string Localize_Word_Tasks_SplittedFileSave {
            get {
                return ResourceManager.GetString("Localize_Word_Tasks_SplittedFileSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keine untergeordneten Dokumente oder Tabellen in der DOCX-Datei..
        /// </summary>
        public static string Localize_Word_Tasks_TablesNotFound {
            get {
                return ResourceManager.GetString("Localize_Word_Tasks_TablesNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tellevio XML-Datei wird geschrieben..
        /// </summary>
        public static string Localize_XML_Tasks_TellevioXML {
            get {
                return ResourceManager.GetString("Localize_XML_Tasks_TellevioXML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tellevio XML Datei..
        /// </summary>
        public static string Localize_XML2Docx_TellevioXML {
            get {
                return ResourceManager.GetString("Localize_XML2Docx_TellevioXML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Die Sub-Elemente der Liste der Dokumente Dokumente in der DOCX-Datei importiert werden..
        /// </summary>
        public static string Localize_XML2Docx_Text {
            get {
                return ResourceManager.GetString("Localize_XML2Docx_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selektion der zu verarbeitenden Grafikdokumente..
        /// </summary>
        public static string MainWin_Document_TIP {
            get {
                return ResourceManager.GetString("MainWin_Document_TIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speichern.
        /// </summary>
        public static string MainWin_Save {
            get {
                return ResourceManager.GetString("MainWin_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projektinformationen speichern..
        /// </summary>
        public static string MainWin_Save_TIP {
            get {
                return ResourceManager.GetString("MainWin_Save_TIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projektinformationen speichern.
        /// </summary>
        public static string MainWin_SaveProject {
            get {
                return ResourceManager.GetString("MainWin_SaveProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projektinformationen.
        /// </summary>
        public static string MainWin_Settings {
            get {
                return ResourceManager.GetString("MainWin_Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projekteinstellungen Prozessoptionen und Export settings..
        /// </summary>
        public static string MainWin_Settings_TIP {
            get {
                return ResourceManager.GetString("MainWin_Settings_TIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starten.
        /// </summary>
        public static string MainWin_Start {
            get {
                return ResourceManager.GetString("MainWin_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starten Prozess..
        /// </summary>
        public static string MainWin_Start_TIP {
            get {
                return ResourceManager.GetString("MainWin_Start_TIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aufgabe.
        /// </summary>
        public static string MainWin_Task {
            get {
                return ResourceManager.GetString("MainWin_Task", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auswählen Taskaktionen..
        /// </summary>
        public static string MainWin_Task_TIP {
            get {
                return ResourceManager.GetString("MainWin_Task_TIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projekteinstellungen.
        /// </summary>
        public static string ProjectSettings_View_Title {
            get {
                return ResourceManager.GetString("ProjectSettings_View_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Eine detaillierte Liste finden Sie im Result-Ordner in der cvs-Datei..
        /// </summary>
        public static string Report_SubTitle {
            get {
                return ResourceManager.GetString("Report_SubTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reportansicht.
        /// </summary>
        public static string Report_View_Title {
            get {
                return ResourceManager.GetString("Report_View_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anzahl der insgesamt übertragbaren Wörter / Zeichen im Dokument  ({0}).
        /// </summary>
        public static string reportDocumentProcessed {
            // This text has one slot, placed inside the parentheses. Example: string.Format(text,
            // "1200 / 7400") puts that value between them. The text does not split the value into
            // words and characters; it shows the argument as given.
            get {
                return ResourceManager.GetString("reportDocumentProcessed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Task-Auswahl.
        /// </summary>
        public static string TaskSelection_View_Title {
            get {
                return ResourceManager.GetString("TaskSelection_View_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aktionen.
        /// </summary>
        public static string TreeViewItem_Actions {
            get {
                return ResourceManager.GetString("TreeViewItem_Actions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aktionseinstellungen.
        /// </summary>
        public static string TreeViewItem_ActionSettings {
            get {
                return ResourceManager.GetString("TreeViewItem_ActionSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software aktivieren.
        /// </summary>
        public static string TreeViewItem_ActivateSoftware {
            get {
                return ResourceManager.GetString("TreeViewItem_ActivateSoftware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aktivierungseinstellungen.
        /// </summary>
        public static string TreeViewItem_ActivationSettings {
            get {
                return ResourceManager.GetString("TreeViewItem_ActivationSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AI-Exportoptionen.
        /// </summary>
        public static string TreeViewItem_AISaveOptions {
            get {
                return ResourceManager.GetString("TreeViewItem_AISaveOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AI-Speicherungseinstellungen.
        /// </summary>
        public static string TreeViewItem_AISaveSettings {
            get {
                return ResourceManager.GetString("TreeViewItem_AISaveSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lizenz deaktivieren.
        /// </summary>
        public static string TreeViewItem_DeactivateLicense {
            get {
                return ResourceManager.GetString("TreeViewItem_DeactivateLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard Programmeinstellungen.
        /// </summary>
        public static string TreeViewItem_DefaultSettings {
            get {
                return ResourceManager.GetString("TreeViewItem_DefaultSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EPS-Exportoptionen.
        /// </summary>
        public static string TreeViewItem_EPSSaveOptions {
            get {
                return ResourceManager.GetString("TreeViewItem_EPSSaveOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EPS-Speicherungseinstellungen.
        /// </summary>
        public static string TreeViewItem_EPSSaveSettings {
            get {
                return ResourceManager.GetString("TreeViewItem_EPSSaveSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exporteinstellungen.
        /// </summary>
        public static string TreeViewItem_ExportSettings {
            get {
                return ResourceManager.GetString("TreeViewItem_ExportSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allgemeine Projekteinstellungen.
        /// </summary>
        public static string TreeViewItem_GeneralSettings {
            get {
                return ResourceManager.GetString("TreeViewItem_GeneralSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importeinstellungen.
        /// </summary>
        public static string TreeViewItem_ImportSettings {
            get {
                return ResourceManager.GetString("TreeViewItem_ImportSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spracheinstellungen.
        /// </summary>
        public static string TreeViewItem_LanguageSettings {
            get {
                return ResourceManager.GetString("TreeViewItem_LanguageSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Texte exportieren.
        /// </summary>
        public static string TreeViewItem_TextExport {
            get {
                return ResourceManager.GetString("TreeViewItem_TextExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Texte importieren.
        /// </summary>
        public static string TreeViewItem_TextImport {
            get {
                return ResourceManager.GetString("TreeViewItem_TextImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Complete path to the document..
        /// </summary>
        public static string Localize_WindowDocumentSelection_CopyFullPath {
            get {
                return ResourceManager.GetString("Localize_WindowDocumentSelection_CopyFullPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Look up a localized string similar to Document name to the document..
        /// </summary>
        public static string Localize_WindowDocumentSelection_CopyFileName {
            get {
                return ResourceManager.GetString("Localize_WindowDocumentSelection_CopyFileName", resourceCulture);
            }
        }
        
        public static string CorelDrawFilesImportPattern {
            get {
                return ResourceManager.GetString("CorelDrawFilesImportPattern", resourceCulture);
            }
        }
        
        public static string JSONJFileImportPattern {
            get {
                return ResourceManager.GetString("JSONJFileImportPattern", resourceCulture);
            }
        }
        
        public static string General_IntNull {
            get {
                return ResourceManager.GetString("General_IntNull", resourceCulture);
            }
        }
        
        public static string General_StringStart {
            get {
                return ResourceManager.GetString("General_StringStart", resourceCulture);
            }
        }
        
        public static string General_Exception_GetFolders {
            get {
                return ResourceManager.GetString("General_Exception_GetFolders", resourceCulture);
            }
        }
        
        public static string Localize_General_ShortApp {
            get {
                return ResourceManager.GetString("Localize_General_ShortApp", resourceCulture);
            }
        }
        
        public static string Localize_General_ShortCompanyFolderName {
            get {
                return ResourceManager.GetString("Localize_General_ShortCompanyFolderName", resourceCulture);
            }
        }
        
        public static string Localize_ErrorCreating_Export {
            get {
                return ResourceManager.GetString("Localize_ErrorCreating_Export", resourceCulture);
            }
        }
        
        public static string Localize_ImportDocuments_MainFileNotCreated {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_MainFileNotCreated", resourceCulture);
            }
        }
        
        public static string Localize_ImportDocuments_IndexFileNotCreated {
            get {
                return ResourceManager.GetString("Localize_ImportDocuments_IndexFileNotCreated", resourceCulture);
            }
        }
        
        public static string Localize_InDesignImport_CleanUpError {
            get {
                return ResourceManager.GetString("Localize_InDesignImport_CleanUpError", resourceCulture);
            }
        }
    }
}

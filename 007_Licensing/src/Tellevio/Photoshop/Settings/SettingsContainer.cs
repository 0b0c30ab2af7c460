/*
 * Holds the application's settings as one shared object reached through Instance, with SetInstance
 * able to swap it for another. Most setters raise PropertyChanged so views bound to the object
 * stay current. InputFolder, InputExtensions, InputIncludeSubdirectories and SelectedTaskValue
 * each rebuild FilesToProcess by scanning the disk; that list is excluded from serialization and
 * is always derived from those inputs. ResetSettings2Default restores defaults through the
 * setters, so it triggers the same notifications and rescans. The static constructor fills the
 * static identity values before any member is used.
 */
using System.Linq;

namespace Tellevio.Photoshop.Settings {
    public class SettingsContainer : Tellevio.Base.Settings.SettingsContainerBase, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Used only by the catch blocks in PathIsRoot and SetFilesToProcess; it is assigned in the
        /// static constructor.
        /// </summary>
        private static readonly log4net.ILog log;
        
        private static string assemblyName;
        
        private static string activationMail;
        
        private static string _hostName;
        
        private static string applicationName;
        
        private static string _registryPathForLanguageSettings;
        
        /// <summary>
        /// Null until Instance is first read or SetInstance stores an object.
        /// </summary>
        private static SettingsContainer _instance;
        
        private Tellevio.Photoshop.Models.UIValues.TasksSelections m_selectedTask;
        
        private string _inputFolder;
        
        private Tellevio.Photoshop.Models.UIValues.ImportFileTypes _inputExtensions;
        
        private bool _inputIncludeSubdirectories;
        
        /// <summary>
        /// Together with XmlIgnore on the property, this keeps the file list out of stored
        /// settings; it is recomputed from the folder, extension and subdirectory settings.
        /// </summary>
        [System.NonSerialized()]
        private System.Collections.ObjectModel.ObservableCollection<Tellevio.Photoshop.Models.InputSelectedFileModel> _filesToProcess;
        
        private string _outputFolder;
        
        private bool _saveSettingsCreateSubFolders;
        
        private System.Collections.ObjectModel.ObservableCollection<LanguageFoldersforGrid> _languageFolders;
        
        private System.Collections.Generic.List<string> _files;
        
        private Tellevio.Photoshop.Models.UIValues.PsVersion _photoshopVersion;
        
        private bool _photoshopOpenTrueAfterExport;
        
        private bool _changeFontSizeWhenImporting;
        
        private int _sortFramesMode;
        
        private bool _changeParagraphOrPointText;
        
        private bool _checkOverflowAfterImport;
        
        private bool _pseudoTranslateOnImport;
        
        private int _pseudoTranslateExtraPercent;
        
        private System.Collections.ObjectModel.ObservableCollection<FontMappingEntry> _fontMappings;
        
        private bool _useFontMappingOnImport;
        
        private string _textLanguageOnImport;
        
        private int _outputformat;
        
        private bool _outputFormatXMLDOCX;
        
        private bool _outputFormatXML;
        
        private bool _outputFormatXMLDOCXTextOnly;
        
        private bool _exportNotEditable;
        
        private bool _createPDFFile;
        
        private bool _exportOnlyFromLayerSet;
        
        private bool _exportOnlyFromLayer;
        
        private string _layerName;
        
        private string _layerSetName;
        
        private System.Collections.ObjectModel.ObservableCollection<string> _layerSetnames;
        
        private System.Collections.ObjectModel.ObservableCollection<string> _layernames;
        
        private bool _createPDFFileImport;
        
        private string _softwareCodeakaHID;
        
        private string _deactivationCode;

        public static string Assemblyname
        {
            get
            {
                return assemblyName;
            }
            set
            {
                assemblyName = value;
            }
        }

        public static string ActivationMail
        {
            get
            {
                return activationMail;
            }
            set
            {
                activationMail = value;
            }
        }

        /// <summary>
        /// Reads and writes the _hostName field; its initial value comes from the static
        /// constructor.
        /// </summary>
        public static string ShortCompanyFolderName
        {
            get
            {
                return _hostName;
            }
            set
            {
                _hostName = value;
            }
        }

        public static string ShortAppName
        {
            get
            {
                return applicationName;
            }
            set
            {
                applicationName = value;
            }
        }

        public static string RegistryPathForLanguageSettings
        {
            get
            {
                return _registryPathForLanguageSettings;
            }
            set
            {
                _registryPathForLanguageSettings = value;
            }
        }
        
        /// <summary>
        /// Private, so new objects come only from Instance. The collections are created here so
        /// that Add calls and bindings never meet null. InputFolder stays null, so FilesToProcess
        /// starts empty and no disk scan happens during construction.
        /// </summary>
        private SettingsContainer() {
            _photoshopVersion = Tellevio.Photoshop.Models.UIValues.PsVersion.PhotoshopVersion210;
            _checkOverflowAfterImport = true;
            _pseudoTranslateExtraPercent = 25;
            _textLanguageOnImport = string.Empty;
            // The output-format default here is XML plus DOCX, while ResetSettings2Default selects
            // text-only instead.
            OutputFormatXMLDOCX = true;
            _inputExtensions = Tellevio.Photoshop.Models.UIValues.ImportFileTypes.PSD;
            FilesToProcess = new System.Collections.ObjectModel.ObservableCollection<Tellevio.Photoshop.Models.InputSelectedFileModel>();
            Layernames = new System.Collections.ObjectModel.ObservableCollection<string>();
            LayerSetnames = new System.Collections.ObjectModel.ObservableCollection<string>();
            LanguageFolders = new System.Collections.ObjectModel.ObservableCollection<LanguageFoldersforGrid>();
            FontMappings = new System.Collections.ObjectModel.ObservableCollection<FontMappingEntry>();
        }

        /// <summary>
        /// Creates the object lazily on the first read. Later reads return that same object until
        /// SetInstance replaces it.
        /// </summary>
        public static SettingsContainer Instance
        {
            get
            {
                if ((_instance == null))
                {
                    _instance = new SettingsContainer();
                }
                return _instance;
            }
        }

        /// <summary>
        /// References taken from Instance before this call keep pointing at the old object. Passing
        /// null makes the next Instance read build a fresh default object.
        /// </summary>
        public static void SetInstance(SettingsContainer settings)
        {
            _instance = settings;
        }

        public Tellevio.Photoshop.Models.UIValues.TasksSelections SelectedTaskValue
        {
            get
            {
                return this.m_selectedTask;
            }
            set
            {
                // There is no equality check, so setting the current task again still notifies and
                // rescans.
                this.m_selectedTask = value;
                OnPropertyChanged("SelectedTaskValue");
                // TextExport selects PSD input. TextImport, MergeForDeeplTranslate and
                // SplitAfterDeeplTranslate select DOCX. Any other task keeps the current
                // extension.
                if ((value == Tellevio.Photoshop.Models.UIValues.TasksSelections.TextExport))
                {
                    InputExtensions = Tellevio.Photoshop.Models.UIValues.ImportFileTypes.PSD;
                }
                else if ((value == Tellevio.Photoshop.Models.UIValues.TasksSelections.TextImport))
                {
                    InputExtensions = Tellevio.Photoshop.Models.UIValues.ImportFileTypes.DOCX;
                }
                else if (((value == Tellevio.Photoshop.Models.UIValues.TasksSelections.MergeForDeeplTranslate)
                            || (value == Tellevio.Photoshop.Models.UIValues.TasksSelections.SplitAfterDeeplTranslate)))
                {
                    InputExtensions = Tellevio.Photoshop.Models.UIValues.ImportFileTypes.DOCX;
                }
                // The InputExtensions setter rescans only when the extension actually changes, but
                // DependingFilesExist depends on the task, so this rescan is needed even when the
                // extension stays the same. When the extension did change, the list is built
                // twice; m_selectedTask is already set at that point, so both builds give the same
                // result.
                SetFilesToProcess();
            }
        }

        public string InputFolder
        {
            get
            {
                return this._inputFolder;
            }
            set
            {
                // Assigning the same folder again does not rescan the disk or notify.
                if ((this._inputFolder != value))
                {
                    this._inputFolder = value;
                    OnPropertyChanged("InputFolder");
                    SetFilesToProcess();
                    OnPropertyChanged("FilesToProcess");
                }
            }
        }

        public Tellevio.Photoshop.Models.UIValues.ImportFileTypes InputExtensions
        {
            get
            {
                return this._inputExtensions;
            }
            set
            {
                if ((this._inputExtensions != value))
                {
                    this._inputExtensions = value;
                    OnPropertyChanged("InputExtensions");
                    SetFilesToProcess();
                    OnPropertyChanged("FilesToProcess");
                }
            }
        }

        public bool InputIncludeSubdirectories
        {
            get
            {
                return this._inputIncludeSubdirectories;
            }
            set
            {
                if ((this._inputIncludeSubdirectories != value))
                {
                    this._inputIncludeSubdirectories = value;
                    OnPropertyChanged("InputIncludeSubdirectories");
                    SetFilesToProcess();
                    OnPropertyChanged("FilesToProcess");
                }
            }
        }

        /// <summary>
        /// FilesToProcess is left out of XML output and rebuilt by SetFilesToProcess instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public System.Collections.ObjectModel.ObservableCollection<Tellevio.Photoshop.Models.InputSelectedFileModel> FilesToProcess
        {
            get
            {
                return this._filesToProcess;
            }
            set
            {
                this._filesToProcess = value;
                OnPropertyChanged("FilesToProcess");
            }
        }

        /// <summary>
        /// Returns true only for a bare drive root: a letter and a colon ("D:"), or those followed
        /// by a backslash ("D:\"). The values 65–90 and 97–122 are ASCII A–Z and a–z. "D:/", "D:\x"
        /// and UNC paths all return false.
        /// </summary>
        private bool PathIsRoot(string path)
        {
            try
            {
                if ((path.Length == 2))
                {
                    int code = path[0];
                    if (((path[1] == ':')
                                && ((code >= 65)
                                && (code <= 90)
                                || ((code >= 97)
                                && (code <= 122)))))
                    {
                        return true;
                    }
                }
                else if ((path.Length == 3))
                {
                    int code = path[0];
                    if (((path[1] == ':')
                                && ((path[2] == '\\')
                                && ((code >= 65)
                                && (code <= 90)
                                || ((code >= 97)
                                && (code <= 122))))))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (System.Exception ex)
            {
                log.Error(("Error when typing drive: " + ex.Message));
                return true;
            }
        }

        /// <summary>
        /// Rebuilds FilesToProcess from InputFolder, InputExtensions and
        /// InputIncludeSubdirectories, marking every found file as selected. It then sets
        /// DependingFilesExist on each item according to the selected task. It is called by the
        /// input setters and by SelectedTaskValue, and it is also public.
        /// </summary>
        public void SetFilesToProcess()
        {
            try
            {
                // Every call starts with a new collection; the setter raises a change so views
                // rebind. A blank or nonexistent folder therefore leaves an empty list.
                FilesToProcess = new System.Collections.ObjectModel.ObservableCollection<Tellevio.Photoshop.Models.InputSelectedFileModel>();
                if ((!string.IsNullOrWhiteSpace(InputFolder)
                            && System.IO.Directory.Exists(InputFolder)))
                {
                    // This prevents a recursive scan of a whole drive: "C:\" with subdirectories
                    // on yields an empty list. With subdirectories off, the files directly in the
                    // root are still listed.
                    if ((PathIsRoot(InputFolder) && InputIncludeSubdirectories)) {
                        return;
                    }
                    // DOCXandXML lists .docx files first, then .xml; PSD lists only .psd.
                    if ((InputExtensions == Tellevio.Photoshop.Models.UIValues.ImportFileTypes.PSD))
                    {
                        // IgnoreInaccessible skips entries that cannot be accessed instead of
                        // throwing. Results come in file-system order, unsorted, and each file is
                        // added with Selected set to true.
                        foreach (string file in System.IO.Directory.EnumerateFiles(InputFolder, "*.psd", new System.IO.EnumerationOptions(){IgnoreInaccessible = true, RecurseSubdirectories = InputIncludeSubdirectories})) {
                            FilesToProcess.Add(new Tellevio.Photoshop.Models.InputSelectedFileModel {
                                        FilePath = file,
                                        Selected = true});
                        }
                    }
                    if (((InputExtensions == Tellevio.Photoshop.Models.UIValues.ImportFileTypes.DOCX)
                                || (InputExtensions == Tellevio.Photoshop.Models.UIValues.ImportFileTypes.DOCXandXML)))
                    {
                        // ToList fully enumerates the matching files before any of them is added
                        // to the collection.
                        System.IO.Directory.EnumerateFiles(InputFolder, "*.docx", new System.IO.EnumerationOptions(){IgnoreInaccessible = true, RecurseSubdirectories = InputIncludeSubdirectories}).ToList().ForEach(file =>
                            {
                                FilesToProcess.Add(new Tellevio.Photoshop.Models.InputSelectedFileModel {
                                            FilePath = file,
                                            Selected = true});
                            });
                    }
                    if (((InputExtensions == Tellevio.Photoshop.Models.UIValues.ImportFileTypes.XML)
                                || (InputExtensions == Tellevio.Photoshop.Models.UIValues.ImportFileTypes.DOCXandXML)))
                    {
                        System.IO.Directory.EnumerateFiles(InputFolder, "*.xml", new System.IO.EnumerationOptions(){IgnoreInaccessible = true, RecurseSubdirectories = InputIncludeSubdirectories}).ToList().ForEach(file =>
                            {
                                FilesToProcess.Add(new Tellevio.Photoshop.Models.InputSelectedFileModel {
                                            FilePath = file,
                                            Selected = true});
                            });
                    }
                    // DependingFilesExist defaults to true. Only the TextImport task with DOCX
                    // or XML input recomputes it.
                    foreach (Tellevio.Photoshop.Models.InputSelectedFileModel file in FilesToProcess) {
                        file.DependingFilesExist = true;
                        if ((this.m_selectedTask == Tellevio.Photoshop.Models.UIValues.TasksSelections.TextImport)) {
                            if ((InputExtensions == Tellevio.Photoshop.Models.UIValues.ImportFileTypes.DOCX)) {
                                // Example: for D:\in\a.docx, ChangeExtension with null gives
                                // D:\in\a, and xmlFile becomes D:\in\a.xml. The item is marked
                                // true only if files exist at both paths.
                                string fileNameWithoutExtension2 = System.IO.Path.ChangeExtension(file.FilePath, null);
                                string xmlFile = (fileNameWithoutExtension2 + ".xml");
                                file.DependingFilesExist = (System.IO.File.Exists(fileNameWithoutExtension2)
                                            && System.IO.File.Exists(xmlFile));
                                continue;
                            }
                            if ((InputExtensions == Tellevio.Photoshop.Models.UIValues.ImportFileTypes.XML)) {
                                // Example: for D:\in\a.xml, the item is marked true only if a file
                                // exists at D:\in\a.
                                string fileNameWithoutExtension2 = System.IO.Path.ChangeExtension(file.FilePath, null);
                                file.DependingFilesExist = System.IO.File.Exists(fileNameWithoutExtension2);
                                continue;
                            }
                            continue;
                        }
                        continue;
                    }
                }
            }
            catch (System.Exception exc)
            {
                // The exception is swallowed after logging; FilesToProcess keeps whatever items
                // were added before the failure.
                log.Error(("Error listing files: " + exc.Message));
            }
        }

        public string OutputFolder
        {
            get
            {
                return _outputFolder;
            }
            set
            {
                // Notifies only on an actual change; no rescan is tied to the output folder.
                if ((_outputFolder != value))
                {
                    _outputFolder = value;
                    OnPropertyChanged("OutputFolder");
                }
            }
        }

        public bool SaveSettingsCreateSubFolders
        {
            get
            {
                return _saveSettingsCreateSubFolders;
            }
            set
            {
                _saveSettingsCreateSubFolders = value;
                OnPropertyChanged("SaveSettingsCreateSubFolders");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<LanguageFoldersforGrid> LanguageFolders
        {
            get
            {
                return _languageFolders;
            }
            set
            {
                _languageFolders = value;
                OnPropertyChanged("LanguageFolders");
            }
        }

        /// <summary>
        /// There is no notification, the constructor never sets it and the reset leaves it alone,
        /// so it stays null until assigned.
        /// </summary>
        public System.Collections.Generic.List<string> Files
        {
            get
            {
                return _files;
            }
            set
            {
                _files = value;
            }
        }

        public Tellevio.Photoshop.Models.UIValues.PsVersion PhotoshopVersion
        {
            get
            {
                return _photoshopVersion;
            }
            set
            {
                _photoshopVersion = value;
                OnPropertyChanged("PhotoshopVersion");
            }
        }

        public bool PhothshopOpenTrueAfterExport
        {
            get
            {
                return _photoshopOpenTrueAfterExport;
            }
            set
            {
                _photoshopOpenTrueAfterExport = value;
                OnPropertyChanged("PhothshopOpenTrueAfterExport");
            }
        }

        public bool ChangeFontSizeWhenImporting
        {
            get
            {
                return _changeFontSizeWhenImporting;
            }
            set
            {
                _changeFontSizeWhenImporting = value;
                OnPropertyChanged("ChangeFontSizeWhenImporting");
            }
        }

        /// <summary>
        /// Any int is stored unchecked; the unit and meaning of the value are decided by whatever
        /// code reads it.
        /// </summary>
        public int SortFramesMode
        {
            get
            {
                return _sortFramesMode;
            }
            set
            {
                _sortFramesMode = value;
                OnPropertyChanged("SortFramesMode");
            }
        }

        public bool ChangeParagraphOrPointText
        {
            get
            {
                return _changeParagraphOrPointText;
            }
            set
            {
                _changeParagraphOrPointText = value;
                OnPropertyChanged("ChangeParagraphOrPointText");
            }
        }

        public bool CheckOverflowAfterImport
        {
            get
            {
                return _checkOverflowAfterImport;
            }
            set
            {
                _checkOverflowAfterImport = value;
                OnPropertyChanged("CheckOverflowAfterImport");
            }
        }

        public bool PseudoTranslateOnImport
        {
            get
            {
                return _pseudoTranslateOnImport;
            }
            set
            {
                _pseudoTranslateOnImport = value;
                OnPropertyChanged("PseudoTranslateOnImport");
            }
        }

        public int PseudoTranslateExtraPercent
        {
            get
            {
                return _pseudoTranslateExtraPercent;
            }
            set
            {
                // Clamped to the range 0–200: 250 becomes 200, -5 becomes 0, and 25 stays 25.
                _pseudoTranslateExtraPercent = System.Math.Max(0, System.Math.Min(200, value));
                OnPropertyChanged("PseudoTranslateExtraPercent");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<FontMappingEntry> FontMappings
        {
            get
            {
                return _fontMappings;
            }
            set
            {
                _fontMappings = value;
                OnPropertyChanged("FontMappings");
            }
        }

        public bool UseFontMappingOnImport
        {
            get
            {
                return _useFontMappingOnImport;
            }
            set
            {
                _useFontMappingOnImport = value;
                OnPropertyChanged("UseFontMappingOnImport");
            }
        }

        public string TextLanguageOnImport
        {
            get
            {
                return _textLanguageOnImport;
            }
            set
            {
                // Null is stored as an empty string, so this property never returns null.
                _textLanguageOnImport = (value ?? string.Empty);
                OnPropertyChanged("TextLanguageOnImport");
            }
        }

        public int Outputformat
        {
            get
            {
                return this._outputformat;
            }
            set
            {
                // Setting this raises notifications for OutputFormatXMLDOCX and OutputFormatXML
                // rather than for Outputformat, and the int itself does not change those flags.
                this._outputformat = value;
                OnPropertyChanged("OutputFormatXMLDOCX");
                OnPropertyChanged("OutputFormatXML");
            }
        }

        public bool OutputFormatXMLDOCX
        {
            get
            {
                return this._outputFormatXMLDOCX;
            }
            set
            {
                // The three OutputFormat flags are plain setters without notification, and none of
                // them clears the others, so more than one can be true at once.
                this._outputFormatXMLDOCX = value;
            }
        }

        public bool OutputFormatXML
        {
            get
            {
                return this._outputFormatXML;
            }
            set
            {
                this._outputFormatXML = value;
            }
        }

        public bool OutputFormatXMLDOCXTextOnly
        {
            get
            {
                return this._outputFormatXMLDOCXTextOnly;
            }
            set
            {
                this._outputFormatXMLDOCXTextOnly = value;
            }
        }

        public bool ExportNotEditable
        {
            get
            {
                return this._exportNotEditable;
            }
            set
            {
                this._exportNotEditable = value;
                OnPropertyChanged("ExportNotEditable");
            }
        }

        public bool CreatePDFFile
        {
            get
            {
                return this._createPDFFile;
            }
            set
            {
                this._createPDFFile = value;
                OnPropertyChanged("CreatePDFFile");
            }
        }

        public bool ExportOnlyFromLayerSet
        {
            get
            {
                return this._exportOnlyFromLayerSet;
            }
            set
            {
                this._exportOnlyFromLayerSet = value;
                OnPropertyChanged("ExportOnlyFromLayerSet");
            }
        }

        public bool ExportOnlyFromLayer
        {
            get
            {
                return this._exportOnlyFromLayer;
            }
            set
            {
                this._exportOnlyFromLayer = value;
                OnPropertyChanged("ExportOnlyFromLayer");
            }
        }

        public string LayerName
        {
            get
            {
                return this._layerName;
            }
            set
            {
                this._layerName = value;
                OnPropertyChanged("LayerName");
            }
        }

        public string LayerSetName
        {
            get
            {
                return this._layerSetName;
            }
            set
            {
                this._layerSetName = value;
                OnPropertyChanged("LayerSetName");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<string> LayerSetnames
        {
            get
            {
                return this._layerSetnames;
            }
            set
            {
                this._layerSetnames = value;
                OnPropertyChanged("LayerSetnames");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<string> Layernames
        {
            get
            {
                return this._layernames;
            }
            set
            {
                this._layernames = value;
                OnPropertyChanged("Layernames");
            }
        }

        public bool CreatePDFFileImport
        {
            get
            {
                return this._createPDFFileImport;
            }
            set
            {
                this._createPDFFileImport = value;
                OnPropertyChanged("CreatePDFFileImport");
            }
        }

        public void ResetSettings2Default()
        {
            // Setting the task first switches input to PSD and rescans. The InputFolder assignment
            // that follows then empties the list, unless the folder was already empty.
            SelectedTaskValue = Tellevio.Photoshop.Models.UIValues.TasksSelections.TextExport;
            // ProjectName and ProjectID take their defaults from localized resource strings, so
            // the values depend on the current UI language.
            ProjectName = Tellevio.Photoshop.Language.Resources.Localize_SettingsContainer_MyProject;
            ProjectID = Tellevio.Photoshop.Language.Resources.Localize_SettingsContainer_MyId;
            InputFolder = "";
            InputIncludeSubdirectories = false;
            OutputFolder = "";
            SaveSettingsCreateSubFolders = false;
            PhotoshopVersion = Tellevio.Photoshop.Models.UIValues.PsVersion.PhotoshopVersion210;
            PhothshopOpenTrueAfterExport = false;
            OutputFormatXMLDOCX = false;
            OutputFormatXML = false;
            // This leaves text-only as the single active output format, which differs from the
            // constructor's XML plus DOCX default.
            OutputFormatXMLDOCXTextOnly = true;
            ExportNotEditable = true;
            CreatePDFFile = false;
            ExportOnlyFromLayerSet = false;
            ExportOnlyFromLayer = false;
            CreatePDFFileImport = false;
            ChangeFontSizeWhenImporting = false;
            ChangeParagraphOrPointText = true;
            CheckOverflowAfterImport = true;
            PseudoTranslateOnImport = false;
            PseudoTranslateExtraPercent = 25;
            UseFontMappingOnImport = false;
            // Clear keeps the same collection object, so anything holding it sees it emptied. The
            // ?. skips the call if the collection was replaced with null.
            FontMappings?.Clear();
            // LanguageFolders, Files, SortFramesMode, LayerName, LayerSetName, Layernames,
            // LayerSetnames, Outputformat, SoftwareCodeakaHID and DeactivationCode keep their
            // values through the reset.
            TextLanguageOnImport = string.Empty;
        }

        public string SoftwareCodeakaHID
        {
            get
            {
                return this._softwareCodeakaHID;
            }
            set
            {
                this._softwareCodeakaHID = value;
                OnPropertyChanged("SoftwareCodeakaHID");
            }
        }

        public string DeactivationCode
        {
            get
            {
                return this._deactivationCode;
            }
            set
            {
                // Notifies only when the code actually changes; assigning the same string again is
                // silent.
                if ((this._deactivationCode != value))
                {
                    this._deactivationCode = value;
                    OnPropertyChanged("DeactivationCode");
                }
            }
        }

        /// <summary>
        /// Runs once, before the first use of any static member or the first instance, so Instance
        /// and the static properties always see these initial values.
        /// </summary>
        static SettingsContainer() {
            // The logger is named after the declaring type, found through reflection on the
            // running method.
            log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            // Builds the initial Assemblyname from the localized application title, a space, and
            // the ProductVersion stored in the entry assembly file's version resource.
            assemblyName = (Tellevio.Photoshop.Language.Resources.General_ApplicationTitle + (" " + System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location).ProductVersion.ToString()));
            activationMail = Tellevio.Photoshop.Language.Resources.General_EMailAddress;
            _hostName = "dormevel";
            applicationName = "STC4Photoshop2022";
            _registryPathForLanguageSettings = "Software\\dormevel\\ElroTia";
        }
    }
}

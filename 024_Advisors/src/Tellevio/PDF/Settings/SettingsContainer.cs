/*
 * Holds the application's settings as one shared, bindable object: a lazily created singleton
 * whose setters mostly raise PropertyChanged so views can bind to them. Static members build the
 * config folder, config file name and registry path from two short name constants and the
 * assemblies' versions. Whenever the task, input folder, input filter or subdirectory flag
 * changes, SetFilesToProcess scans the input folder again and replaces FilesToProcess.
 * EnsureOcrLanguagePackagesInitialized reconciles the OCR package list with the .traineddata files
 * on disk. ResetSettings2Default puts most properties back to fixed defaults through their
 * setters, firing their notifications and rescans along the way.
 */
using System;
using log4net;
using System.Linq;
using System.Reflection;
using Tellevio.PDF.Models;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Tellevio.Base.Settings;
using System.Security.Cryptography;
using Tellevio.PDF.Models.UIValues;
using System.ComponentModel;

namespace Tellevio.PDF.Settings
{
    /// <summary>
    /// Single shared settings object. Only the private constructor creates one, and it is reached
    /// through Instance or replaced through SetInstance. Most setters raise PropertyChanged with
    /// the property's name passed as a string.
    /// </summary>
    public class SettingsContainer : SettingsContainerBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The logger is named after the declaring type found by reflection,
        /// Tellevio.PDF.Settings.SettingsContainer.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Evaluated once, when the type initializes. It joins the localized title and the entry
        /// assembly's product version with a space, reading the version from that assembly's file
        /// on disk. GetEntryAssembly returns the assembly that started the process, so the version
        /// shown is the executable's rather than this library's.
        /// </summary>
        public static string Assemblyname { get; set; } = Language.Resources.General_ApplicationTitle + " " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion.ToString();
        public static string ActivationMail { get; set; } = Language.Resources.General_EMailAddress;

        /// <summary>
        /// ShortCompanyFolderName and ShortAppName feed the four static values below, which are
        /// computed once during type initialization. Assigning new names later does not change
        /// General_ConfigFileName, RegistryPathForLanguageSettings, configpath or configfilename.
        /// </summary>
        public static string ShortCompanyFolderName { get; set; } = "dormevel";
        public static string ShortAppName { get; set; } = "HopalysPDF";

        /// <summary>
        /// Static initializers run in textual order, so this line and the paths below must stay
        /// after the two name properties; placed above them, they would read null.
        /// </summary>
        public static string General_ConfigFileName { get; set; } = SettingsContainer.ShortAppName + "-Config";
        /// <summary>
        /// Only the sub-key path under Software is built here; it holds no hive name such as
        /// HKEY_CURRENT_USER.
        /// </summary>
        public static string RegistryPathForLanguageSettings { get; set; } = @"Software\" + ShortCompanyFolderName + @"\" + ShortAppName;

        /// <summary>
        /// Machine-wide data folder (CommonApplicationData, for example C:\ProgramData on Windows)
        /// joined with the company folder, the app folder and a config sub-folder. Only the string
        /// is built here; nothing is created on disk.
        /// </summary>
        public static string configpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ShortCompanyFolderName, ShortAppName, "config");
        public static string configfilename = General_ConfigFileName + Assembly.GetExecutingAssembly().GetName().Version?.ToString() + ".xml";

        #region Singleton 
        /// <summary>
        /// Null until the first Instance read or a SetInstance call.
        /// </summary>
        private static SettingsContainer m_instance;

        /// <summary>
        /// Private, so outside code obtains the object only through Instance or hands one to
        /// SetInstance. Values are assigned through the setters, so notifications fire, though no
        /// handler can be attached yet.
        /// </summary>
        private SettingsContainer()
        {
            // These defaults are kept apart from ResetSettings2Default. The classification
            // thresholds match, but MaxParallelOcrFiles starts at 3 here while the reset sets it
            // to 2.
            MaxParallelOcrFiles = 3;

            PDFVersion = PDFVersion.Version1_7;

            // The setter only stores this path; the directory is created on the first read of
            // OCRLanguageFolder.
            OCRLanguageFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ShortCompanyFolderName, ShortAppName, "ocrLanguages");

            ImageTextProbabilityThreshold = 0.6;

            // 4,0
            ImageWideAspectRatio = 4.0;

            // 1.5
            ImageDocumentAspectRatio = 1.5;

            // 800.000 px²
            LargeImageArea = 800000.0;

            // 15000 px²
            SmallImageArea = 15000.0;

            // 0,7
            FullPageCoverageThreshold = 0.7;

            // 0.4
            LargeCoverageThreshold = 0.4;

            OutputFormatPDF2DOCXWithLayout = true;

            // Assigning PDF through the property triggers a rescan only if PDF differs from the
            // field's default enum value. With no input folder yet, that rescan just produces an
            // empty list, which the next line replaces anyway.
            InputExtensions = ImportFileTypes.PDF;
            FilesToProcess = new ObservableCollection<InputSelectedFileModel>();

            // Both collections start empty rather than null because ResetSettings2Default calls
            // Clear on both of them.
            LanguageFolders = new ObservableCollection<LanguageFoldersforGrid>();
            OCRLanguagePackages = new ObservableCollection<OCRLanguagePackagesforGriD>();
        }

        /// <summary>
        /// Creates the default object on the first read and returns that same object afterwards,
        /// until SetInstance swaps it.
        /// </summary>
        public static SettingsContainer Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new SettingsContainer();

                return m_instance;
            }
        }

        /// <summary>
        /// An explicit static constructor, even an empty one, keeps the type from being marked
        /// beforefieldinit. The static initializers above therefore run exactly when the type is
        /// first used, not at a time the runtime chooses.
        /// </summary>
        static SettingsContainer()
        {

        }

        /// <summary>
        /// Replaces the shared object, so every later Instance read returns the given one. Code
        /// still holding the old object, or subscribed to its PropertyChanged, keeps working with
        /// the old one. Passing null makes the next Instance read build a fresh default object.
        /// </summary>
        public static void SetInstance(SettingsContainer settings)
        {
            m_instance = settings;
        }
        #endregion

        #region Selections
        private TasksSelections _selectedTaskValue;

        public TasksSelections SelectedTaskValue
        {
            get { return this._selectedTaskValue; }
            set
            {
                this._selectedTaskValue = value;
                // Notifies before anything else changes, so a SelectedTaskValue handler still sees
                // the previous task's input filter and file list.
                OnPropertyChanged("SelectedTaskValue");

                // The task chooses the input filter. The six PDF-based tasks, including
                // Deactivated, select PDF files, Convert2PDF selects images and documents, and any
                // other task leaves InputExtensions as it was.
                if (value == TasksSelections.PDF2DOCXWithLayout || value == TasksSelections.PDF2DOCXviaOCR
                    || value == TasksSelections.PDF2PDFA || value == TasksSelections.Deactivated
                    || value == TasksSelections.PDF2PDF || value == TasksSelections.PDFAnalyse)
                    InputExtensions = ImportFileTypes.PDF;
                else if (value == TasksSelections.Convert2PDF)
                    InputExtensions = ImportFileTypes.ImagesAndDocuments;

                // Runs even when InputExtensions did not change, because that setter rescans only
                // on a real change. When the filter did change, the folder is scanned there and
                // then scanned again here.
                SetFilesToProcess();
            }
        }
        #endregion
        #region Input
        private string _inputFolder;

        public string InputFolder
        {
            get { return this._inputFolder; }
            set
            {
                // Assigning the same folder again neither notifies nor rescans. The comparison is
                // ordinal and case-sensitive, so C:\Data followed by c:\data counts as a change
                // and triggers a rescan.
                if (this._inputFolder != value)
                {
                    this._inputFolder = value;
                    // The InputFolder notification fires before the rescan, so its handlers still
                    // see the old list; the FilesToProcess notification after the rescan announces
                    // the new one.
                    OnPropertyChanged("InputFolder");
                    SetFilesToProcess();
                    OnPropertyChanged("FilesToProcess");
                }
            }
        }

        /// <summary>
        /// Selects which file types SetFilesToProcess lists. Only PDF, ImagesAndDocuments, Images
        /// and Documents produce entries; any other value leaves the list empty.
        /// </summary>
        private ImportFileTypes _inputExtentions;

        public ImportFileTypes InputExtensions
        {
            get { return this._inputExtentions; }
            set
            {
                // Only a real change of filter notifies and rescans; setting the current filter
                // again does nothing.
                if (this._inputExtentions != value)
                {
                    this._inputExtentions = value;
                    OnPropertyChanged("InputExtensions");
                    SetFilesToProcess();
                    OnPropertyChanged("FilesToProcess");
                }
            }
        }

        private OutputFileTypes _outputFormat;

        public OutputFileTypes OutputExtensions
        {
            get { return this._outputFormat; }
            set
            {
                // Changing the output type notifies only; it never triggers a rescan of the input
                // folder.
                if (this._outputFormat != value)
                {
                    this._outputFormat = value;
                    OnPropertyChanged("OutputExtensions");
                }
            }
        }

        private bool _inputIncludeSubdirectories;

        public bool InputIncludeSubdirectories
        {
            get { return this._inputIncludeSubdirectories; }
            set
            {
                // Combined with a drive-root InputFolder, turning this on makes SetFilesToProcess
                // return an empty list (see PathIsRoot).
                if (this._inputIncludeSubdirectories != value)
                {
                    this._inputIncludeSubdirectories = value;
                    OnPropertyChanged("InputIncludeSubdirectories");
                    SetFilesToProcess();
                    OnPropertyChanged("FilesToProcess");
                }
            }
        }

        /// <summary>
        /// NonSerialized keeps the scanned list out of runtime serialization and XmlIgnore keeps it
        /// out of XmlSerializer output. The list is rebuilt from the input settings whenever their
        /// setters run.
        /// </summary>
        [NonSerialized]
        ObservableCollection<InputSelectedFileModel> _FilesToProcess;

        [System.Xml.Serialization.XmlIgnore]
        public ObservableCollection<InputSelectedFileModel> FilesToProcess
        {
            get { return _FilesToProcess; }
            // Replacing the collection raises a change for the property itself. SetFilesToProcess
            // always assigns a new collection, so views must follow the property rather than hold
            // on to an old collection object.
            set { _FilesToProcess = value; OnPropertyChanged("FilesToProcess"); }
        }

        /// <summary>
        /// Returns true only for a two-character drive spec such as C: or a three-character one
        /// such as d:\, whose first character is an ASCII letter. C:/, a UNC share and longer paths
        /// such as C:\Data all return false.
        /// </summary>
        private bool PathIsRoot(string path)
        {
            try
            {
                if (path.Length == 2)
                {
                    // The character is compared by its UTF-16 code, so only the ranges 65 to 90 (A
                    // to Z) and 97 to 122 (a to z) qualify; a non-ASCII letter fails and the path
                    // is not treated as a root.
                    int c = path[0];
                    if (path[1] == ':' && ((c >= 65 && c <= 90) || (c >= 97 && c <= 122)))
                        return true;
                }
                else if (path.Length == 3)
                {
                    int c = path[0];
                    if (path[1] == ':' && path[2] == '\\' && ((c >= 65 && c <= 90) || (c >= 97 && c <= 122)))
                            return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, such as the NullReferenceException a null path raises on Length,
                // is logged and answered with true, so the caller then treats the path as a drive
                // root.
                Log.Error("Error when typing drive: " + ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Rebuilds FilesToProcess from scratch with a new collection, so earlier selections on the
        /// old entries are discarded. An unusable folder leaves the list empty.
        /// </summary>
        public void SetFilesToProcess()
        {
            try
            {
                FilesToProcess = new ObservableCollection<InputSelectedFileModel>();

                // A null, blank or non-existent folder stops here, leaving the empty list already
                // assigned.
                if (!string.IsNullOrWhiteSpace(InputFolder) && Directory.Exists(InputFolder))
                {
                    // A drive root is never scanned recursively. For C: or C:\ with subdirectories
                    // turned on, the list stays empty; with subdirectories off, the root's own
                    // files are listed.
                    if (PathIsRoot(InputFolder) && InputIncludeSubdirectories)
                        return;

                    if (InputExtensions == ImportFileTypes.PDF)
                    {
                        var options = new EnumerationOptions();
                        // IgnoreInaccessible skips entries that deny access instead of throwing
                        // mid-scan. The *.pdf pattern follows the platform's default casing, so
                        // a.PDF matches on Windows but not on a case-sensitive file system.
                        options.IgnoreInaccessible = true;
                        options.RecurseSubdirectories = InputIncludeSubdirectories;
                        // Entries are added while the folder is still being enumerated, so an
                        // exception part-way through leaves the files found so far in the list.
                        foreach (var file in Directory.EnumerateFiles(InputFolder, "*.pdf", options))
                        {
                            // Each new entry starts selected, so every file listed here counts as
                            // chosen until something clears Selected.
                            FilesToProcess.Add(new InputSelectedFileModel
                            {
                                FilePath = file,
                                Selected = true,
                            });
                        }
                    }
                    if (InputExtensions == ImportFileTypes.ImagesAndDocuments)
                    {
                        // Only the last extension counts, and case is ignored. scan.TIFF and
                        // memo.DOCX match, while scan.tif and notes.docx.bak do not, because
                        // Path.GetExtension returns .tif and .bak for them.
                        string[] extensions = { ".jpg", ".jpeg", ".gif", ".tiff", ".png", ".docx", ".rtf" };
                        // ToList finishes the whole enumeration before any entry is added, so an
                        // error while enumerating leaves this branch with no entries at all.
                        Directory.EnumerateFiles(InputFolder, "*.*", new EnumerationOptions() { IgnoreInaccessible = true, RecurseSubdirectories = InputIncludeSubdirectories })
                            .Where(s => extensions.Any(ext => string.Equals(ext, Path.GetExtension(s), StringComparison.OrdinalIgnoreCase)))
                            .ToList()
                            .ForEach(file =>
                            {
                                FilesToProcess.Add(new InputSelectedFileModel
                                {
                                    FilePath = file,
                                    Selected = true,
                                });
                            });
                    }

                    // The four checks are independent ifs, but since each compares the filter for
                    // equality, at most one branch runs for any value.
                    if (InputExtensions == ImportFileTypes.Images)
                    {
                        string[] extensions = { ".jpg", ".jpeg", ".gif", ".tiff", ".png" };
                        Directory.EnumerateFiles(InputFolder, "*.*", new EnumerationOptions() { IgnoreInaccessible = true, RecurseSubdirectories = InputIncludeSubdirectories })
                            .Where(s => extensions.Any(ext => string.Equals(ext, Path.GetExtension(s), StringComparison.OrdinalIgnoreCase)))
                            .ToList()
                            .ForEach(file =>
                            {
                                FilesToProcess.Add(new InputSelectedFileModel
                                {
                                    FilePath = file,
                                    Selected = true,
                                });
                            });
                    }
                    if (InputExtensions == ImportFileTypes.Documents)
                    {
                        string[] extensions = { ".docx", ".rtf" };
                        Directory.EnumerateFiles(InputFolder, "*.*", new EnumerationOptions() { IgnoreInaccessible = true, RecurseSubdirectories = InputIncludeSubdirectories })
                            .Where(s => extensions.Any(ext => string.Equals(ext, Path.GetExtension(s), StringComparison.OrdinalIgnoreCase)))
                            .ToList()
                            .ForEach(file =>
                            {
                                FilesToProcess.Add(new InputSelectedFileModel
                                {                                        
                                    FilePath = file,
                                    Selected = true,
                                });
                            }
                        );
                    }

                    // Every listed entry gets DependingFilesExist set to true; no further check is
                    // made here.
                    foreach (var f in FilesToProcess)
                    {
                        f.DependingFilesExist = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error listing files: " + ex.Message);
            }
        }
        #endregion
        #region Output    
        private string _outputFolder;

        public string OutputFolder
        {
            get { return this._outputFolder; }
            set
            {
                // Only a real change notifies; unlike InputFolder, changing this starts no scan.
                if (this._outputFolder != value)
                {
                    this._outputFolder = value;
                    OnPropertyChanged("OutputFolder");
                }
            }
        }
        #endregion
        #region OCRLanguages
        ObservableCollection<LanguageFoldersforGrid> _LanguageFolders;
        public ObservableCollection<LanguageFoldersforGrid> LanguageFolders
        {
            get { return _LanguageFolders; }
            set { _LanguageFolders = value; OnPropertyChanged("LanguageFolders"); }
        }
        #endregion
        #region Output Specific
        /// <summary>
        /// A plain list with no change notification, unlike the observable collections in this
        /// class.
        /// </summary>
        public List<string> Files { get; set; }
        #endregion
        #region PDF2DOCXwithLayout
        private bool _outputFormatPDF2DOCXWithLayout;

        /// <summary>
        /// This flag and the next two store their value without raising PropertyChanged, so a bound
        /// view does not refresh when code changes them.
        /// </summary>
        public bool OutputFormatPDF2DOCXWithLayout
        {
            get { return this._outputFormatPDF2DOCXWithLayout; }
            set
            {
                this._outputFormatPDF2DOCXWithLayout = value;
            }
        }
        #endregion
        #region PDF2DOCXviaOCR
        private bool _outputFormatPDF2DOCXviaOCR;

        public bool OutputFormatPDF2DOCXviaOCR
        {
            get { return this._outputFormatPDF2DOCXviaOCR; }
            set
            {
                this._outputFormatPDF2DOCXviaOCR = value;
            }
        }

        private bool _outputFormatPDF2XML;

        public bool OutputFormatPDF2XML
        {
            get { return this._outputFormatPDF2XML; }
            set
            {
                this._outputFormatPDF2XML = value;
            }
        }
        #endregion
        #region PDF2Office
        private bool _createPDFFile;

        public bool CreatePDFFile
        {
            get { return this._createPDFFile; }
            set
            {
                this._createPDFFile = value;
                OnPropertyChanged("CreatePDFFile");
            }
        }
        #endregion
        #region ScanOCR
        private bool _scanImagesOCR;

        public bool ScanImagesOCR
        {
            get { return this._scanImagesOCR; }
            set { this._scanImagesOCR = value; OnPropertyChanged("ScanImagesOCR"); }
        }

        private bool _copyImages = false;

        public bool CopyImagesToFolder
        {
            get { return this._copyImages; }
            set { this._copyImages = value; OnPropertyChanged("CopyImagesToFolder"); }
        }

        private string _imageFolderName;

        public string ImageFolderName
        {
            get { return this._imageFolderName; }
            set { this._imageFolderName = value; OnPropertyChanged("ImageFolderName"); }
        }

        private bool _removeImagesFromDOCX;

        public bool RemoveImagesFromDOCX
        {
            get { return this._removeImagesFromDOCX; }
            set { this._removeImagesFromDOCX = value; OnPropertyChanged("RemoveImagesFromDOCX"); }
        }
        #endregion
        #region Office2Office
        private bool _exportCommentsOption;

        public bool ExportCommentsOption
        {
            get { return this._exportCommentsOption; }
            set { this._exportCommentsOption = value; OnPropertyChanged("ExportCommentsOption"); }
        }

        private bool _changeFontsSmallerThan;
        public bool ChangeFontsSmallerThan
        {
            get { return this._changeFontsSmallerThan; }
            set { this._changeFontsSmallerThan = value; OnPropertyChanged("ChangeFontsSmallerThan"); }
        }
        #endregion
        #region Office2OfficeFontsSettings
        private int _originalFontSize;

        public int OriginalFontSize
        {
            get { return this._originalFontSize; }
            set
            {
                this._originalFontSize = value;
                OnPropertyChanged("OriginalFontSize");
            }
        }

        private int _maxParallelOcrFiles;

        public int MaxParallelOcrFiles
        {
            get { return this._maxParallelOcrFiles; }
            set
            {
                // Values below 1 are raised to 1, so 0 or -3 both store 1; there is no upper
                // limit.
                this._maxParallelOcrFiles = value < 1 ? 1 : value;
                OnPropertyChanged("MaxParallelOcrFiles");
            }
        }

        private int _newFontSize;

        public int NewFontSize
        {
            get { return this._newFontSize; }
            set
            {
                this._newFontSize = value;
                OnPropertyChanged("NewFontSize");
            }
        }
        #endregion
        #region Office2PDFs
        private int _maximalPagesPerPagePDF;

        public int MaximalPagesPerPagePDF
        {
            get { return this._maximalPagesPerPagePDF; }
            set
            {
                this._maximalPagesPerPagePDF = value;
                OnPropertyChanged("MaximalPagesPerPagePDF");
            }
        }
        #endregion
        #region PDFsActions
        private bool _applyPDFActions;

        public bool ApplyPDFActions
        {
            get { return this._applyPDFActions; }
            set { this._applyPDFActions = value; OnPropertyChanged("ApplyPDFActions"); }
        }

        private bool _joinPDFfiles;

        public bool JoinPDFfiles
        {
            get { return this._joinPDFfiles; }
            set { this._joinPDFfiles = value; OnPropertyChanged("JoinPDFfiles"); }
        }

        private bool _applyPDFActions1;

        public bool ApplyPDFActions1
        {
            get { return this._applyPDFActions1; }
            set { this._applyPDFActions1 = value; OnPropertyChanged("ApplyPDFActions1"); }
        }

        private bool _applyPDFActions2;

        public bool ApplyPDFActions2
        {
            get { return this._applyPDFActions2; }
            set { this._applyPDFActions2 = value; OnPropertyChanged("ApplyPDFActions2"); }
        }

        private bool _convertToJpg;

        public bool ConvertToJpg
        {
            get { return this._convertToJpg; }
            set { this._convertToJpg = value; OnPropertyChanged("ConvertToJpg"); }
        }

        private bool _convertToTiff;

        public bool ConvertToTiff
        {
            get { return this._convertToTiff; }
            set { this._convertToTiff = value; OnPropertyChanged("ConvertToTiff"); }
        }

        private bool _convertToGif;

        public bool ConvertToGif
        {
            get { return this._convertToGif; }
            set { this._convertToGif = value; OnPropertyChanged("ConvertToGif"); }
        }

        private bool _convertToPng;

        public bool ConvertToPng
        {
            get { return this._convertToPng; }
            set { this._convertToPng = value; OnPropertyChanged("ConvertToPng"); }
        }

        private bool _convertToMultiTiff;

        public bool ConvertToMultiTiff
        {
            get { return this._convertToMultiTiff; }
            set { this._convertToMultiTiff = value; OnPropertyChanged("ConvertToMultiTiff"); }
        }

        private int _maximalNumberOfPages;

        public int MaximalNumberOfPages
        {
            get { return this._maximalNumberOfPages; }
            set { this._maximalNumberOfPages = value; OnPropertyChanged("MaximalNumberOfPages"); }
        }
        #endregion

        /// <summary>
        /// Reconciles OCRLanguagePackages with the .traineddata files in OCRLanguageFolder. Stale
        /// entries are dropped, the remaining ones get full paths, and files found on disk but not
        /// yet listed are appended. Any exception, including one from reading OCRLanguageFolder, is
        /// logged and swallowed, leaving the list however far the work got.
        /// </summary>
        public void EnsureOcrLanguagePackagesInitialized()
        {
            try
            {
                // Reading the property creates the folder when it is missing and rethrows if it
                // cannot, which sends control straight to the catch below.
                string ocrFolder = OCRLanguageFolder;

                if (OCRLanguagePackages == null)
                    OCRLanguagePackages = new ObservableCollection<OCRLanguagePackagesforGriD>();

                if (!Directory.Exists(ocrFolder))
                    Directory.CreateDirectory(ocrFolder);

                // Taken before cleanup, and it counts every entry whether active or not. An
                // initially non-empty list therefore means no new file is activated later, even if
                // step 1 removes every old entry.
                bool hasAnyActive = OCRLanguagePackages.Any();

                // 1) Normalize existing entries (MUST be possible to update the list)
                foreach (var pkg in OCRLanguagePackages.ToList())
                {
                    string normalized = NormalizeOcrLanguagePath(ocrFolder, pkg.OCRLanguageName);
                    // The suffix test fails only for a rooted path that exists but has another
                    // extension: D:\old\deu.bak comes back unchanged from NormalizeOcrLanguagePath
                    // and is removed here. Entries whose file is missing are removed as well.
                    if (string.IsNullOrWhiteSpace(normalized)
                        || !normalized.EndsWith(".traineddata", StringComparison.OrdinalIgnoreCase)
                        || !File.Exists(normalized))
                    {
                        OCRLanguagePackages.Remove(pkg);
                        continue;
                    }

                    // Rewrites the entry in place, so a stored name eng becomes the OCR folder
                    // path plus eng.traineddata. Two entries that normalize to the same path are
                    // not merged here; both stay.
                    pkg.OCRLanguageName = normalized;
                }

                // 2) Add missing entries from disk
                var known = new HashSet<string>(
                    OCRLanguagePackages
                        .Where(x => !string.IsNullOrWhiteSpace(x.OCRLanguageName))
                        .Select(x => x.OCRLanguageName),
                    StringComparer.OrdinalIgnoreCase);

                // Files come back as the OCR folder joined with the file name, the same form
                // NormalizeOcrLanguagePath builds for relative names, so the case-insensitive set
                // matches them. New entries are appended in case-insensitive alphabetical order.
                // An entry kept under a rooted path outside the folder never matches a file found
                // here.
                foreach (var path in Directory.EnumerateFiles(ocrFolder, "*.traineddata", SearchOption.TopDirectoryOnly)
                                              .Distinct(StringComparer.OrdinalIgnoreCase)
                                              .OrderBy(p => p, StringComparer.OrdinalIgnoreCase)
                                              .ToList())
                {
                    if (known.Contains(path))
                        continue;

                    // Only eng is switched on, and only when the list was empty before step 1.
                    // With an empty list and the files deu and eng on disk, deu is added inactive
                    // and eng active; with any earlier entry, both would be added inactive.
                    bool isEng = !hasAnyActive && string.Equals(Path.GetFileNameWithoutExtension(path), "eng", StringComparison.OrdinalIgnoreCase);
                    OCRLanguagePackages.Add(new OCRLanguagePackagesforGriD
                    {
                        OCRLanguageName = path,
                        ActivateFolderOCR = isEng,
                        DeleteEntryOCR = false,
                    });
                    // Recording the path keeps it from being appended a second time within this
                    // loop.
                    known.Add(path);
                }

                // Raised even when the collection object is unchanged, so bindings read the
                // property again after the edits.
                OnPropertyChanged("OCRLanguagePackages");
            }
            catch (Exception ex)
            {
                Log.Error("Error initializing OCR language packages.", ex);
            }
        }

        /// <summary>
        /// Turns a stored package name into a full path. Whitespace and then double quotes are
        /// trimmed, a .traineddata suffix is appended when missing, and relative names are placed
        /// in ocrFolder. Null, blank or failing input yields an empty string, which the caller
        /// removes as invalid.
        /// </summary>
        private static string NormalizeOcrLanguagePath(string ocrFolder, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return string.Empty;

            try
            {
                // Whitespace is trimmed before quotes, so a value like " eng" (space inside the
                // quotes) keeps its leading space after the quotes are removed.
                string trimmed = value.Trim().Trim('"');
                // Only the file-name part of a value is used: sub\deu becomes the OCR folder path
                // plus deu.traineddata. A value ending in a separator has no file name and returns
                // empty.
                string fileName = Path.GetFileName(trimmed);
                if (string.IsNullOrWhiteSpace(fileName))
                    return string.Empty;

                if (!fileName.EndsWith(".traineddata", StringComparison.OrdinalIgnoreCase))
                    fileName = fileName + ".traineddata";

                // A relative value always goes to ocrFolder without any existence check; the
                // caller tests existence afterwards.
                if (!Path.IsPathRooted(trimmed))
                    return Path.Combine(ocrFolder, fileName);

                // A rooted path is kept as given only when that exact file exists. If
                // D:\old\fra.traineddata is missing, the result falls back to the OCR folder path
                // plus fra.traineddata.
                if (File.Exists(trimmed))
                    return trimmed;

                return Path.Combine(ocrFolder, fileName);
            }
            catch
            {
                // Any exception from the path APIs becomes an empty result instead of propagating.
                return string.Empty;
            }
        }

        /// <summary>
        /// Resets most settings through their setters, so each raises its own notification and the
        /// file list is rescanned along the way. Left untouched are ActivatePDFSaveSettings,
        /// OutputExtensions, SoftwareCodeakaHID, DeactivationCode, OCRLanguageFolder and the
        /// summary and TextRank values.
        /// </summary>
        public void ResetSettings2Default()
        {
            #region General
            // The task is set first, which selects the PDF filter and rescans. Clearing
            // InputFolder below then rescans again and leaves FilesToProcess empty.
            SelectedTaskValue = TasksSelections.PDF2DOCXviaOCR;
            ProjectName = Language.Resources.Localize_SettingsContainer_MyProject;
            ProjectID = Language.Resources.Localize_SettingsContainer_MyId;
            InputFolder = "";
            InputIncludeSubdirectories = false;
            OutputFolder = "";
            ReportFilePath = "";
            SaveSettingsCreateSubFolders = false;
            #endregion

            #region PDF2Office
            OutputFormatPDF2DOCXWithLayout = true;
            OutputFormatPDF2DOCXviaOCR = false;
            OutputFormatPDF2XML = false;
            #endregion

            #region Office2Office
            CreatePDFFile = false;
            #endregion
            #region Office2PDFs
            DocumentPassword = "";
            PDFVersionChk = false;
            ExportCommentsOption = false;
            ScanImagesOCR = false;
            CopyImagesToFolder = false;
            ImageFolderName = "";
            RemoveImagesFromDOCX = false;
            ChangeFontsSmallerThan = false;
            OriginalFontSize = 0;
            NewFontSize = 0;
            MaxParallelOcrFiles = 2;
            #endregion
            #region Office2Office
            MaximalPagesPerPagePDF = 0;
            #endregion
            #region Office2PDFs
            ApplyPDFActions = false;

            JoinPDFfiles = false;
            ApplyPDFActions1 = false;
            ApplyPDFActions2 = false;

            ConvertToJpg = false;
            ConvertToTiff = false;
            ConvertToGif = false;
            ConvertToPng = false;
            ConvertToMultiTiff = false;

            MaximalNumberOfPages = 0;
            #endregion 
            #region Office2PDFs
            SeparatorForFileName = "";

            ConvertFileToPDFFacturX = false;

            PDFA = false;
            CreateSearchablePdfFile = false;

            RemovePassword = false;
            RemovePasswordValue = "";

            SetPassword = false;
            SetPasswordValue = "";
            #endregion
            #region
            ChangePDFFileInfo = false;
            TitlePDFInfo = "";
            AuthorPDFInfo = "";
            SubjectPDFInfo = "";
            KeywordsPDFInfo = "";
            CopyrightPDFInfo = "";
            #endregion
            #region PDFCompression

            PdfActivateImageQualitySettings = false;

            PDFComprJBIGJPEGImageCompression = false;

            PDFFontOptimization = false;

            PDFComprOptimizeForWebView = false;

            PDFComprAddPrefixToFilename = false;
            PDFComprPrefix = "";
            PDFComprAddPostfixToFilename = false;

            PDFComprPostfix = "";
            PDFComprSavePath = "";
            #endregion
            #region PDF Version and Conformance Level
            PDFVersion = PDFVersion.Version1_7;
            PdfConformanceLevelValue = PdfConformanceLevel.Flat;
            #endregion

            // Low is the default quality level and the other three are cleared; these four setters
            // raise no notification, so bound views are not refreshed by this part of the reset.
            PDFComprImageQualityLow = true;
            PDFComprImageQualityMiddle = false;
            PDFComprImageQualityHigh = false;
            PDFComprImageQualityUserDefined = false;
            UserDefinedDPI = 0;
            PDFComprResolutionDPI = 0;

            #region OCR Options
            OCRRecognizeRemoveLines = false;
            OCRScanBarcodes = false;
            OCRRemoveNoiseFilters = false;
            OCRCorrectSkewedImages = false;
            OCRRecognizeRotations = false;
            OCRUseDictionary = false;
            OCRRecognizeAutomatically = false;
            #endregion
            #region OCR Options Form
            // Both collections are emptied in place rather than replaced, so bound views keep the
            // same object and receive a reset notification. EnsureOcrLanguagePackagesInitialized
            // can refill the package list from disk afterwards.
            OCRLanguagePackages.Clear();
            LanguageFolders.Clear();
            #endregion

            // These values equal the constructor's, so after a reset the classification thresholds
            // match those of a freshly created object.
            ImageTextProbabilityThreshold = 0.6;
            // 4.0;
            ImageWideAspectRatio = 4.0;
            // 1.5;
            ImageDocumentAspectRatio = 1.5;
            // 800.000 px²;
            LargeImageArea = 800000.0;
            // 15.000 px²;
            SmallImageArea = 15000.0;
            // 0.7
            FullPageCoverageThreshold = 0.7;
            // 0.4
            LargeCoverageThreshold = 0.4;
            CopyClassifiedPdfs = false;
        }

        #region SettingsActivation2Pro
        private string _activationCode;

        /// <summary>
        /// Backed by _activationCode. Unlike DeactivationCode, this setter notifies on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public string SoftwareCodeakaHID
        {
            get { return this._activationCode; }
            set { this._activationCode = value; OnPropertyChanged("SoftwareCodeakaHID"); }
        }

        private string _deactivationCode;

        public string DeactivationCode
        {
            get { return this._deactivationCode; }
            set
            {
                // Assigning the current value again raises no notification.
                if (this._deactivationCode != value)
                {
                    this._deactivationCode = value;
                    OnPropertyChanged("DeactivationCode");
                }
            }
        }
        #endregion

        #region PDFInfo
        private string _titlePDFInfo;

        public string TitlePDFInfo
        {
            get { return this._titlePDFInfo; }
            set { this._titlePDFInfo = value; OnPropertyChanged("TitlePDFInfo"); }
        }

        private string _authorPDFInfo;

        public string AuthorPDFInfo
        {
            get { return this._authorPDFInfo; }
            set { this._authorPDFInfo = value; OnPropertyChanged("AuthorPDFInfo"); }
        }

        private string _subjectPDFInfo;

        public string SubjectPDFInfo
        {
            get { return this._subjectPDFInfo; }
            set { this._subjectPDFInfo = value; OnPropertyChanged("SubjectPDFInfo"); }
        }

        private string _keywordsPDFInfo;

        public string KeywordsPDFInfo
        {
            get { return this._keywordsPDFInfo; }
            set { this._keywordsPDFInfo = value; OnPropertyChanged("KeywordsPDFInfo"); }
        }

        private string _copyrightPDFInfo;

        public string CopyrightPDFInfo
        {
            get { return this._copyrightPDFInfo; }
            set { this._copyrightPDFInfo = value; OnPropertyChanged("CopyrightPDFInfo"); }
        }

        private bool _changePDFInfo;

        public bool ChangePDFFileInfo
        {
            get { return this._changePDFInfo; }
            set { this._changePDFInfo = value; OnPropertyChanged("ChangePDFFileInfo"); }
        }
        #endregion

        #region SeparateFilename
        private string _separatorForFileName;

        public string SeparatorForFileName
        {
            get { return this._separatorForFileName; }
            // Null or blank input is stored as an empty string, although the getter returns null
            // until the first assignment.
            set
            {
                string separator = string.Empty;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // The trimmed text is cut at every character that is invalid in file names and
                    // rejoined with underscores: ' a/b ' becomes a_b, and a//b becomes a__b
                    // because the empty piece between the slashes is kept.
                    separator = String.Join("_", value.Trim().Split(System.IO.Path.GetInvalidFileNameChars()));
                }

                // The cleaned value, not the raw input, is compared, so entering ' a/b ' after a_b
                // was stored raises no notification.
                if (this._separatorForFileName == separator)
                    return;

                this._separatorForFileName = separator;
                OnPropertyChanged("SeparatorForFileName");
            }
        }
        #endregion

        #region PDFConversion
        private bool _convertFileToPDFFacturX;

        public bool ConvertFileToPDFFacturX
        {
            get { return this._convertFileToPDFFacturX; }
            set { this._convertFileToPDFFacturX = value; OnPropertyChanged("ConvertFileToPDFFacturX"); }
        }

        private bool _pdfA;

        public bool PDFA
        {
            get { return this._pdfA; }
            set { this._pdfA = value; OnPropertyChanged("PDFA"); }
        }

        private bool _createSearchablePdfFile;

        public bool CreateSearchablePdfFile
        {
            get { return this._createSearchablePdfFile; }
            set { this._createSearchablePdfFile = value; OnPropertyChanged("CreateSearchablePdfFile"); }
        }
        #endregion

        #region PDFPassword
        private bool _removePassword;

        public bool RemovePassword
        {
            get { return this._removePassword; }
            set { this._removePassword = value; OnPropertyChanged("RemovePassword"); }
        }

        private string _removePasswordValue;

        public string RemovePasswordValue
        {
            get { return this._removePasswordValue; }
            set { this._removePasswordValue = value; OnPropertyChanged("RemovePasswordValue"); }
        }

        private bool _setPassword;

        public bool SetPassword
        {
            get { return this._setPassword; }
            set { this._setPassword = value; OnPropertyChanged("SetPassword"); }
        }

        private string _setPasswordValue;

        public string SetPasswordValue
        {
            get { return this._setPasswordValue; }
            set { this._setPasswordValue = value; OnPropertyChanged("SetPasswordValue"); }
        }
        #endregion

        #region PDFCompression
        private bool _activatePDFSaveSettings;

        public bool ActivatePDFSaveSettings
        {
            get { return this._activatePDFSaveSettings; }
            set { this._activatePDFSaveSettings = value; OnPropertyChanged("ActivatePDFSaveSettings"); }
        }

        private bool _pdfActivateImageQualitySettings;

        public bool PdfActivateImageQualitySettings
        {
            get { return this._pdfActivateImageQualitySettings; }
            set { this._pdfActivateImageQualitySettings = value; OnPropertyChanged("PdfActivateImageQualitySettings"); }
        }

        private bool _pdfComprJBIGJPEGImageCompression;

        public bool PDFComprJBIGJPEGImageCompression
        {
            get { return this._pdfComprJBIGJPEGImageCompression; }
            set { this._pdfComprJBIGJPEGImageCompression = value; OnPropertyChanged("PDFComprJBIGJPEGImageCompression"); }
        }

        private bool _pdfFontOptimization;

        public bool PDFFontOptimization
        {
            get { return this._pdfFontOptimization; }
            set { this._pdfFontOptimization = value; OnPropertyChanged("PDFFontOptimization"); }
        }

        private bool _pdfComprOptimizeForWebView;

        public bool PDFComprOptimizeForWebView
        {
            get { return this._pdfComprOptimizeForWebView; }
            set { this._pdfComprOptimizeForWebView = value; OnPropertyChanged("PDFComprOptimizeForWebView"); }
        }

        private bool _pdfComprAddPrefixToFilename;

        public bool PDFComprAddPrefixToFilename
        {
            get { return this._pdfComprAddPrefixToFilename; }
            set { this._pdfComprAddPrefixToFilename = value; OnPropertyChanged("PDFComprAddPrefixToFilename"); }
        }

        private string _pdfComprPrefix;

        public string PDFComprPrefix
        {
            get { return this._pdfComprPrefix; }
            set
            {
                string prefix = string.Empty;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // Cleaned the same way as SeparatorForFileName; on Windows, where the colon is
                    // invalid in file names, v1: becomes v1_.
                    prefix = String.Join("_", value.Trim().Split(System.IO.Path.GetInvalidFileNameChars()));
                }

                if (this._pdfComprPrefix == prefix)
                    return;

                this._pdfComprPrefix = prefix;
                OnPropertyChanged("PDFComprPrefix");
            }
        }

        private bool _pdfComprAddPostfixToFilename;

        public bool PDFComprAddPostfixToFilename
        {
            get { return this._pdfComprAddPostfixToFilename; }
            set { this._pdfComprAddPostfixToFilename = value; OnPropertyChanged("PDFComprAddPostfixToFilename"); }
        }

        private string _pdfComprPostfix;

        public string PDFComprPostfix
        {
            get { return this._pdfComprPostfix; }
            set
            {
                string postfix = string.Empty;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    postfix = String.Join("_", value.Trim().Split(System.IO.Path.GetInvalidFileNameChars()));
                }

                // As with the prefix, the comparison uses the cleaned text, so assigning ' x '
                // when x is stored changes nothing and raises no notification.
                if (this._pdfComprPostfix == postfix)
                    return;

                this._pdfComprPostfix = postfix;
                OnPropertyChanged("PDFComprPostfix");
            }
        }

        private string _pdfComprSavePath;

        public string PDFComprSavePath
        {
            get { return this._pdfComprSavePath; }
            set { this._pdfComprSavePath = value; OnPropertyChanged("PDFComprSavePath"); }
        }
        #endregion

        #region PDFVersionAndConformance
        private bool _pdfVersionChk;

        public bool PDFVersionChk
        {
            get { return this._pdfVersionChk; }
            set { this._pdfVersionChk = value; OnPropertyChanged("PDFVersionChk"); }
        }

        private PDFVersion _pdfVersion;

        public PDFVersion PDFVersion
        {
            get { return this._pdfVersion; }
            set { this._pdfVersion = value; OnPropertyChanged("PDFVersion"); }
        }

        private PdfConformanceLevel _pdfConformanceLevel;

        public PdfConformanceLevel PdfConformanceLevelValue
        {
            get { return this._pdfConformanceLevel; }
            set { this._pdfConformanceLevel = value; OnPropertyChanged("PdfConformanceLevelValue"); }
        }
        #endregion

        #region Image Quality
        private bool _imageQualityLow;
        private bool _imageQualityMiddle;
        private bool _imageQualityHigh;
        private bool _imageQualityUserDefined;

        /// <summary>
        /// The four quality flags raise no PropertyChanged, and nothing in their setters keeps them
        /// mutually exclusive; setting one true leaves the others as they were.
        /// </summary>
        public bool PDFComprImageQualityLow
        {
            get { return this._imageQualityLow; }
            set
            {
                this._imageQualityLow = value;
            }
        }

        public bool PDFComprImageQualityMiddle
        {
            get { return this._imageQualityMiddle; }
            set
            {
                this._imageQualityMiddle = value;
            }
        }

        public bool PDFComprImageQualityHigh
        {
            get { return this._imageQualityHigh; }
            set
            {
                this._imageQualityHigh = value;
            }
        }

        public bool PDFComprImageQualityUserDefined
        {
            get { return this._imageQualityUserDefined; }
            set
            {
                this._imageQualityUserDefined = value;
            }
        }

        private int _userDefinedDPI;

        public int UserDefinedDPI
        {
            get { return this._userDefinedDPI; }
            set { this._userDefinedDPI = value; OnPropertyChanged("UserDefinedDPI"); }
        }

        private int _pdfComprResolutionDPI;

        public int PDFComprResolutionDPI
        {
            get { return this._pdfComprResolutionDPI; }
            set { this._pdfComprResolutionDPI = value; OnPropertyChanged("PDFComprResolutionDPI"); }
        }
        #endregion

        #region OCR Options
        private bool _ocrRecognizeRemoveLines;

        public bool OCRRecognizeRemoveLines
        {
            get { return this._ocrRecognizeRemoveLines; }
            set { this._ocrRecognizeRemoveLines = value; OnPropertyChanged("OCRRecognizeRemoveLines"); }
        }

        private bool _ocrRecognizeScanningBarcodes;

        public bool OCRScanBarcodes
        {
            get { return this._ocrRecognizeScanningBarcodes; }
            set { this._ocrRecognizeScanningBarcodes = value; OnPropertyChanged("OCRScanBarcodes"); }
        }

        private bool _ocrRecognizeRemoveNoiseFilters;

        public bool OCRRemoveNoiseFilters
        {
            get { return this._ocrRecognizeRemoveNoiseFilters; }
            set { this._ocrRecognizeRemoveNoiseFilters = value; OnPropertyChanged("OCRRemoveNoiseFilters"); }
        }

        private bool _ocrRecognizeCorrectSkewedImages;

        public bool OCRCorrectSkewedImages
        {
            get { return this._ocrRecognizeCorrectSkewedImages; }
            set { this._ocrRecognizeCorrectSkewedImages = value; OnPropertyChanged("OCRCorrectSkewedImages"); }
        }

        private bool _ocrRecognizeRotations;

        public bool OCRRecognizeRotations
        {
            get { return this._ocrRecognizeRotations; }
            set { this._ocrRecognizeRotations = value; OnPropertyChanged("OCRRecognizeRotations"); }
        }

        private bool _ocrUseDictionary;

        public bool OCRUseDictionary
        {
            get { return this._ocrUseDictionary; }
            set { this._ocrUseDictionary = value; OnPropertyChanged("OCRUseDictionary"); }
        }

        private bool _ocrRecognizeAutomatically;

        public bool OCRRecognizeAutomatically
        {
            get { return this._ocrRecognizeAutomatically; }
            set { this._ocrRecognizeAutomatically = value; OnPropertyChanged("OCRRecognizeAutomatically"); }
        }

        /// <summary>
        /// Holds one entry per OCR package. After EnsureOcrLanguagePackagesInitialized has run,
        /// each entry's OCRLanguageName carries a full path.
        /// </summary>
        ObservableCollection<OCRLanguagePackagesforGriD> _OCRLanguagePackages;
        public ObservableCollection<OCRLanguagePackagesforGriD> OCRLanguagePackages
        {
            get { return _OCRLanguagePackages; }
            set { _OCRLanguagePackages = value; OnPropertyChanged("OCRLanguagePackages"); }
        }
        private string _ocrLanguageFolder;

        public string OCRLanguageFolder
        {
            get
            {
                // Every read checks the disk and creates the folder when it is missing. If
                // creation fails, including for a null path, the error is logged and rethrown, so
                // code reading this property must expect exceptions.
                if (!Directory.Exists(_ocrLanguageFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(_ocrLanguageFolder);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Cannot create OCR language folder: '" + _ocrLanguageFolder + "'.", ex);
                        throw;
                    }
                }

                return _ocrLanguageFolder;
            }
            set
            {
                // Setting the path only stores it; nothing is created until the next read.
                _ocrLanguageFolder = value;
                OnPropertyChanged("OCRLanguageFolder");
            }
        }

        // Image/Text Classification Thresholds
        private double _imageTextProbabilityThreshold;
        public double ImageTextProbabilityThreshold
        {
            get => _imageTextProbabilityThreshold;
            set 
            { 
                _imageTextProbabilityThreshold = value; 
                OnPropertyChanged("ImageTextProbabilityThreshold"); 
            }
        }

        private double _imageWideAspectRatio;

        public double ImageWideAspectRatio
        {
            get => _imageWideAspectRatio;
            set 
            { 
                _imageWideAspectRatio = value; 
                OnPropertyChanged("ImageWideAspectRatio"); 
            }
        }

        private double _imageDocumentAspectRatio;
        /// <summary>
        /// This property, FullPageCoverageThreshold and LargeCoverageThreshold store their values
        /// without notification, unlike their neighbours, so bound views do not refresh when code
        /// changes them.
        /// </summary>
        public double ImageDocumentAspectRatio
        {
            get => _imageDocumentAspectRatio;
            set => _imageDocumentAspectRatio = value;
        }

        private double _largeImageArea;
        public double LargeImageArea
        {
            get => _largeImageArea;
            set 
            { 
                _largeImageArea = value; 
                OnPropertyChanged("LargeImageArea"); 
            }
        }

        private double _smallImageArea;

        public double SmallImageArea
        {
            get => _smallImageArea;
            set 
            { 
                _smallImageArea = value; 
                OnPropertyChanged("SmallImageArea"); 
            }
        }

        private double _fullPageCoverageThreshold;
        public double FullPageCoverageThreshold
        {
            get => _fullPageCoverageThreshold;
            set => _fullPageCoverageThreshold = value;
        }

        private double _largeCoverageThreshold;
        public double LargeCoverageThreshold
        {
            get => _largeCoverageThreshold;
            set
            {
                _largeCoverageThreshold = value;
            }
        }

        private bool _copyClassifiedPdfs;

        public bool CopyClassifiedPdfs
        {
            get => _copyClassifiedPdfs;
            set
            {
                _copyClassifiedPdfs = value;
                OnPropertyChanged("CopyClassifiedPdfs");
            }
        }

        /// <summary>
        /// The summary and TextRank settings below take their defaults from field initializers, so
        /// those values are in place before the constructor body runs. None of them raises
        /// PropertyChanged, and ResetSettings2Default leaves them unchanged.
        /// </summary>
        private bool _enableTextSummary = true;
        public bool EnableTextSummary
        {
            get => _enableTextSummary;
            set => _enableTextSummary = value;
        }

        private int _summaryMaxPages = 5;
        public int SummaryMaxPages
        {
            get => _summaryMaxPages;
            set => _summaryMaxPages = value;
        }

        private int _summarySentenceCount = 3;
        public int SummarySentenceCount
        {
            get => _summarySentenceCount;
            set => _summarySentenceCount = value;
        }

        private int _summaryMinWordCount = 30;
        public int SummaryMinWordCount
        {
            get => _summaryMinWordCount;
            set => _summaryMinWordCount = value;
        }

        private double _textRankDampingFactor = 0.85;
        public double TextRankDampingFactor
        {
            get => _textRankDampingFactor;
            set => _textRankDampingFactor = value;
        }

        private int _textRankMaxIterations = 80;
        public int TextRankMaxIterations
        {
            get => _textRankMaxIterations;
            set => _textRankMaxIterations = value;
        }

        private double _textRankMinDiff = 0.0001;
        public double TextRankMinDiff
        {
            get => _textRankMinDiff;
            set => _textRankMinDiff = value;
        }

        private int _textRankMinSentenceLengthLatin = 20;
        public int TextRankMinSentenceLengthLatin
        {
            get => _textRankMinSentenceLengthLatin;
            set => _textRankMinSentenceLengthLatin = value;
        }

        private int _textRankMinSentenceLengthCjk = 10;
        public int TextRankMinSentenceLengthCjk
        {
            get => _textRankMinSentenceLengthCjk;
            set => _textRankMinSentenceLengthCjk = value;
        }

        private double _textRankMinSimilarityThreshold = 0.01;
        public double TextRankMinSimilarityThreshold
        {
            get => _textRankMinSimilarityThreshold;
            set => _textRankMinSimilarityThreshold = value;
        }

        private int _textRankMaxSentences = 50;
        public int TextRankMaxSentences
        {
            get => _textRankMaxSentences;
            set => _textRankMaxSentences = value;
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged synchronously on the calling thread, and the ?. turns the call
        /// into a no-op when nobody is subscribed. Property names are passed as strings, so
        /// renaming a property means updating its string as well, or bindings stop receiving its
        /// updates.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

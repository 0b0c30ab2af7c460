/*
 * Keeps the application's settings as one shared object that a view can bind to: task choice,
 * input and output folders, file filter, export and import options, and layer lists. Most setters
 * raise PropertyChanged. Changing the task, input folder, file filter or subdirectory flag
 * rebuilds FilesToProcess by scanning the disk. That scan reads the current task to mark whether
 * each Word file still has its source file next to it. The static members hold application-wide
 * strings, which the static constructor builds once after the license check passes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using log4net;
using Tellevio.Base.Settings;
using Tellevio.CorelDraw.Models;
using Tellevio.CorelDraw.Models.UIValues;
using Licensing;

namespace Tellevio.CorelDraw.Settings
{
	[LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
	public class SettingsContainer : SettingsContainerBase, INotifyPropertyChanged
	{
		/// <summary>
		/// Logger for the declaring type, set in the static constructor. It is used when the
		/// root-path check or the folder scan throws.
		/// </summary>
		private static readonly ILog Log;

		private static string _assemblyname;

		private static string _activationMail;

		private static string _shortCompanyFolderName;

		private static string _shortAppName;

		private static string _registryPathForLanguageSettings;

		/// <summary>
		/// Backing store of the singleton. It is null until Instance is first read or SetInstance
		/// is called.
		/// </summary>
		private static SettingsContainer _instance;

		private TasksSelections _selectedTaskValue;

		private string _inputFolder;

		private ImportFileTypes _inputExtensions;

		private bool _inputIncludeSubdirectories;

		/// <summary>
		/// Together with XmlIgnore on the property, this keeps the scanned list out of saved
		/// settings. SetFilesToProcess rebuilds the list from the folder, filter and subdirectory
		/// flag.
		/// </summary>
		[NonSerialized]
		private ObservableCollection<InputSelectedFileModel> _filesToProcess;

		private string _outputFolder;

		private bool _saveSettingsCreateSubFolders;

		private ObservableCollection<LanguageFoldersforGrid> _languageFolders;

		private List<string> _files;

		private CDRVersion _corelDrawVersion;

		private bool _corelDrawOpenTrueAfterExport;

		private int _outputformat;

		private bool _outputFormatXMLDOCX;

		private bool _outputFormatXML;

		private bool _outputFormatXMLDOCXTextOnly;

		private bool _exportNotEditable;

		private bool _exportLockedText;

		private bool _createPDFFile;

		private bool _exportOnlyFromLayerSet;

		private bool _exportOnlyFromLayer;

		private string _layerName;

		private string _layerSetName;

		private ObservableCollection<string> _layerSetnames;

		private ObservableCollection<string> _layernames;

		private int _sortFramesMode;

		private bool _createPDFFileImport;

		private bool _checkOverflowAfterImport;

		private string _softwareCodeakaHID;

		private string _deactivationCode;

		public static string Assemblyname
		{
			get
			{
				return _assemblyname;
			}
			set
			{
				_assemblyname = value;
			}
		}

		public static string ActivationMail
		{
			get
			{
				return _activationMail;
			}
			set
			{
				_activationMail = value;
			}
		}

		public static string ShortCompanyFolderName
		{
			get
			{
				return _shortCompanyFolderName;
			}
			set
			{
				_shortCompanyFolderName = value;
			}
		}

		public static string ShortAppName
		{
			get
			{
				return _shortAppName;
			}
			set
			{
				_shortAppName = value;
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
		/// The name of the language value under RegistryPathForLanguageSettings.
		/// </summary>
		public const string RegistryKeyForLanguageSettings = "Language";

		/// <summary>
		/// Creates the instance on first read, with no locking. SetInstance can later replace it,
		/// and code that still holds the old reference keeps using the old object.
		/// </summary>
		public static SettingsContainer Instance
		{
			get
			{
				return _instance ?? (_instance = new SettingsContainer());
			}
		}

		public TasksSelections SelectedTaskValue
		{
			get
			{
				return _selectedTaskValue;
			}
			set
			{
				// The field is stored before the rescan below because SetFilesToProcess reads
				// _selectedTaskValue to decide whether to look for the matching source file.
				_selectedTaskValue = value;
				OnPropertyChanged("SelectedTaskValue");
				// Switching task also switches the file filter: Export lists drawing files and
				// Import lists the Word files of the export. The InputExtensions setter rescans only
				// if the filter actually changed.
				if (value == TasksSelections.TextExport)
				{
					InputExtensions = ImportFileTypes.CDR;
				}
				else if (value == TasksSelections.TextImport)
				{
					InputExtensions = ImportFileTypes.DOCX;
				}
				// Rescans even when the filter did not change, because switching between Export
				// and Import alone changes the DependingFilesExist result. When the filter did
				// change, this is a second scan of the same folder.
				SetFilesToProcess();
				OnPropertyChanged("FilesToProcess");
			}
		}

		public string InputFolder
		{
			get
			{
				return _inputFolder;
			}
			set
			{
				// An equal value returns early, so binding the same path again does not start a
				// disk scan.
				if (!(_inputFolder == value))
				{
					_inputFolder = value;
					OnPropertyChanged("InputFolder");
					SetFilesToProcess();
					OnPropertyChanged("FilesToProcess");
				}
			}
		}

		public ImportFileTypes InputExtensions
		{
			get
			{
				return _inputExtensions;
			}
			set
			{
				if (_inputExtensions != value)
				{
					_inputExtensions = value;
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
				return _inputIncludeSubdirectories;
			}
			set
			{
				if (_inputIncludeSubdirectories != value)
				{
					_inputIncludeSubdirectories = value;
					OnPropertyChanged("InputIncludeSubdirectories");
					SetFilesToProcess();
					OnPropertyChanged("FilesToProcess");
				}
			}
		}

		[XmlIgnore]
		public ObservableCollection<InputSelectedFileModel> FilesToProcess
		{
			get
			{
				return _filesToProcess;
			}
			set
			{
				_filesToProcess = value;
				// Fires when the new empty collection is assigned, before any items are added.
				// Callers that fill it raise it again afterwards.
				OnPropertyChanged("FilesToProcess");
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
				if (_outputFolder != value)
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

		public ObservableCollection<LanguageFoldersforGrid> LanguageFolders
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

		public List<string> Files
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

		public CDRVersion CorelDrawVersion
		{
			get
			{
				return _corelDrawVersion;
			}
			set
			{
				_corelDrawVersion = value;
				OnPropertyChanged("CorelDrawVersion");
			}
		}

		public bool CorelDrawOpenTrueAfterExport
		{
			get
			{
				return _corelDrawOpenTrueAfterExport;
			}
			set
			{
				_corelDrawOpenTrueAfterExport = value;
				OnPropertyChanged("CorelDrawOpenTrueAfterExport");
			}
		}

		public int Outputformat
		{
			get
			{
				return _outputformat;
			}
			set
			{
				// Also raises a change for IsOutputformat0, so any binding derived from this
				// number refreshes together with it.
				_outputformat = value;
				OnPropertyChanged("Outputformat");
				OnPropertyChanged("IsOutputformat0");
			}
		}

		/// <summary>
		/// OutputFormatXMLDOCX, OutputFormatXML and OutputFormatXMLDOCXTextOnly raise no change
		/// event, so a view bound to them does not see changes made in code.
		/// </summary>
		public bool OutputFormatXMLDOCX
		{
			get
			{
				return _outputFormatXMLDOCX;
			}
			set
			{
				_outputFormatXMLDOCX = value;
			}
		}

		public bool OutputFormatXML
		{
			get
			{
				return _outputFormatXML;
			}
			set
			{
				_outputFormatXML = value;
			}
		}

		public bool OutputFormatXMLDOCXTextOnly
		{
			get
			{
				return _outputFormatXMLDOCXTextOnly;
			}
			set
			{
				_outputFormatXMLDOCXTextOnly = value;
			}
		}

		public bool ExportNotEditable
		{
			get
			{
				return _exportNotEditable;
			}
			set
			{
				_exportNotEditable = value;
				OnPropertyChanged("ExportNotEditable");
			}
		}

		public bool ExportLockedText
		{
			get
			{
				return _exportLockedText;
			}
			set
			{
				_exportLockedText = value;
				OnPropertyChanged("ExportLockedText");
			}
		}

		public bool CreatePDFFile
		{
			get
			{
				return _createPDFFile;
			}
			set
			{
				_createPDFFile = value;
				OnPropertyChanged("CreatePDFFile");
			}
		}

		public bool ExportOnlyFromLayerSet
		{
			get
			{
				return _exportOnlyFromLayerSet;
			}
			set
			{
				_exportOnlyFromLayerSet = value;
				OnPropertyChanged("ExportOnlyFromLayerSet");
			}
		}

		public bool ExportOnlyFromLayer
		{
			get
			{
				return _exportOnlyFromLayer;
			}
			set
			{
				_exportOnlyFromLayer = value;
				OnPropertyChanged("ExportOnlyFromLayer");
			}
		}

		public string LayerName
		{
			get
			{
				return _layerName;
			}
			set
			{
				_layerName = value;
				OnPropertyChanged("LayerName");
			}
		}

		public string LayerSetName
		{
			get
			{
				return _layerSetName;
			}
			set
			{
				_layerSetName = value;
				OnPropertyChanged("LayerSetName");
			}
		}

		public ObservableCollection<string> LayerSetnames
		{
			get
			{
				return _layerSetnames;
			}
			set
			{
				_layerSetnames = value;
				OnPropertyChanged("LayerSetnames");
			}
		}

		public ObservableCollection<string> Layernames
		{
			get
			{
				return _layernames;
			}
			set
			{
				_layernames = value;
				OnPropertyChanged("Layernames");
			}
		}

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

		public bool CreatePDFFileImport
		{
			get
			{
				return _createPDFFileImport;
			}
			set
			{
				_createPDFFileImport = value;
				OnPropertyChanged("CreatePDFFileImport");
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

		public string SoftwareCodeakaHID
		{
			get
			{
				return _softwareCodeakaHID;
			}
			set
			{
				_softwareCodeakaHID = value;
				OnPropertyChanged("SoftwareCodeakaHID");
			}
		}

		public string DeactivationCode
		{
			get
			{
				return _deactivationCode;
			}
			set
			{
				// Only a code that differs from the stored one raises DeactivationCode.
				if (!(_deactivationCode == value))
				{
					_deactivationCode = value;
					OnPropertyChanged("DeactivationCode");
				}
			}
		}

		/// <summary>
		/// The constructor is private, so instances come only from Instance. Its property setters
		/// raise PropertyChanged before anyone can subscribe. Setting InputExtensions to CDR may
		/// start a scan, which returns at once because InputFolder is still null, and
		/// FilesToProcess is then replaced with a fresh empty collection.
		/// </summary>
		private SettingsContainer()
		{
			CorelDrawVersion = CDRVersion.X6;
			CheckOverflowAfterImport = true;
			OutputFormatXMLDOCX = true;
			InputExtensions = ImportFileTypes.CDR;
			FilesToProcess = new ObservableCollection<InputSelectedFileModel>();
			Layernames = new ObservableCollection<string>();
			LayerSetnames = new ObservableCollection<string>();
			LanguageFolders = new ObservableCollection<LanguageFoldersforGrid>();
		}

		/// <summary>
		/// Replaces the shared instance without raising any event. Existing bindings stay on the
		/// previous object until they read Instance again.
		/// </summary>
		public static void SetInstance(SettingsContainer settings)
		{
			_instance = settings;
		}

		/// <summary>
		/// Recognises a bare drive root: two characters such as "C:" or three such as "C:\", where
		/// the first character is an ASCII letter (65–90 is A–Z, 97–122 is a–z). Example: "d:\" has
		/// length 3 and 'd' is 100, so the result is true. "C:/" and "C:\temp" give false.
		/// </summary>
		private bool PathIsRoot(string path)
		{
			try
			{
				if (path.Length == 2)
				{
					int letter = path[0];
					if (path[1] == ':' && ((letter >= 65 && letter <= 90) || (letter >= 97 && letter <= 122)))
					{
						return true;
					}
				}
				else if (path.Length == 3)
				{
					int letter = path[0];
					if (path[1] == ':' && path[2] == '\\' && ((letter >= 65 && letter <= 90) || (letter >= 97 && letter <= 122)))
					{
						return true;
					}
				}
				return false;
			}
			catch (Exception ex)
			{
				// Any exception, such as a null path reaching path.Length, is logged and counted
				// as a root. In SetFilesToProcess that makes a recursive scan be skipped.
				Log.Error(Tellevio.CorelDraw.Language.Resources.General_StringStart + ex.Message);
				return true;
			}
		}

		public void SetFilesToProcess()
		{
			try
			{
				// A new empty collection is assigned first, so an early return or an exception
				// leaves an empty or partly filled list, never the previous one.
				FilesToProcess = new ObservableCollection<InputSelectedFileModel>();
				if (string.IsNullOrWhiteSpace(InputFolder) || !Directory.Exists(InputFolder))
				{
					return;
				}
				// Skips scanning when the folder is a drive root and subdirectories are included,
				// so a whole drive is never walked. For example, "C:\" with the flag on gives no
				// files, and with the flag off only the top level is listed.
				if (!PathIsRoot(InputFolder) || !InputIncludeSubdirectories)
				{
					if (InputExtensions == ImportFileTypes.CDR)
					{
						// IgnoreInaccessible skips folders and files that cannot be opened instead
						// of throwing, so one locked subfolder does not stop the scan.
						foreach (string item in Directory.EnumerateFiles(InputFolder, Tellevio.CorelDraw.Language.Resources.CorelDrawFilesImportPattern, new EnumerationOptions
						{
							IgnoreInaccessible = true,
							RecurseSubdirectories = InputIncludeSubdirectories
						}))
						{
							FilesToProcess.Add(new InputSelectedFileModel
							{
								FilePath = item,
								Selected = true
							});
						}
					}
					if (InputExtensions == ImportFileTypes.DOCX)
					{
						// The DOCX filter uses a different pattern resource. Both branches add
						// every match already selected.
						Directory.EnumerateFiles(InputFolder, Tellevio.CorelDraw.Language.Resources.JSONJFileImportPattern, new EnumerationOptions
						{
							IgnoreInaccessible = true,
							RecurseSubdirectories = InputIncludeSubdirectories
						}).ToList().ForEach(delegate(string file)
						{
							FilesToProcess.Add(new InputSelectedFileModel
							{
								FilePath = file,
								Selected = true
							});
						});
					}
					// Each file starts out as having its depending file. Only the Import task with
					// the DOCX filter actually checks the disk.
					foreach (InputSelectedFileModel fileModel in FilesToProcess)
					{
						fileModel.DependingFilesExist = true;
						if (_selectedTaskValue == TasksSelections.TextImport && InputExtensions == ImportFileTypes.DOCX)
						{
							// Path.ChangeExtension with null removes the last extension, so
							// "C:\work\plan.cdr.docx" becomes "C:\work\plan.cdr". The flag is true
							// only if that file exists.
							string input = Path.ChangeExtension(fileModel.FilePath, null);
							fileModel.DependingFilesExist = System.IO.File.Exists(input);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed, and FilesToProcess keeps whatever was added
				// before the failure.
				Log.Error(Tellevio.CorelDraw.Language.Resources.General_Exception_GetFolders + ex.Message);
			}
		}

		/// <summary>
		/// Sets the task first, which forces the CDR filter and rescans the current folder. It then
		/// changes InputFolder, which rescans again if the value differs. LayerName, LayerSetName,
		/// the layer lists, LanguageFolders, Outputformat, SoftwareCodeakaHID and DeactivationCode
		/// keep their current values.
		/// </summary>
		public void ResetSettings2Default()
		{
			SelectedTaskValue = TasksSelections.TextExport;
			base.ProjectName = Tellevio.CorelDraw.Language.Resources.Localize_SettingsContainer_MyProject;
			base.ProjectID = Tellevio.CorelDraw.Language.Resources.Localize_SettingsContainer_MyId;
			InputFolder = Tellevio.CorelDraw.Language.Resources.General_IntNull;
			InputIncludeSubdirectories = false;
			OutputFolder = Tellevio.CorelDraw.Language.Resources.General_IntNull;
			SaveSettingsCreateSubFolders = false;
			CorelDrawVersion = CDRVersion.X6;
			CorelDrawOpenTrueAfterExport = false;
			OutputFormatXMLDOCX = false;
			OutputFormatXML = false;
			OutputFormatXMLDOCXTextOnly = true;
			ExportNotEditable = true;
			ExportLockedText = true;
			CreatePDFFile = false;
			ExportOnlyFromLayerSet = false;
			ExportOnlyFromLayer = false;
			CreatePDFFileImport = false;
			CheckOverflowAfterImport = true;
			SortFramesMode = 0;
		}

		/// <summary>
		/// Validate runs before anything else. If it throws, the logger and the static strings are
		/// never set, and every later use of SettingsContainer fails with a type initialisation
		/// error.
		/// </summary>
		static SettingsContainer()
		{
			LicenseManager.Validate(typeof(SettingsContainer));
			Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()!.DeclaringType);
			// Builds the title from the application title, " - " and the product version of the
			// entry assembly, which is read from its file on disk.
			_assemblyname = Tellevio.CorelDraw.Language.Resources.General_ApplicationTitle + " - " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly()!.Location).ProductVersion.ToString();
			_activationMail = Tellevio.CorelDraw.Language.Resources.General_EMailAddress;
			_shortCompanyFolderName = Tellevio.CorelDraw.Language.Resources.Localize_General_ShortCompanyFolderName;
			_shortAppName = Tellevio.CorelDraw.Language.Resources.Localize_General_ShortApp;
			// The HKCU subkey that holds the language value: Software\<company folder>\<short app name>.
			_registryPathForLanguageSettings = @"Software\" + _shortCompanyFolderName + @"\" + _shortAppName;
		}
	}
}

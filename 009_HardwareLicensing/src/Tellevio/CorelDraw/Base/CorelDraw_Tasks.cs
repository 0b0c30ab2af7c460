/*
 * Drives a CorelDRAW instance through late-bound COM calls: it starts the application from a
 * version-specific ProgID, finds or opens a document, exports it to PDF, saves or closes it, and
 * quits the application. StartCorelDraw returns the application object that the other methods take
 * as filterApp, and the document returned by FindOpenDocument or OpenFilterDocument is what the
 * save, close and PDF methods take. Every COM member is resolved at run time, so a wrong member
 * name shows up as an exception inside the calling method's catch, not at compile time. Progress
 * and failures go to the log4net logger and to the Word report through Reporting.AddText, and
 * static flags hold process-wide state.
 */
using log4net;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Tellevio.CorelDraw.Base
{
	/// <summary>
	/// Holds only static members, so one process shares a single set of flags; in this class only
	/// CorelDrawStarted is ever written, by StartCorelDraw and QuitApp.
	/// </summary>
	public class CorelDraw_Tasks
	{
		/// <summary>
		/// CorelDraw Version Number.
		/// </summary>
		private static string _RegistryTokenizer;

		/// <summary>
		/// Holds the version as a decimal string, such as "24" from the settings value, which
		/// StartCorelDraw uses as the ProgID suffix.
		/// </summary>
		public static string CorelDrawVersionNumber
		{
			get
			{
				return _RegistryTokenizer;
			}

			set
			{
				_RegistryTokenizer = value;
			}
		}

		/// <summary>
		/// CorelDraw doc layer renamed.
		/// </summary>
		private static bool _CallbackTokenizer;

		/// <summary>
		/// Setting this flag or the other document flags below triggers nothing in this class; the
		/// value is only stored and returned.
		/// </summary>
		public static bool cdrDocLayerRenamed
		{
			get
			{
				return _CallbackTokenizer;
			}

			set
			{
				_CallbackTokenizer = value;
			}
		}

		/// <summary>
		/// CorelDraw doc layer deleted.
		/// </summary>
		private static bool _EventTokenizer;

		public static bool cdrDocLayerDeleted
		{
			get
			{
				return _EventTokenizer;
			}

			set
			{
				_EventTokenizer = value;
			}
		}

		/// <summary>
		/// CorelDraw doc layer duplicated.
		/// </summary>
		private static bool attrTokenizer;

		public static bool cdrDocLayerDuplicated
		{
			get
			{
				return attrTokenizer;
			}

			set
			{
				attrTokenizer = value;
			}
		}

		/// <summary>
		/// CorelDraw started.
		/// </summary>
		private static bool m_GlobalTokenizer;

		/// <summary>
		/// Becomes true only after CreateInstance succeeds in StartCorelDraw, and false only when
		/// QuitApp actually calls Quit.
		/// </summary>
		public static bool CorelDrawStarted
		{
			get
			{
				return m_GlobalTokenizer;
			}

			set
			{
				m_GlobalTokenizer = value;
			}
		}

		/// <summary>
		/// Document changed.
		/// </summary>
		private static bool recordTokenizer;

		public static bool cdrDocChangedAndToBeSaved
		{
			get
			{
				return recordTokenizer;
			}

			set
			{
				recordTokenizer = value;
			}
		}

		/// <summary>
		/// The logger is named after the declaring type found by reflection, so entries appear
		/// under this class's name.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		// Start CorelDraw Application
		public static dynamic StartCorelDraw()
		{
			// Initialize Reporting
			Tellevio.Base.MSWord.Reporting m_Report = new Tellevio.Base.MSWord.Reporting();

			// The settings value is cast to int and appended to the ProgID, so 24 gives
			// "CorelDRAW.Application.24". If neither Windows nor a stand-in answers for that ProgID,
			// TypeFromProgID returns null and CreateInstance throws, which lands in the catch below.
			try
			{
				// Get the CorelDRAW version number
				CorelDrawVersionNumber = Convert.ToString((int)SettingsContainer.Instance.CorelDrawVersion);

				// Start the OLE Server
				dynamic appRef = Activator.CreateInstance(Tellevio.Helpers.ComServer.TypeFromProgID("CorelDRAW.Application." + CorelDrawVersionNumber));

				// Update Global Variable
				CorelDrawStarted = true;

				// Write to Logger
				Log.Info("CorelDRAW Version: " + appRef.Version);

				// Write Report
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					string.Format(Resources.Localize_CorelDRAW_Tasks_AppStarted, appRef.Version));

				// Change Progress Bar Message
				SettingsContainer.Instance.ProgressBarMessage
					= string.Format(Resources.Localize_CorelDRAW_Tasks_AppStarted, appRef.Version);

				// The returned object is the application handle the other methods expect as
				// filterApp.
				return appRef;
			}

			catch (Exception)
			{
				// Write to Logger
				Log.Info("CorelDRAW Application cannot be started!");

				// On failure the report gets the localized not-started text with extra formatting
				// arguments, and only a fixed message is logged, not the exception.
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_MainWindow_AppsNotStarted, true, true, 14);

				// Callers must check for null, because null is the only failure signal.
				return null;
			}
		}

		// Find already opened document
		public static dynamic FindOpenDocument(dynamic filterApp, string filePath)
		{
			// The path is made absolute and then compared case-insensitively with each open
			// document's FilePath; a relative path such as "a.cdr" resolves against the current
			// directory.
			try
			{
				// Get Full Path
				string fullPath = System.IO.Path.GetFullPath(filePath);

				// Get Collection of Documents
				var docs = filterApp.Documents;

				// The COM collection is 1-based, so the loop runs from 1 to Count inclusive, and
				// Count is fetched again through dynamic dispatch on every pass.
				for (int i = 1; i <= docs.Count; i++)
				{
					var cdrDoc = docs[i];

					// The cast makes the call bind to the string overload with StringComparison;
					// without it the dynamic argument would defer overload choice to run time.
					if (string.Equals((string)cdrDoc.FilePath, fullPath, StringComparison.OrdinalIgnoreCase))
						return cdrDoc;
				}
			}

			catch (Exception ex)
			{
				// Any error, including an invalid path from GetFullPath, ends the search with a
				// warning, so null means either that no document matched or that the check failed.
				Log.Warn("Could not check open documents: " + ex.Message);
			}

			return null;
		}

		// Open Filter Document
		public static dynamic OpenFilterDocument(dynamic filterApp, string filePath)
		{
			// Initialize Reporting
			Tellevio.Base.MSWord.Reporting m_Report = new Tellevio.Base.MSWord.Reporting();

			// Make Application Visible
			filterApp.Visible = true;

			// Setting Visible sits outside the try, so a failure there reaches the caller. Inside
			// it, the report gets a blank line, a localized heading with the path as an extra
			// argument, and then the path itself.
			try
			{
				// Write to Report
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Environment.NewLine);
				
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_CorelDRAW_Tasks_OpenDoc, true, false, 12, filePath);
				
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Environment.NewLine + filePath + Environment.NewLine, false, false);

				// Open Document
				return filterApp.OpenDocument(filePath);
			}

			catch (FileNotFoundException ex)
			{
				// FileNotFoundException and DirectoryNotFoundException derive from IOException, so
				// they must stay above its catch or the compiler rejects the later clauses.
				Log.Error("Failed to open document" + ex + " Press any key to exit...");
				
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_CorelDRAW_Tasks_DocNotFound + Environment.NewLine);

				return null;
			}

			catch (DirectoryNotFoundException ex)
			{
				Log.Error("Failed to open document" + ex + " Press any key to exit...");
				
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_CorelDRAW_Tasks_PathNotFound + Environment.NewLine);

				return null;
			}

			catch (IOException ex)
			{
				Log.Error("Failed to open document" + ex + " Press any key to exit...");
				
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_CorelDRAW_Tasks_FileNotOpen + Environment.NewLine);

				return null;
			}

			catch
			{
				// The bare catch takes every other failure, such as COM errors, and writes only a
				// report entry without logging.
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_CorelDRAW_Tasks_AppNotOpen + Environment.NewLine);

				return null;
			}
		}

		// Quit Application
		public static void QuitApp(dynamic filterApp)
		{
			// Initialize Reporting
			Tellevio.Base.MSWord.Reporting m_Report = new Tellevio.Base.MSWord.Reporting();

			// Quits only when the setting is true and exactly one process named CorelDRW is
			// running; otherwise the application stays open and CorelDrawStarted keeps its value.
			try
			{
				#region Close Application

				// Close Application
				if (SettingsContainer.Instance.CorelDrawOpenTrueAfterExport ==
					true && Process.GetProcessesByName("CorelDRW").Length == 1)
				{
					// Close CorelDRAW Applicaton
					filterApp.Quit();

					// Update Global Variable
					CorelDrawStarted = false;
				}
				#endregion
			}

			catch (Exception e)
			{
				// Write to Report
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_CorelDRAW_Tasks_AppNotClose + Environment.NewLine);

				// Write to Logger
				Log.Error(e.Message);
			}
		}

		// Close Document
		public static void CloseFilterDocument(dynamic filteredDoc, bool saveFilteredDoc)
		{
			// Initialize Reporting 
			Tellevio.Base.MSWord.Reporting m_Report = new Tellevio.Base.MSWord.Reporting();

			try
			{
				// False closes without saving; true saves and then closes.
				if (saveFilteredDoc == false)
				{
					// Write to Report
					m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
						Environment.NewLine);
					
					// FileName is read for the report line before Close runs.
					m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
						Environment.NewLine + Resources.Localize_CorelDRAW_Tasks_ClosingDocument
						+ filteredDoc.FileName + Environment.NewLine, true);
					
					// Close Document
					filteredDoc.Close();
				}

				else
				{
					// Write to Report
					m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
						Environment.NewLine);
					
					m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
						Environment.NewLine + Resources.Localize_CorelDRAW_Tasks_CloseSaveDocument
						+ filteredDoc.FileName + Environment.NewLine, true);
					
					// Save and Close Document
					filteredDoc.Save();
					// If Save throws, Close is skipped and the document stays open while the catch
					// logs and reports.
					filteredDoc.Close();
				}
			}

			catch (Exception e)
			{
				// Write to Logger
				Log.Error("CloseFilterDocument Error: " + e + " Press any key to exit...");

				// Write to Report
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_CorelDRAW_Tasks_FileNotCloseSave + Environment.NewLine);
			}
		}

		// Save Document
		public static void SaveFilterDocument(dynamic filteredDoc, [Optional] bool saveFilteredDoc)
		{
			// Initialize Reporting 
			Tellevio.Base.MSWord.Reporting m_Report = new Tellevio.Base.MSWord.Reporting();

			// Saves without closing but writes the same localized save-and-close line that
			// CloseFilterDocument uses.
			try
			{
				// Write to Report
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Environment.NewLine);
				
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Environment.NewLine + Resources.Localize_CorelDRAW_Tasks_CloseSaveDocument
					+ filteredDoc.FileName + Environment.NewLine, true);

				// Save Document
				filteredDoc.Save();
			}

			catch (Exception e)
			{
				// Write to Logger
				Log.Error("CloseFilterDocument Error: " + e + " Press any key to exit...");

				// Write to Report
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_CorelDRAW_Tasks_FileNotCloseSave + Environment.NewLine);
			}
		}

		// Create PDF
		public static void CreatePDF(string filepath, dynamic filterDoc, dynamic filterApp)
		{
			// Initialize Reporting 
			Tellevio.Base.MSWord.Reporting m_Report = new Tellevio.Base.MSWord.Reporting();

			// The settings are applied to filterDoc, but the export itself goes through
			// filterApp.ActiveDocument.
			try
			{
				// Settings.
				filterDoc.PrintSettings.MergeSpotPlates = true;
				// Level 3 is the highest PostScript language level.
				filterDoc.PrintSettings.PostScriptLanguageLevel = 3;
				filterDoc.PrintSettings.OverprintBlackEnabled = false;
				filterDoc.PrintSettings.OverprintThicknessEnabled = true;
				filterDoc.PrintSettings.OverprintMode = false;
				filterDoc.PrintSettings.TransparencyEnabled = true;
				filterDoc.PrintSettings.UseLevel = true;
				filterDoc.PrintSettings.ActiveScreen = true;
				filterDoc.PrintSettings.EmbedFonts = true;
				filterDoc.PrintSettings.IncludeHyperlinks = true;
				filterDoc.PrintSettings.CompressBitmaps = true;
				// A threshold of zero goes with black overprint being disabled on the line above.
				filterDoc.PrintSettings.OverprintBlackThreshold = 0;
				filterDoc.PrintSettings.IncludeBookmarks = true;
				// Refresh runs after all settings and before the export.
				filterDoc.Refresh();

				// Export PDF
				filterApp.ActiveDocument.Export(Path.ChangeExtension(filepath, ".pdf"));
				
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Environment.NewLine);
				
				// ChangeExtension turns "C:\jobs\card.cdr" into "C:\jobs\card.pdf" and adds ".pdf"
				// to a path that has no extension; that PDF path is passed to AddText a second
				// time as its last argument.
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_CorelDRAW_Tasks_CreatingPdf + Path.ChangeExtension(filepath, ".pdf") + Environment.NewLine, false, false, 0, Path.ChangeExtension(filepath, ".pdf"));
				
				// Change Progress Bar Message
				SettingsContainer.Instance.ProgressBarMessage
					= Resources.Localize_CorelDRAW_Tasks_CreatingPdf;
			}

			catch (Exception e)
			{
				// On failure the progress message is left unchanged, the report names the intended
				// PDF path, and only the exception message is logged.
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Environment.NewLine);
				
				m_Report.AddText(Tellevio.Base.MSWord.Reporting.reportPath,
					Resources.Localize_CorelDRAW_Tasks_PdfNotCreate + Path.ChangeExtension(filepath, ".pdf") + Environment.NewLine);

				// Write to Logger
				Log.Error(e.Message);
			}
		}
	}
}

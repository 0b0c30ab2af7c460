/*
 * Splits a Word file into text blocks that start at marker paragraphs, and pours each block into
 * the CorelDRAW text frame with the same static ID. CreateImportContent reads the file with
 * Syncfusion DocIO and groups the paragraphs after each valid marker. It trims blank paragraphs
 * from both ends of each block, swaps characters listed in RtfSafeText and saves each block as
 * "<id>.docx" in a new GUID-named folder under the input folder. ImportRTFFilesToCDR then walks
 * every page's text shapes, inserts the matching file into each frame through ImportShape, and
 * reports frames without files and files without frames. Both steps share the folder GUID and the
 * two id sets, and problems go to the log and to the report file.
 */
using log4net;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using static Tellevio.Licensing.TellevioLicensing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;

namespace Tellevio.CorelDraw.Import
{
    public partial class ImportTextCreation
    {
        /// <summary>
        /// Static, so it is raised with typeof(ImportTextCreation) as the sender and reaches
        /// subscribers of every instance.
        /// </summary>
        public static EventHandler<Progress_Args> TextframeProcessedImport;
        private Tellevio.Base.MSWord.Reporting m_WrapperService = new Tellevio.Base.MSWord.Reporting();
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private Guid infoService;
        public static int artLayerID;
        private static int _ConsumerService;
        /// <summary>
        /// Matches a paragraph that begins with a marker such as [[tellevio-import id="12"]] or
        /// [[tellevio-import id=12 ]], with group 1 holding the digits. Nothing after the closing
        /// brackets is checked, and the marker paragraph itself is never copied into a block.
        /// </summary>
        private static readonly Regex _PoolService = new Regex(@"^\[\[tellevio-import\s+id=""?(\d+)""?\s*\]\]");
        /// <summary>
        /// Placeholder written into a frame before the file is inserted. RemovePlaceholder searches
        /// for the same literal.
        /// </summary>
        private const string _PageService = "[[tellevio-import]]";
        /// <summary>
        /// Ids whose block was saved as a .docx file. They are never cleared, so repeated calls on
        /// one instance add to the same set.
        /// </summary>
        private readonly HashSet<int> globalService = new HashSet<int>();
        /// <summary>
        /// Ids whose block held only blank paragraphs. Frames with these ids are skipped without
        /// the "not imported" warning.
        /// </summary>
        private readonly HashSet<int> candidateService = new HashSet<int>();
        private string m_PropertyService;

        public Guid DocumentSaveFolderGuid
        {
            get
            {
                return infoService;
            }
            set
            {
                infoService = value;
            }
        }
        /// <summary>
        /// Changes whenever DocumentSaveFolderGuid changes, so it points to the folder of the
        /// latest CreateImportContent call.
        /// </summary>
        public string DocumentSaveFolder
        {
            get
            {
                return Path.Combine(SettingsContainer.Instance.InputFolder, DocumentSaveFolderGuid.ToString());
            }
        }
        public static int PSTextLayerCount
        {
            get
            {
                return _ConsumerService;
            }
            set
            {
                _ConsumerService = value;
            }
        }
        public bool CreateImportContent(dynamic filteredDoc, string filePath, dynamic filterApp)
        {
            // A new GUID on every call keeps each run's block files apart from those of earlier
            // runs.
            DocumentSaveFolderGuid = Guid.NewGuid();
            try
            {
                Directory.CreateDirectory(DocumentSaveFolder);
                using (WordDocument wordDocument = new WordDocument(filePath, (FormatType)2))
                {
                    // Blocks in document order. A repeated id gives a second entry, which is saved
                    // later to the same path as the first.
                    List<ValueTuple<int, List<WParagraph>>> blocks = new List<ValueTuple<int, List<WParagraph>>>();
                    // Stays null until the first valid marker, so paragraphs before it are
                    // dropped.
                    List<WParagraph> currentBlock = null;
                    int unsupportedMarkers = 0;
                    foreach (WSection section in wordDocument.Sections)
                    {
                        foreach (WParagraph paragraph in section.Paragraphs)
                        {
                            string trimmed = paragraph.Text.Trim();
                            Match match = _PoolService.Match(trimmed);
                            if (match.Success)
                            {
                                currentBlock = new List<WParagraph>();
                                // The regex allows only digits, but a digit string too long for
                                // int makes int.Parse throw. The catch below then returns false.
                                blocks.Add((int.Parse(match.Groups[1].Value), currentBlock));
                            }
                            else if (trimmed.StartsWith(("[[tellevio-import"), StringComparison.Ordinal))
                            {
                                unsupportedMarkers++;
                                currentBlock = null;
                                string message = ("Marker not supported (expected [[tellevio-import id=\"N\"]]): " + trimmed + "");
                                Log.Warn(message);
                                m_WrapperService.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + message + Environment.NewLine);
                            }
                            else
                            {
                                currentBlock?.Add(paragraph);
                            }
                        }
                    }
                    // The result is false only when no valid marker was found. A file whose
                    // markers all have empty blocks still returns true.
                    if (blocks.Count == 0)
                    {
                        string message = ("No text was found in Word file for " + filePath);
                        Log.Warn(message);
                        m_WrapperService.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + message + Environment.NewLine);
                        return false;
                    }
                    foreach (var block in blocks)
                    {
                        int id = block.Item1;
                        List<WParagraph> paragraphs = block.Item2;
                        // first and last trim blank paragraphs from both ends of the block. For
                        // ["", "A", "", "B", ""] first is 1 and last is 3, so "A", the blank one
                        // and "B" are copied.
                        int first = paragraphs.FindIndex((WParagraph p) => p.Text.Trim().Length > 0);
                        int last = paragraphs.FindLastIndex((WParagraph p) => p.Text.Trim().Length > 0);
                        // -1 means every paragraph is blank. The id goes into candidateService and
                        // no file is written.
                        if (first < 0)
                        {
                            candidateService.Add(id);
                            string message = $"Extra [[tellevio-import id=\"{id}\"]] marker in text body. Ignoring text block.";
                            Log.Warn(message);
                            m_WrapperService.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + message + Environment.NewLine);
                            continue;
                        }
                        using (WordDocument blockDocument = new WordDocument())
                        {
                            blockDocument.AddSection();
                            for (int i = first; i <= last; i++)
                            {
                                // Clones are added so that the source paragraphs stay in the
                                // source document.
                                blockDocument.LastSection.Body.ChildEntities.Add(paragraphs[i].Clone());
                            }
                            // Each listed character is replaced by its string before saving.
                            // ImportShape checks the frame text for the same strings after
                            // inserting.
                            foreach (var safeChar in RtfSafeText.Characters)
                            {
                                char character = safeChar.Item1;
                                string replacement = safeChar.Item2;
                                blockDocument.Replace(character.ToString(), replacement, matchCase: true, wholeWord: false);
                            }
                            // While the app is not activated, each listed bracketed string is
                            // replaced with "{Tellevio.}", ignoring case.
                            if (!LicensingTasks.AppActivated)
                            {
                                blockDocument.Replace(@"[{Tellevio.}]", @"{Tellevio.}", matchCase: false, wholeWord: false);
                                blockDocument.Replace(@"[{Tellevio for CorelDRAW™ software Trial}]", @"{Tellevio.}", matchCase: false, wholeWord: false);
                                blockDocument.Replace(@"[{Tellevio for Adobe Illustrator® software Trial}]", @"{Tellevio.}", matchCase: false, wholeWord: false);
                                blockDocument.Replace(@"[{Tellevio Converter Trial}]", @"{Tellevio.}", matchCase: false, wholeWord: false);
                                blockDocument.Replace(@"[{Tellevio Converter Evaluation limited version}]", @"{Tellevio.}", matchCase: false, wholeWord: false);
                            }
                            blockDocument.Save(Path.Combine(DocumentSaveFolder, id + ".docx"), (FormatType)20);
                            // Only ids that reach this line count as saved files for the
                            // unmatched-file report.
                            globalService.Add(id);
                            SettingsContainer.Instance.ProgressBarMessage = "CorelDRAW file for ID " + id + ".docx";
                        }
                    }
                    SettingsContainer.Instance.ProgressBarMessage = "";
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a read error or a bad marker id, ends the whole run with
                // false. The folder created above stays on disk.
                Log.Error("Unable to read Word file." + ex);
                return false;
            }
        }
        /// <summary>
        /// Splits the Word file into one file for each frame id, then puts each file into the frame
        /// of that id: both steps on this instance, as ImportRTFFilesToCDR needs.
        /// </summary>
        public bool CreatingTextFile(dynamic filteredDoc, string filePath, dynamic filterApp)
        {
            return CreateImportContent(filteredDoc, filePath, filterApp) && ImportRTFFilesToCDR(filteredDoc);
        }

        /// <summary>
        /// Writes a PDF of the document beside the layout file, as a reference of the import.
        /// </summary>
        public bool ExportAsPdf(dynamic filteredDoc)
        {
            try
            {
                // Takes the file name from ImportFilePath, which must be set first.
                filteredDoc.Export(Path.ChangeExtension(ImportFilePath, ".pdf"));
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("PDF export failed: " + ex.Message);
                return false;
            }
        }
        public string ImportFilePath
        {
            get
            {
                return m_PropertyService;
            }
            set
            {
                m_PropertyService = value;
            }
        }
        public bool ImportRTFFilesToCDR(dynamic filteredDoc)
        {
            // A new report object per call is passed to ImportShape, which uses it only for
            // CountText. Report lines still go through m_WrapperService.
            Tellevio.Base.MSWord.Reporting m_VisibilityService = new Tellevio.Base.MSWord.Reporting();
            dynamic runtime = filteredDoc;
            // The watcher is tied to the active document and is disposed when the import ends,
            // after its Answered count is read.
            using (ImportDialogWatcher importDialogWatcher = new ImportDialogWatcher(runtime.ActiveDocument))
            {
                HashSet<int> imported = new HashSet<int>();
                try
                {
                    int page = 1;
                    // Pages are addressed from index 1 up to Count inclusive, and Count is read
                    // again on every pass.
                    while (page < runtime.Pages.Count + 1)
                    {
                        // The page is activated before its shapes are read.
                        runtime.Pages[page].Activate();
                        foreach (dynamic shape in CorelDrawShapes.TextShapes(runtime.Pages[page]))
                        {
                            // The event carries the count from before the increment, so the first
                            // frame reports the starting value of CurrentTextframeProcessed.
                            TextframeProcessedImport?.Invoke(typeof(ImportTextCreation), new Progress_Args
                            {
                                TextFrame = CountingTextframes.CurrentTextframeProcessed,
                                TextFrameTotal = CountingTextframes.TotalNumberOfShapesInDocument
                            });
                            CountingTextframes.CurrentTextframeProcessed++;
                            int staticId = (int)shape.StaticID;
                            string fileName = Path.Combine(DocumentSaveFolder, staticId + ".docx");
                            string story = (string)shape.Text.Story;
                            // A frame with no block file is skipped. It is only logged when it
                            // holds visible text and its id did not come from an empty block.
                            if (!File.Exists(fileName))
                            {
                                if (!string.IsNullOrWhiteSpace(story) && !candidateService.Contains(staticId))
                                {
                                    Log.Warn($"Frame {staticId} is on page {page}, but was not imported from Word. Text: «{Shorten(story)}»");
                                }
                                continue;
                            }
                            // A frame with an empty story is skipped and not added to imported, so
                            // a saved file for it is reported below as unmatched.
                            if (string.IsNullOrEmpty(story))
                            {
                                continue;
                            }
                            // The id is recorded before the import is tried, so a frame that fails
                            // to import gets the failure message but not the unmatched-file one.
                            imported.Add(staticId);
                            try
                            {
                                ImportShape(runtime, shape, fileName, m_VisibilityService);
                                if (SettingsContainer.Instance.CheckOverflowAfterImport)
                                {
                                    OverflowEntry overflowEntry = OverflowCheck.Check(shape, ImportFilePath, page, story);
                                    if (overflowEntry != null)
                                    {
                                        string line = string.Format(Resources.Overflow_ReportLine, overflowEntry.Layer, overflowEntry.FileName, overflowEntry.Page, overflowEntry.StaticId, overflowEntry.TextStart);
                                        Log.Warn(line);
                                        m_WrapperService.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + line + Environment.NewLine);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                string message = "Frame " + staticId + " is on page " + page + ", import failed: " + ex.Message;
                                Log.Error(message + " " + ex);
                                m_WrapperService.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + message + Environment.NewLine);
                            }
                        }
                        page++;
                    }
                }
                catch (Exception ex2)
                {
                    Log.Error("Error while importing Word file contents." + ex2);
                    return false;
                }
                // Lists every saved id that no frame received. These are files with no frame of
                // that id, or only frames with an empty story.
                foreach (int id in (from id in globalService
                                    where !imported.Contains(id)
                                    select id).ToList())
                {
                    string message = $"Import: a file with ID {id} was found, but it did not match a text body on any page. Please make sure that the ID tag in the content file and the frame name match exactly.";
                    Log.Warn(message);
                    m_WrapperService.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + message + Environment.NewLine);
                }
                if (importDialogWatcher.Answered > 0)
                {
                    Log.Info($"Import dialogs answered automatically: {importDialogWatcher.Answered}.");
                }
                return true;
            }
        }
        /// <summary>
        /// Records four frame flags and turns on the ones that are off so the frame can take the
        /// inserted text. The finally block turns off only the flags it turned on and always clears
        /// Activate, even when the insert throws.
        /// </summary>
        private static void ImportShape(dynamic doc, dynamic oshape, string filename, Tellevio.Base.MSWord.Reporting forCountTextReport)
        {
            bool frameAutoGrow = (bool)oshape.TextFrame.AutoGrowSize;
            bool frameCanHaveText = (bool)oshape.TextFrame.CanHaveText;
            bool embedded = (bool)oshape.IsEmbeddedObject;
            bool canHaveText = (bool)oshape.CanHaveText;
            try
            {
                if (!frameAutoGrow)
                {
                    oshape.TextFrame.AutoGrowSize = true;
                }
                if (!frameCanHaveText)
                {
                    oshape.TextFrame.CanHaveText = true;
                }
                if (embedded)
                {
                    oshape.IsEmbeddedObject = false;
                }
                if (!canHaveText)
                {
                    oshape.CanHaveText = true;
                }
                doc.Activate();
                oshape.Activate = true;
                // Replaces the whole story with the placeholder, inserts the block file, and then
                // RemovePlaceholder deletes the placeholder again.
                oshape.Text.Story = _PageService;
                oshape.Text.InsertIfEmptyFromFileEx(filename, 1, 2);
                RemovePlaceholder(oshape);
                foreach (var safeChar in RtfSafeText.Characters)
                {
                    // Only strings that are actually present in the story are passed to
                    // OperationHintTakeAction with their character.
                    if (((string)oshape.Text.Story).Contains(safeChar.Item2))
                    {
                        oshape.Text.OperationHintTakeAction(safeChar.Item2, safeChar.Item1.ToString(), false, fontNameInStatus: true);
                    }
                }
                // Counts the final frame text, after the placeholder is removed and the strings
                // are handled.
                forCountTextReport.CountText((string)oshape.Text.Story);
            }
            finally
            {
                if (!canHaveText)
                {
                    oshape.CanHaveText = false;
                }
                if (embedded)
                {
                    oshape.IsEmbeddedObject = true;
                }
                if (!frameAutoGrow)
                {
                    oshape.TextFrame.AutoGrowSize = false;
                }
                if (!frameCanHaveText)
                {
                    oshape.TextFrame.CanHaveText = false;
                }
                oshape.Activate = false;
            }
        }
        private static void RemovePlaceholder(dynamic oshape)
        {
            // Line endings are turned into single "\n" characters, so the positions passed to
            // DeleteCharacters count each "\r\n" as one character.
            string text = ((string)oshape.Text.Story).Replace("\r\n", "\n").Replace("\r", "\n");
            int index = text.IndexOf("[[tellevio-import]]", StringComparison.Ordinal);
            if (index < 0)
            {
                return;
            }
            int start = index;
            // Steps back over the line breaks just before the placeholder so they are deleted with
            // it. For "Hello\n[[tellevio-import]]": index is 6, start is 5 and the call gets (5,
            // 25).
            while (start > 0 && (text[start - 1] == '\r' || text[start - 1] == '\n'))
            {
                start--;
            }
            oshape.Text.DeleteCharacters(start, index + "[[tellevio-import]]".Length);
        }

        /// <summary>
        /// Makes the story fit one log line. Null gives "", CR and LF become spaces, and a
        /// 50-character text keeps its first 40 characters followed by "…".
        /// </summary>
        private static string Shorten(string text)
        {
            text = ((text ?? string.Empty).Replace("\r", " ").Replace("\n", " "));
            return (text.Length <= 40) ? text : (text.Substring(0, 40) + "…");
        }
    }
}

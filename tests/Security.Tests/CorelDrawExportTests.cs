using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Tellevio.Base.MSWord;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Export;
using Tellevio.CorelDraw.Models.UIValues;
using Tellevio.CorelDraw.Settings;
using Xunit;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;

namespace Security.Tests
{
    /// <summary>
    /// 008: the text export as 022's Start button runs it, against drawings of the CorelDRAW
    /// stand-in, with the licence not activated.
    /// </summary>
    [Collection("Reporting")]
    public class CorelDrawExportTests
    {
        private static readonly string LongText = string.Concat(Enumerable.Repeat("Sommerschlussverkauf in allen Filialen. ", 8));

        /// <summary>
        /// A new input folder with a report, as 022's ReportPrintingStart makes it, and the drawings
        /// written into it; the settings point at the folder.
        /// </summary>
        internal static string[] NewFolder(params (string Name, string Json)[] drawings)
        {
            string folder = TestFolder.WithReport("cdrexport");
            SettingsContainer.Instance.InputFolder = folder;
            SettingsContainer.Instance.CorelDrawVersion = CDRVersion.CorelDraw2024;
            SettingsContainer.Instance.ExportNotEditable = false;
            SettingsContainer.Instance.ExportLockedText = false;
            SettingsContainer.Instance.ExportOnlyFromLayer = false;
            SettingsContainer.Instance.CreatePDFFile = false;
            SettingsContainer.Instance.SaveSettingsCreateSubFolders = false;
            return drawings.Select(d =>
            {
                string file = Path.Combine(folder, d.Name);
                File.WriteAllText(file, d.Json);
                return file;
            }).ToArray();
        }

        internal static string Drawing(params string[] shapes) =>
            "RIFF{\"pages\":[{\"layers\":[{\"name\":\"Texts\",\"shapes\":[" + string.Join(",", shapes) + "]}]}]}";

        internal static string Frame(int id, string text, string more = "") =>
            "{\"staticID\":" + id + ",\"text\":\"" + text + "\"" + more + "}";

        private static string[] WordParagraphs(string file)
        {
            using WordprocessingDocument word = WordprocessingDocument.Open(file, false);
            return word.MainDocumentPart.Document.Body.Descendants<Paragraph>().Select(p => p.InnerText).Where(t => t.Length > 0).ToArray();
        }

        /// <summary>
        /// The per-file loop of 022's export branch: the progress handler on the static event, then
        /// ExportTextFrame for each selected file.
        /// </summary>
        private static List<(int Frame, int Total)> Export(object app, params string[] files)
        {
            List<(int, int)> progress = new List<(int, int)>();
            EventHandler handler = (sender, args) => progress.Add((((Progress_Args)args).TextFrame, ((Progress_Args)args).TextFrameTotal));
            TextPreprocessing.TextframeProcessed += handler.Invoke;
            try
            {
                foreach (string file in files)
                {
                    new Reporting().SetDocumentsAndFrameValues2Zero();
                    ExportDocuments.ExportTextFrame(file, app);
                }
            }
            finally
            {
                TextPreprocessing.TextframeProcessed -= handler.Invoke;
            }
            return progress;
        }

        [Fact]
        public void ExportWritesTheDocxOfEachDocument()
        {
            string[] files = NewFolder(
                ("flyer.cdr", Drawing(Frame(1, "Summer sale"), Frame(2, LongText), "{\"staticID\":3,\"type\":7,\"shapes\":[" + Frame(4, "In a group") + "]}",
                    Frame(5, "Hidden frame", ",\"visible\":false"), Frame(6, "Locked frame", ",\"locked\":true"))),
                ("poster.cdr", Drawing(Frame(7, "Opening hours"), Frame(8, "Mo\\r\\nFr"))));
            object app = CorelDraw_Tasks.StartCorelDraw();

            List<(int Frame, int Total)> progress = Export(app, files);

            // One event a text frame, before it is counted; each document counts from zero.
            Assert.Equal(new[] { (0, 5), (1, 5), (2, 5), (3, 5), (4, 5), (0, 2), (1, 2) }, progress);

            // Each frame under its header, hidden and locked frames left out; the frames follow their
            // files' write times, which may tie. No XML file is written beside the drawing.
            Assert.False(File.Exists(files[0] + ".xml"));
            string[] flyerWord = WordParagraphs(files[0] + ".docx");
            Assert.Equal(6, flyerWord.Length);
            Assert.All(new[] { "[[tellevio-import id=\"1\"]]  PAGE: 1  LAYER: Texts|Summer sale", "[[tellevio-import id=\"2\"]]  PAGE: 1  LAYER: Texts|" + LongText, "[[tellevio-import id=\"4\"]]  PAGE: 1  LAYER: Texts|In a group" },
                frame => Assert.Contains(frame + "|", string.Join("|", flyerWord) + "|"));
            // Paragraph text keeps its line break as a new paragraph.
            string[] posterWord = WordParagraphs(files[1] + ".docx");
            Assert.Equal(5, posterWord.Length);
            Assert.Contains("[[tellevio-import id=\"8\"]]  PAGE: 1  LAYER: Texts|Mo|Fr", string.Join("|", posterWord));

            // The per-export folders are removed, and the drawings are left as they were.
            Assert.Empty(Directory.GetDirectories(SettingsContainer.Instance.InputFolder));
            Assert.Contains("\"locked\":true", File.ReadAllText(files[0]));
        }

        [Fact]
        public void ExportSettingsTakeHiddenAndLockedFramesAndCopyResultsIntoLanguageFolders()
        {
            string[] files = NewFolder(("flyer.cdr", Drawing(Frame(5, "Hidden frame", ",\"visible\":false"), Frame(6, "Locked frame", ",\"locked\":true"))));
            SettingsContainer.Instance.ExportNotEditable = true;
            SettingsContainer.Instance.ExportLockedText = true;
            SettingsContainer.Instance.CreatePDFFile = true;
            SettingsContainer.Instance.SaveSettingsCreateSubFolders = true;
            SettingsContainer.Instance.LanguageFolders.Clear();
            SettingsContainer.Instance.LanguageFolders.Add(new LanguageFoldersforGrid { LanguageFolders = "de", ActivateFolder = true });
            SettingsContainer.Instance.LanguageFolders.Add(new LanguageFoldersforGrid { LanguageFolders = "fr", ActivateFolder = false });

            Export(CorelDraw_Tasks.StartCorelDraw(), files);

            string[] word = WordParagraphs(files[0] + ".docx");
            Assert.Contains("Hidden frame", word);
            Assert.Contains("Locked frame", word);
            // The PDF and the Word file go into the active language folder only.
            string folder = SettingsContainer.Instance.InputFolder;
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(folder, "de", "flyer.pdf")));
            Assert.Equal(word, WordParagraphs(Path.Combine(folder, "de", "flyer.cdr.docx")));
            Assert.Equal(new[] { Path.Combine(folder, "de") }, Directory.GetDirectories(folder));
            SettingsContainer.Instance.LanguageFolders.Clear();
        }

        [Fact]
        public void ExportOfAMissingOrTextlessDocumentWritesNoWordFile()
        {
            string[] files = NewFolder(("empty.cdr", Drawing("{\"staticID\":1,\"type\":3}")));
            object app = CorelDraw_Tasks.StartCorelDraw();

            Export(app, files[0], files[0] + ".missing");

            // Neither a drawing without text frames nor a missing one gets a Word file.
            Assert.False(File.Exists(files[0] + ".docx"));
            Assert.False(File.Exists(files[0] + ".missing.docx"));
        }
    }
}

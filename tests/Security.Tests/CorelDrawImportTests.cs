using System;
using System.Collections.Generic;
using System.IO;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Tellevio.Base.MSWord;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Export;
using Tellevio.CorelDraw.Import;
using Tellevio.CorelDraw.Settings;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// 006: the import of translated Word files into CorelDRAW documents, called as the main
    /// window's Start button does, against the CorelDRAW stand-in. The program is not activated, so
    /// the import runs in trial mode.
    /// </summary>
    [Collection("Reporting")]
    public class CorelDrawImportTests
    {
        // Page 1: frame 2 on one layer and frame 3 in a group on another; page 2: frames 1 and 4.
        // A frame holds width characters a line and height lines.
        private const string Drawing = "RIFF{\"pages\":[{\"layers\":["
            + "{\"name\":\"Back\",\"shapes\":[{\"staticID\":2,\"text\":\"Opening hours\",\"width\":30,\"height\":2}]},"
            + "{\"name\":\"Texts\",\"shapes\":[{\"staticID\":5,\"type\":7,\"shapes\":[{\"staticID\":3,\"text\":\"In a group\",\"width\":20,\"height\":2}]}]}]},"
            + "{\"layers\":[{\"name\":\"Texts\",\"shapes\":[{\"staticID\":1,\"text\":\"Summer sale\",\"width\":20,\"height\":1},"
            + "{\"staticID\":4,\"text\":\"Welcome\",\"width\":40,\"height\":2}]}]}]}";

        private static string NewFolder()
        {
            string folder = TestFolder.WithReport("cdrimport");
            SettingsContainer.Instance.InputFolder = folder;
            SettingsContainer.Instance.CheckOverflowAfterImport = true;
            SettingsContainer.Instance.CreatePDFFileImport = false;
            File.WriteAllText(Path.Combine(folder, "flyer.cdr"), Drawing);
            return folder;
        }

        private static string Word(string folder, params string[] paragraphs)
        {
            string file = Path.Combine(folder, "flyer.cdr.docx");
            using WordDocument word = new WordDocument();
            word.EnsureMinimal();
            foreach (string paragraph in paragraphs)
            {
                word.LastSection.AddParagraph().AppendText(paragraph);
            }
            word.Save(file, FormatType.Docx);
            return file;
        }

        private static Dictionary<int, string> SavedTexts(dynamic app, string folder)
        {
            dynamic doc = CorelDraw_Tasks.OpenFilterDocument(app, Path.Combine(folder, "flyer.cdr"));
            Dictionary<int, string> texts = new Dictionary<int, string>();
            for (int page = 1; page <= doc.Pages.Count; page++)
            {
                foreach (dynamic shape in CorelDrawShapes.TextShapes(doc.Pages[page]))
                {
                    texts[(int)shape.StaticID] = (string)shape.Text.Story;
                }
            }
            CorelDraw_Tasks.CloseFilterDocument(doc, false);
            return texts;
        }

        private static string Report() => new WordDocument(Reporting.reportPath).GetText();

        [Fact]
        public void TranslatedWordFileGoesIntoTheFramesOfTheSavedDocumentAndOverflowIsReported()
        {
            string folder = NewFolder();
            string file = Word(folder, "Exported by Tellevio",
                "[[tellevio-import id=\"1\"]]", "Großer Sommerschlussverkauf in allen Filialen",
                "[[tellevio-import id=\"3\"]]", "In der Gruppe",
                "[[tellevio-import id=\"4\"]]", "Willkommen [{Tellevio Converter Trial}]");
            dynamic app = CorelDraw_Tasks.StartCorelDraw();
            List<(int, int)> progress = new List<(int, int)>();
            EventHandler<Progress_Args> handler = (sender, args) => progress.Add((args.TextFrame, args.TextFrameTotal));
            ImportTextCreation.TextframeProcessedImport += handler;
            OverflowCheck.Clear();
            new Reporting().SetDocumentsAndFrameValues2Zero();
            try
            {
                ImportDocuments.ImportFilesWithText(file, app);
            }
            finally
            {
                ImportTextCreation.TextframeProcessedImport -= handler;
            }

            // Every text frame of both pages, the one without a translation kept as it was; the
            // trial version's mark is replaced as the program is not activated.
            Assert.Equal(new Dictionary<int, string> { [1] = "Großer Sommerschlussverkauf in allen Filialen", [2] = "Opening hours", [3] = "In der Gruppe", [4] = "Willkommen {Tellevio.}" }, SavedTexts(app, folder));
            Assert.Equal(new[] { (0, 4), (1, 4), (2, 4), (3, 4) }, progress);
            Assert.Equal(10, Reporting.NumberWordsDocument);
            OverflowEntry overflow = Assert.Single(OverflowCheck.Results);
            Assert.Equal((1, 2, "Texts"), (overflow.StaticId, overflow.Page, overflow.Layer));
            Assert.Contains("Überlauf: Texts File: flyer.cdr Seite: 2 Shape: 1 Text: Großer Sommerschlussverkauf", Report());
            Assert.True(File.Exists(Path.Combine(folder, "flyer.pdf")));
            // The folder of the split Word file is gone.
            Assert.Empty(Directory.GetDirectories(folder));
        }

        [Fact]
        public void MissingLayoutFileUnknownIdsAndWordFilesWithoutMarkersAreReported()
        {
            string folder = NewFolder();
            dynamic app = CorelDraw_Tasks.StartCorelDraw();

            // The layout file is the Word file's name less its last extension.
            ImportDocuments.ImportFilesWithText(Path.Combine(folder, "poster.cdr.docx"), app);
            Assert.Contains("DOCX-Dokument mit dem Zielnamen ist nicht vorhanden" + Path.Combine(folder, "poster.cdr"), Report());

            // An id that no frame has, and a marker without id: neither text goes in.
            ImportDocuments.ImportFilesWithText(Word(folder, "[[tellevio-import id=\"99\"]]", "Verloren", "[[tellevio-import 1]]", "Verworfen"), app);
            Assert.Contains("a file with ID 99 was found, but it did not match a text body", Report());
            Assert.Contains("Marker not supported (expected [[tellevio-import id=\"N\"]]): [[tellevio-import 1]]", Report());
            Assert.Equal("Summer sale", SavedTexts(app, folder)[1]);

            // Without any marker nothing is imported, and the split folder is still removed.
            ImportDocuments.ImportFilesWithText(Word(folder, "Sommerschlussverkauf"), app);
            Assert.Contains("FEHLER BEIM ERSTELLEN DER TEXTDATEI!", Report());
            Assert.Empty(Directory.GetDirectories(folder));
        }

        [Fact]
        public void ImportWithCreatePdfWritesThePdfOfTheImportedDrawing()
        {
            string folder = NewFolder();
            SettingsContainer.Instance.CreatePDFFileImport = true;
            string file = Word(folder, "[[tellevio-import id=\"1\"]]", "Sommerschlussverkauf");

            ImportDocuments.ImportFilesWithText(file, CorelDraw_Tasks.StartCorelDraw());

            SettingsContainer.Instance.CreatePDFFileImport = false;
            Assert.Contains("Sommerschlussverkauf", File.ReadAllText(Path.ChangeExtension(file, ".pdf")));
        }

        [Fact]
        public void ExportedWordFileComesBackIntoTheDrawingOnceTranslated()
        {
            string folder = NewFolder();
            string drawing = Path.Combine(folder, "flyer.cdr");
            SettingsContainer.Instance.ExportNotEditable = false;
            SettingsContainer.Instance.ExportOnlyFromLayer = false;
            SettingsContainer.Instance.CreatePDFFile = false;
            SettingsContainer.Instance.SaveSettingsCreateSubFolders = false;
            dynamic app = CorelDraw_Tasks.StartCorelDraw();
            ExportDocuments.ExportTextFrame(drawing, app);

            // The translator's work on the exported Word file.
            using (WordDocument word = new WordDocument(drawing + ".docx"))
            {
                word.Replace("Welcome", "Willkommen", true, true);
                word.Save(drawing + ".docx", FormatType.Docx);
            }
            ImportDocuments.ImportFilesWithText(drawing + ".docx", app);

            Dictionary<int, string> texts = SavedTexts(app, folder);
            Assert.Equal("Willkommen", texts[4]);
            Assert.Equal("Summer sale", texts[1]);
        }
    }
}

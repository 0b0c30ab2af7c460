using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ObvoTra;
using PhotoshopStandIn;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Tellevio.Base.MSWord;
using Tellevio.Base.XML;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Settings;
using UglyToad.PdfPig;
using Xunit;
using Resources = Tellevio.Photoshop.Language.Resources;

namespace Security.Tests
{
    /// <summary>
    /// 017: the import of translated DOCX and XML files back into Photoshop documents, as 023's
    /// import task calls it, against the Photoshop stand-in. The import writes to the shared report.
    /// </summary>
    [Collection("Reporting")]
    public class PhotoshopImportTests : PhotoshopRun
    {
        private const string Layout = "[{\"name\":\"Group\",\"layers\":[{\"name\":\"Body\",\"text\":\"Short\",\"font\":\"ArialMT\",\"size\":10,\"box\":[100,24]}]},"
            + "{\"name\":\"Photo\",\"kind\":\"psSmartObjectLayer\"},{\"name\":\"Title\",\"text\":\"Hello\",\"font\":\"ArialMT\",\"size\":24}]";

        public PhotoshopImportTests() : base("psimport")
        {
            OverflowCheck.Clear();
        }

        /// <summary>
        /// A document and its text-only export: one frame a text layer, named by TFId in the
        /// import's walk order (top-level layers first, then the layer sets).
        /// </summary>
        private string Exported(string layers, params (long TFId, string Layer, string Text)[] frames)
        {
            string psd = Path.Combine(folder, Guid.NewGuid() + ".psd");
            File.WriteAllText(psd, "{\"layers\":" + layers + "}");
            TellevioXmlSerializer.Serialize(psd + ".xml", new PSDocumentAttribute
            {
                ExportSettingTypeTextOnly = true,
                AITextFrames = frames.Select(f => new TextFrameAttributes { TFId = f.TFId, LayerName = f.Layer, LayerVisible = true, ArtlayerContent = f.Text, ArtlayerFont = "ArialMT", ArtlayerFontSize = 10, TextframeTypeInfo = PSLayerKind.psTextLayer }).ToList()
            });
            return psd;
        }

        /// <summary>The DOCX as the export lays it out: a header row, then a numbered row and a spacer row a text.</summary>
        private static void TranslatedDocx(string psd, params string[][] paragraphs)
        {
            TellevioWordTasks.CreateWordDocWithTableExport(psd + ".docx", null);
            using WordDocument document = new WordDocument(psd + ".docx", FormatType.Docx);
            WTable table = document.Sections[0].Tables[0];
            for (int i = 0; i < paragraphs.Length; i++)
            {
                WTableRow row = table.AddRow();
                row.Cells[0].AddParagraph().AppendText((i + 1).ToString());
                foreach (string text in paragraphs[i])
                    row.Cells[1].AddParagraph().AppendText(text);
                table.AddRow();
            }
            document.Save(psd + ".docx", FormatType.Docx);
        }

        private static IEnumerable<JsonElement> Layers(JsonElement parent) =>
            parent.GetProperty("layers").EnumerateArray().SelectMany(l => l.TryGetProperty("layers", out _) ? Layers(l) : new[] { l });

        /// <summary>The saved stand-in file's layers by name.</summary>
        private static Dictionary<string, JsonElement> Saved(string psd) =>
            Layers(JsonDocument.Parse(File.ReadAllText(psd)).RootElement).ToDictionary(l => l.GetProperty("name").GetString());

        private static string Report()
        {
            using WordDocument report = new WordDocument(Reporting.reportPath, FormatType.Docx);
            return report.GetText();
        }

        [Fact]
        public void TranslatedDocxIsImportedAndTheOverflowReported()
        {
            string body = "Ein viel längerer Text, der nicht mehr in den Rahmen passt";
            string psd = Exported(Layout, (1, "Title", "Hello"), (2, "Body", "Short"));
            TranslatedDocx(psd, new[] { "Hallo", "Welt" }, new[] { body });
            List<(int, int)> progress = new List<(int, int)>();
            EventHandler<Progress_Args> onFrame = (sender, e) => progress.Add((e.TextFrame, e.TextFrameTotal));
            AITextframeAttributesCreationImport.TextframeProcessedImport += onFrame;
            new Reporting().SetDocumentsAndFrameValues2Zero();
            try
            {
                ImportDocuments.ImportDocument(psd + ".docx", app);
            }
            finally
            {
                AITextframeAttributesCreationImport.TextframeProcessedImport -= onFrame;
            }

            // The DOCX's second column, header row and spacer rows left aside, went into the XML
            // companion, and from there into the layers by TFId; DOCX paragraphs are layer paragraphs.
            Assert.Equal(new[] { "Hallo\nWelt", body }, TellevioXmlSerializer.Deserialize<PSDocumentAttribute>(psd + ".xml").AITextFrames.Select(f => f.ArtlayerContent));
            Dictionary<string, JsonElement> saved = Saved(psd);
            Assert.Equal("Hallo\rWelt", saved["Title"].GetProperty("text").GetString());
            Assert.Equal(body, saved["Body"].GetProperty("text").GetString());
            Assert.Equal(new[] { (1, 2), (2, 2) }, progress);
            Assert.Equal(13, Reporting.NumberWordsDocument);
            Assert.Equal(0, app.Documents.Count);

            // 57 characters at 20 a line need 3 lines of 12 pt in a 24 pt box; the title is point text.
            OverflowEntry overflow = Assert.Single(OverflowCheck.Results);
            Assert.Equal(("Body", 2L, 150, Path.GetFileName(psd)), (overflow.LayerName, overflow.FrameNumber, overflow.NeedsPercent, overflow.DocumentName));
        }

        [Fact]
        public void TranslatedXmlIsImportedAndPrintedToPdf()
        {
            SettingsContainer.Instance.CreatePDFFileImport = true;
            SettingsContainer.Instance.CheckOverflowAfterImport = false;
            string psd = Exported(Layout, (1, "Title", "Guten\nTag"), (2, "Body", "Kurz"));

            ImportDocuments.ImportDocument(psd + ".xml", app);

            Dictionary<string, JsonElement> saved = Saved(psd);
            Assert.Equal(("Guten\rTag", "Kurz"), (saved["Title"].GetProperty("text").GetString(), saved["Body"].GetProperty("text").GetString()));
            using (PdfDocument pdf = PdfDocument.Open(psd + ".pdf"))
                Assert.Contains("Kurz", pdf.GetPage(1).Text);
            Assert.Empty(OverflowCheck.Results);
        }

        [Fact]
        public void FontMappingChangesTheFontOfTheWrittenLayers()
        {
            PsApplication.InstalledFonts.AddRange(new[] { "ArialMT", "Helvetica" });
            SettingsContainer.Instance.UseFontMappingOnImport = true;
            SettingsContainer.Instance.FontMappings.Add(new FontMappingEntry { SearchFont = "ArialMT", ReplaceFont = "Helvetica" });
            string psd = Exported(Layout, (1, "Title", "Hallo"), (2, "Body", "Kurz"));

            ImportDocuments.ImportDocument(psd + ".xml", app);

            Assert.All(Saved(psd).Values.Where(l => l.TryGetProperty("text", out _)), l => Assert.Equal("Helvetica", l.GetProperty("font").GetString()));
            Assert.Equal(("ArialMT", "Helvetica", 9), FontMapping.LastResult.Replaced.Single());
        }

        [Fact]
        public void ChosenTextLanguageIsSetOnTheImportedLayers()
        {
            SettingsContainer.Instance.TextLanguageOnImport = "standardGermanLanguage";
            string psd = Exported(Layout, (1, "Title", "Hallo"), (2, "Body", "Kurz"));

            ImportDocuments.ImportDocument(psd + ".xml", app);

            Assert.Equal(new[] { "standardGermanLanguage", "standardGermanLanguage" }, Saved(psd).Values.Where(l => l.TryGetProperty("text", out _)).Select(l => l.GetProperty("language").GetString()));
        }

        [Fact]
        public void PseudoTranslationIsSavedBesideTheDocument()
        {
            SettingsContainer.Instance.PseudoTranslateOnImport = true;
            SettingsContainer.Instance.PseudoTranslateExtraPercent = 50;
            string psd = Exported(Layout, (1, "Title", "Hello"), (2, "Body", "Kurz"));

            ImportDocuments.ImportDocument(psd + ".xml", app);

            // 5 characters at 50% get 3 characters of filler.
            Assert.Equal("[Héĺĺő ĺő]", Saved(PseudoTranslation.OutputPath(psd))["Title"].GetProperty("text").GetString());
            Assert.Equal("Hello", Saved(psd)["Title"].GetProperty("text").GetString());
        }

        [Fact]
        public void PseudoTranslationKeepsLineBreaksAndTrailingSpaces()
        {
            Assert.Equal("[Hî ĺőŕ]  \n \n[Ýő ĺ]", PseudoTranslation.Translate("Hi  \n \nYo", 100));
            Assert.Equal("", PseudoTranslation.Translate("", 100));
        }

        [Fact]
        public void MissingCounterpartStopsTheImport()
        {
            string psd = Exported(Layout, (1, "Title", "Hallo"));
            File.Delete(psd + ".xml");
            TranslatedDocx(psd, new[] { "Hallo" });
            ImportDocuments.ImportDocument(psd + ".docx", app);
            Assert.Contains(Resources.Localize_ImportDocuments_XMLDocNOTexist + psd + ".xml", Report());

            string orphan = Exported(Layout, (1, "Title", "Hallo"));
            File.Delete(orphan);
            ImportDocuments.ImportDocument(orphan + ".xml", app);
            Assert.Contains(Resources.Localize_ImportDocuments_ILUDocNOTexist + orphan, Report());

            Assert.Equal("Hello", Saved(psd)["Title"].GetProperty("text").GetString());
            Assert.Equal(0, app.Documents.Count);
        }

        [Fact]
        public void DocxWithoutTableLeavesTheDocumentUnchanged()
        {
            string psd = Exported(Layout, (1, "Title", "Hallo"));
            TellevioWordTasks.CreateEmptyWordDoc(psd + ".docx", "No table");

            ImportDocuments.ImportDocument(psd + ".docx", app);

            Assert.Contains(Resources.Localize_Word_Tasks_TablesNotFound, Report());
            Assert.Contains(Resources.Localize_ImportDocuments_NotConvertDOCXTable, Report());
            Assert.Equal("Hello", Saved(psd)["Title"].GetProperty("text").GetString());
            Assert.Equal(0, app.Documents.Count);
        }

        [Fact]
        public void LayerWithoutFrameIsReportedAndTheOthersWritten()
        {
            string psd = Exported("[{\"name\":\"A\",\"text\":\"a\"},{\"name\":\"B\",\"text\":\"b\"},{\"name\":\"C\",\"text\":\"c\"}]", (1, "A", "x"), (3, "C", "z"));

            ImportDocuments.ImportDocument(psd + ".xml", app);

            Assert.Contains(Resources.Import_TFnotFound + "2", Report());
            Assert.Equal(new[] { "x", "b", "z" }, Saved(psd).Values.Select(l => l.GetProperty("text").GetString()));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using ObvoTra;
using PhotoshopStandIn;
using Tellevio.Base.MSWord;
using Tellevio.Base.XML;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Export.Preflight;
using Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Settings;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// 010: the Photoshop export and preflight, called as 023's main window and preflight window
    /// call them, against documents of the Photoshop stand-in. The licence is not activated, so texts
    /// longer than ten characters come out scrambled.
    /// </summary>
    [Collection("Reporting")]
    public class PhotoshopExportTests : PhotoshopRun
    {
        public PhotoshopExportTests() : base("psexport")
        {
            SettingsContainer.Instance.InputFolder = folder;
        }

        private string Document(string name, string layers)
        {
            string path = Path.Combine(folder, name + ".psd");
            File.WriteAllText(path, "{\"layers\":" + layers + "}");
            return path;
        }

        private string First => Document("first", "[{\"name\":\"Title\",\"text\":\"Summer sale starts today\",\"font\":\"ArialMT\",\"size\":24},"
            + "{\"name\":\"Photo\"},{\"name\":\"Price\",\"text\":\"9,99 EUR\",\"font\":\"ArialMT\",\"size\":12},"
            + "{\"name\":\"Group\",\"layers\":[{\"name\":\"Body\",\"text\":\"Only while stocks last\",\"font\":\"ArialMT\",\"size\":10}]}]");

        private string Second => Document("second", "[{\"name\":\"Title\",\"text\":\"Hello\",\"font\":\"ArialMT\",\"size\":24},"
            + "{\"name\":\"Note\",\"visible\":false,\"text\":\"Hidden note\",\"font\":\"ArialMT\",\"size\":10}]");

        private static List<TextFrameAttributes> Frames(string path)
        {
            return TellevioXmlSerializer.Deserialize<PSDocumentAttribute>(path + ".xml").AITextFrames;
        }

        private static List<string[]> Rows(string docx)
        {
            using WordprocessingDocument document = WordprocessingDocument.Open(docx, false);
            return document.MainDocumentPart.Document.Body.Descendants<Table>().First().Descendants<TableRow>()
                .Select(r => r.Descendants<TableCell>().Select(c => c.InnerText).ToArray())
                .Where(r => r[0].Length > 0).ToList();
        }

        /// <summary>Not activated: the first seven characters give way to "_Trial_", short texts stay.</summary>
        private static void AssertScrambled(string original, string exported)
        {
            Assert.Equal(original.Length, exported.Length);
            Assert.Equal(original.Substring(7), exported.Replace("_Trial_", ""));
        }

        [Fact]
        public void TextLayersOfTwoDocumentsAreExportedToXmlAndDocx()
        {
            var progress = new List<(int, int)>();
            EventHandler exporter = (s, e) => progress.Add((((Progress_Args)e).TextFrame, ((Progress_Args)e).TextFrameTotal));
            AITextframeAttributesCreationExport.TextframeProcessed += exporter.Invoke;
            try
            {
                foreach (string path in new[] { First, Second })
                    ExportDocuments.ExportPhotoshopDocument(path, app);
            }
            finally
            {
                AITextframeAttributesCreationExport.TextframeProcessed -= exporter.Invoke;
            }

            string first = Path.Combine(folder, "first.psd"), second = Path.Combine(folder, "second.psd");
            List<TextFrameAttributes> frames = Frames(first);
            Assert.Equal(new[] { "Title", "Price", "Body" }, frames.Select(f => f.LayerName));
            Assert.Equal(new[] { "", "", "Group" }, frames.Select(f => f.LayerSetName));
            Assert.Equal(new long[] { 1, 2, 3 }, frames.Select(f => f.TFId));
            Assert.All(frames, f => Assert.Equal(PSLayerKind.psTextLayer, f.TextframeTypeInfo));
            AssertScrambled("Summer sale starts today", frames[0].ArtlayerContent);
            Assert.Equal("9,99 EUR", frames[1].ArtlayerContent);
            AssertScrambled("Only while stocks last", frames[2].ArtlayerContent);
            Assert.Equal(new[] { new[] { "ID", "Text" } }.Concat(frames.Select(f => new[] { f.TFId.ToString(), f.ArtlayerContent })), Rows(first + ".docx"));

            // Hidden layers are exported while ExportNotEditable is on.
            Assert.Equal(new[] { "Title", "Note" }, Frames(second).Select(f => f.LayerName));
            Assert.Equal(3, Rows(second + ".docx").Count);
            Assert.Equal(new[] { (1, 3), (2, 3), (3, 3), (1, 2), (2, 2) }, progress);
            Assert.Equal(0, app.Documents.Count);

            // A document without text layers keeps the table's heading row.
            string blank = Document("blank", "[{\"name\":\"Photo\"}]");
            ExportDocuments.ExportPhotoshopDocument(blank, app);
            Assert.Equal(new[] { new[] { "ID", "Text" } }, Rows(blank + ".docx"));

            // A document that doesn't open leaves no output.
            ExportDocuments.ExportPhotoshopDocument(Path.Combine(folder, "missing.psd"), app);
            Assert.False(File.Exists(Path.Combine(folder, "missing.psd.xml")));
        }

        [Fact]
        public void FormattedExportIsTranslatedAndImportedBack()
        {
            SettingsContainer.Instance.OutputFormatXMLDOCXTextOnly = false;
            SettingsContainer.Instance.OutputFormatXMLDOCX = true;
            string psd = Document("formatted", "[{\"name\":\"Title\",\"text\":\"Hello\\rWorld\",\"font\":\"ArialMT\",\"size\":24},"
                + "{\"name\":\"Group\",\"layers\":[{\"name\":\"Body\",\"text\":\"Short\",\"font\":\"ArialMT\",\"size\":10,\"box\":[100,24]}]}]");

            ExportDocuments.ExportPhotoshopDocument(psd, app);

            // A paragraph of a layer is a run in the XML and a row in the DOCX.
            Assert.Equal(new[] { "Hello|World", "Short" }, Frames(psd).Select(f => string.Join("|", f.TextframeParagraphs.SelectMany(p => p.ParagraphText).Select(c => c.Value))));
            Assert.Equal(new[] { new[] { "ID", "Text" }, new[] { "1", "Hello" }, new[] { "2", "World" }, new[] { "3", "Short" } }, Rows(psd + ".docx"));

            using (WordprocessingDocument docx = WordprocessingDocument.Open(psd + ".docx", true))
                foreach (Text text in docx.MainDocumentPart.Document.Body.Descendants<Text>())
                    text.Text = text.Text.Replace("Hello", "Hallo").Replace("World", "Welt").Replace("Short", "Kurz");
            ImportDocuments.ImportDocument(psd + ".docx", app);

            JsonElement layers = JsonDocument.Parse(File.ReadAllText(psd)).RootElement.GetProperty("layers");
            Assert.Equal("Hallo\rWelt", layers[0].GetProperty("text").GetString());
            JsonElement body = layers[1].GetProperty("layers")[0];
            Assert.Equal(("Kurz", 100), (body.GetProperty("text").GetString(), body.GetProperty("box")[0].GetInt32()));
        }

        [Fact]
        public void LayerSetLayerAndVisibilityFiltersKeepWhatTheSettingsName()
        {
            SettingsContainer settings = SettingsContainer.Instance;
            settings.ExportOnlyFromLayerSet = true;
            settings.LayerSetName = "Group";
            ExportDocuments.ExportPhotoshopDocument(First, app);
            PSDocumentAttribute document = TellevioXmlSerializer.Deserialize<PSDocumentAttribute>(Path.Combine(folder, "first.psd.xml"));
            Assert.Equal(new[] { "Body" }, document.AITextFrames.Select(f => f.LayerName));
            Assert.Equal("Group", document.ExportSettingLayerSetName);

            settings.ExportOnlyFromLayerSet = false;
            settings.ExportOnlyFromLayer = true;
            settings.LayerName = "Title";
            ExportDocuments.ExportPhotoshopDocument(First, app);
            Assert.Equal(new[] { "Title" }, Frames(Path.Combine(folder, "first.psd")).Select(f => f.LayerName));

            settings.ExportOnlyFromLayer = false;
            settings.ExportNotEditable = false;
            ExportDocuments.ExportPhotoshopDocument(Second, app);
            Assert.Equal(new[] { "Title" }, Frames(Path.Combine(folder, "second.psd")).Select(f => f.LayerName));
        }

        [Fact]
        public void PreflightGivesEachDocumentItsStatus()
        {
            PsApplication.InstalledFonts.Add("ArialMT");
            dynamic psApp = DocumentPreflight.StartPhotoshop();
            string clean = Document("clean", "[{\"name\":\"Title\",\"text\":\"Hello\",\"font\":\"ArialMT\",\"size\":24}]");
            string warning = Document("warning", "[{\"name\":\"Note\",\"visible\":false,\"text\":\"Hello\",\"font\":\"ArialMT\",\"size\":10},"
                + "{\"name\":\"Body\",\"text\":\"Far too long for the box\",\"font\":\"ArialMT\",\"size\":10,\"box\":[20,10]},"
                + "{\"name\":\"Empty\",\"text\":\"\",\"font\":\"ArialMT\",\"size\":10}]");
            string problem = Document("problem", "[{\"name\":\"Title\",\"text\":\"Hello\",\"font\":\"Garamond\",\"size\":24}]");
            string broken = Path.Combine(folder, "broken.psd");
            File.WriteAllText(broken, "not a document");

            PreflightFileResult[] results = new[] { clean, warning, problem, broken }.Select(p => (PreflightFileResult)DocumentPreflight.Check(psApp, p)).ToArray();

            Assert.Equal(new[] { PreflightStatus.OK, PreflightStatus.Warning, PreflightStatus.Problem, PreflightStatus.Problem }, results.Select(r => r.Status));
            Assert.Equal(new[] { false, true, true, true }, results.Select(r => r.HasProblems));
            Assert.Empty(results[0].Issues);
            Assert.Equal((3, 1, 1, 1), (results[1].TextLayers, results[1].Hidden, results[1].Overset, results[1].Empty));
            Assert.Equal(new[] { "Garamond" }, results[2].MissingFonts);
            Assert.Equal("Garamond", results[2].FontsText);
            Assert.Single(results[3].Issues);
            Assert.Equal(0, psApp.Documents.Count);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PhotoshopStandIn;
using Tellevio.Base.MSWord;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Settings;
using UglyToad.PdfPig;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// 012: the Photoshop tasks, the font mapping and the overflow check, run against the Photoshop
    /// stand-in, with the layer script TellevioPsText.jsx. The tasks write to the shared report.
    /// </summary>
    [Collection("Reporting")]
    public class PhotoshopBaseTests : PhotoshopRun
    {
        public PhotoshopBaseTests() : base("psbase")
        {
        }

        private string NewDocument(string layers)
        {
            string path = Path.Combine(folder, Guid.NewGuid() + ".psd");
            File.WriteAllText(path, "{\"layers\":" + layers + "}");
            return path;
        }

        [Fact]
        public void DocumentIsOpenedSavedAsPdfAndClosed()
        {
            Assert.IsType<PsApplication>(app);
            Assert.True(Photoshop_Tasks.PhotoshopStarted);
            Assert.Equal("160", Photoshop_Tasks.PhotoshopVersionNumber);
            Assert.Equal(string.Format(Tellevio.Photoshop.Language.Resources.Localize_Photoshop_Tasks_AppStarted, "0.0"), SettingsContainer.Instance.ProgressBarMessage);

            string path = NewDocument("[{\"name\":\"Title\",\"text\":\"Hello\",\"font\":\"ArialMT\",\"size\":24}]");
            dynamic doc = Photoshop_Tasks.OpenFilterDocument(app, path);
            doc.ArtLayers[1].TextItem.Contents = "Hallo";
            Photoshop_Tasks.SaveFilterDocument(doc);
            Assert.Contains("Hallo", File.ReadAllText(path));

            Photoshop_Tasks.CreatePDF(path, doc);
            using (PdfDocument pdf = PdfDocument.Open(Path.ChangeExtension(path, ".pdf")))
                Assert.Contains("Hallo", pdf.GetPage(1).Text);

            // Photoshop stays open after the export when the setting is off.
            doc.ArtLayers[1].TextItem.Contents = "Not saved";
            Photoshop_Tasks.CloseFilterDocument(doc, false);
            Photoshop_Tasks.QuitApp(app);
            Assert.True(Photoshop_Tasks.PhotoshopStarted);
            Assert.Equal(0, app.Documents.Count);
            Assert.DoesNotContain("Not saved", File.ReadAllText(path));

            // A file that isn't there opens as null, and the report says why.
            Assert.Null(Photoshop_Tasks.OpenFilterDocument(app, Path.Combine(folder, "missing.psd")));
        }

        [Fact]
        public void FontMappingReplacesInstalledFontsOnImport()
        {
            PsApplication.InstalledFonts.AddRange(new[] { "MyriadPro-Regular", "Helvetica", "ArialMT" });
            Assert.Equal(new[] { "ArialMT", "Helvetica", "MyriadPro-Regular" }, FontMapping.ReadInstalledFontNames(app));

            SettingsContainer settings = SettingsContainer.Instance;
            settings.UseFontMappingOnImport = true;
            settings.TextLanguageOnImport = "standardGermanLanguage";
            settings.FontMappings.Add(new FontMappingEntry { SearchFont = "ArialMT", ReplaceFont = "Helvetica" });
            settings.FontMappings.Add(new FontMappingEntry { SearchFont = "TimesNewRomanPSMT", ReplaceFont = "Garamond" });
            settings.FontMappings.Add(new FontMappingEntry { SearchFont = "Courier", ReplaceFont = "MyriadPro-Regular" });
            settings.FontMappings.Add(new FontMappingEntry { SearchFont = "Verdana", ReplaceFont = "ArialMT", Enabled = false });
            string path = NewDocument("[{\"name\":\"Title\",\"text\":\"Hello\",\"font\":\"ArialMT\",\"size\":24},"
                + "{\"name\":\"Group\",\"layers\":[{\"name\":\"Body\",\"text\":\"Body text\",\"font\":\"TimesNewRomanPSMT\",\"size\":10,\"box\":[100,40]}]}]");
            dynamic doc = Photoshop_Tasks.OpenFilterDocument(app, path);

            // As the import writes translated frames back: each run's font goes through the mapping.
            FontMapping.StartImport(app);
            PsTextDocumentDto read = PhotoshopTextScript.ReadTextLayers(app, doc);
            List<PsWriteLayerDto> layers = read.Layers.Select((l, i) =>
            {
                ObvoTra.TextFrameAttributes frame = PhotoshopTextScript.ToTextFrame(l, i + 1);
                frame.TextframeParagraphs[0].ParagraphText[0].Value = "Hallo Welt";
                return PhotoshopTextScript.ToWriteLayer(frame, l.Id, true, false);
            }).ToList();
            PsWriteResultDto written = PhotoshopTextScript.WriteTextLayers(app, doc, layers);
            Assert.True(written.Layers.All(l => l.Ok));
            FontReplaceResult result = FontMapping.FinishImport();

            Assert.Equal(("ArialMT", "Helvetica", 10), result.Replaced.Single());
            Assert.Equal(new[] { "Garamond" }, result.MissingTargets);
            Assert.Equal(new[] { "Courier" }, result.NotFound);
            PsTextDocumentDto after = PhotoshopTextScript.ReadTextLayers(app, doc);
            Assert.Equal(new[] { "Helvetica", "TimesNewRomanPSMT" }, after.Layers.Select(l => l.Paragraphs[0].Runs[0].Font));
            Assert.Equal("Group", after.Layers[1].Group);
            Assert.Equal("box", after.Layers[1].Kind);
            Assert.All(after.Layers, l => Assert.Equal("Hallo Welt", l.Paragraphs[0].Runs[0].Text));
            Assert.All(after.Layers, l => Assert.Equal("standardGermanLanguage", l.Paragraphs[0].Runs[0].Language));
            Photoshop_Tasks.CloseFilterDocument(doc, false);
        }

        [Fact]
        public void OverflowCheckReportsChangedLayersThatOutgrowTheirBox()
        {
            string path = NewDocument("[{\"name\":\"Body\",\"text\":\"Short\",\"font\":\"ArialMT\",\"size\":10,\"box\":[100,30]},"
                + "{\"name\":\"Note\",\"text\":\"" + new string('n', 100) + "\",\"font\":\"ArialMT\",\"size\":10,\"box\":[50,12]},"
                + "{\"name\":\"Title\",\"text\":\"Title\",\"font\":\"ArialMT\",\"size\":24}]");
            dynamic doc = Photoshop_Tasks.OpenFilterDocument(app, path);
            Dictionary<long, string> before = OverflowCheck.ReadTexts(app, doc);
            Assert.Equal(3, before.Count);
            OverflowCheck.Clear();

            // 200 characters at 20 a line need 10 lines of 12 pt: four times the box. The title is
            // point text, which has no box; the note overflowed before and did not change.
            doc.ArtLayers[1].TextItem.Contents = new string('x', 200);
            doc.ArtLayers[3].TextItem.Contents = new string('t', 300);
            List<OverflowEntry> found = OverflowCheck.CheckChanged(app, doc, path, before, new Dictionary<long, long> { [1] = 7 });

            OverflowEntry entry = Assert.Single(found);
            Assert.Equal(("Body", 7L, 400), (entry.LayerName, entry.FrameNumber, entry.NeedsPercent));
            Assert.StartsWith("xxx", entry.TextStart);
            Assert.Equal(Path.GetFileName(path), entry.DocumentName);
            Assert.Equal(2, OverflowCheck.LastMeasuredCount);
            Assert.Same(entry, OverflowCheck.Results.Single());
            Photoshop_Tasks.CloseFilterDocument(doc, false);
        }

        [Fact]
        public void ExportedFileIsCopiedToTheActiveLanguageFolders()
        {
            SettingsContainer settings = SettingsContainer.Instance;
            settings.InputFolder = folder;
            settings.SaveSettingsCreateSubFolders = true;
            settings.LanguageFolders = new System.Collections.ObjectModel.ObservableCollection<LanguageFoldersforGrid>
            {
                new LanguageFoldersforGrid { ActivateFolder = true, LanguageFolders = "de" },
                new LanguageFoldersforGrid { ActivateFolder = false, LanguageFolders = "fr" }
            };
            string file = Path.Combine(folder, "a.psd.docx");
            File.WriteAllText(file, "docx");

            HelpersGeneral.SaveinSubDirectories(file);

            Assert.True(File.Exists(Path.Combine(folder, "de", "a.psd.docx")));
            Assert.False(Directory.Exists(Path.Combine(folder, "fr")));
            settings.SaveSettingsCreateSubFolders = false;
        }
    }
}

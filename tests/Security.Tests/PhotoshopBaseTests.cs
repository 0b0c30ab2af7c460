using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tellevio.Base.MSWord;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Settings;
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
            Assert.True(Photoshop_Tasks.PhotoshopStarted);
            Assert.Equal("160", Photoshop_Tasks.PhotoshopVersionNumber);
            Assert.Equal(string.Format(Tellevio.Photoshop.Language.Resources.Localize_Photoshop_Tasks_AppStarted, "0.0"), SettingsContainer.Instance.ProgressBarMessage);

            string path = NewDocument("[{\"name\":\"Title\",\"text\":\"Hello\",\"font\":\"ArialMT\",\"size\":24}]");
            dynamic doc = Photoshop_Tasks.OpenFilterDocument(app, path);
            Photoshop_Tasks.CreatePDF(path, doc);
            Assert.True(File.Exists(Path.ChangeExtension(path, ".pdf")));

            // Photoshop stays open after the export when the setting is off.
            Photoshop_Tasks.CloseFilterDocument(doc, false);
            Photoshop_Tasks.QuitApp(app);
            Assert.True(Photoshop_Tasks.PhotoshopStarted);

            // A file that isn't there opens as null, and the report says why.
            Assert.Null(Photoshop_Tasks.OpenFilterDocument(app, Path.Combine(folder, "missing.psd")));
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

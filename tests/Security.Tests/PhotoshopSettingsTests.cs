using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Tellevio.Base.XML;
using Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Settings;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// 007: the Photoshop program's settings. They are one process-wide object, shared with the
    /// Photoshop base tests, so both run in one collection.
    /// </summary>
    [Collection("Reporting")]
    public class PhotoshopSettingsTests
    {
        [Fact]
        public void FilesToProcessFollowTheTaskAndTheExportedFiles()
        {
            string folder = TestFolder.New("pset");
            foreach (string name in new[] { "a.psd", "b.psd", "a.psd.docx", "a.psd.xml", "c.psd.docx" })
                File.WriteAllText(Path.Combine(folder, name), "");
            SettingsContainer settings = SettingsContainer.Instance;
            settings.InputFolder = folder;

            settings.SelectedTaskValue = TasksSelections.TextExport;
            Assert.Equal(new[] { "a.psd", "b.psd" }, settings.FilesToProcess.Select(f => Path.GetFileName(f.FilePath)).OrderBy(n => n));

            // The import lists the Word files; only one whose document and XML exist can be imported.
            settings.SelectedTaskValue = TasksSelections.TextImport;
            Assert.Equal(ImportFileTypes.DOCX, settings.InputExtensions);
            Assert.Equal(new[] { "a.psd.docx:True", "c.psd.docx:False" },
                settings.FilesToProcess.Select(f => Path.GetFileName(f.FilePath) + ":" + f.DependingFilesExist).OrderBy(n => n));

            settings.InputExtensions = ImportFileTypes.DOCXandXML;
            Assert.Equal(3, settings.FilesToProcess.Count);
        }

        [Fact]
        public void ResetGivesTheDefaultsAndKeepsTheBoundFontList()
        {
            SettingsContainer settings = SettingsContainer.Instance;
            settings.InputFolder = TestFolder.New("pset");
            settings.SelectedTaskValue = TasksSelections.TextImport;
            settings.PhotoshopVersion = PsVersion.Photoshop2021;
            settings.PseudoTranslateExtraPercent = 80;
            settings.OutputFormatXMLDOCX = true;
            var mappings = settings.FontMappings;
            mappings.Add(new FontMappingEntry { SearchFont = "ArialMT", ReplaceFont = "Helvetica" });

            settings.ResetSettings2Default();

            Assert.Equal(TasksSelections.TextExport, settings.SelectedTaskValue);
            Assert.Equal(ImportFileTypes.PSD, settings.InputExtensions);
            Assert.Equal("", settings.InputFolder);
            Assert.Empty(settings.FilesToProcess);
            Assert.Equal(PsVersion.PhotoshopVersion210, settings.PhotoshopVersion);
            Assert.Equal(25, settings.PseudoTranslateExtraPercent);
            Assert.False(settings.OutputFormatXMLDOCX);
            Assert.True(settings.OutputFormatXMLDOCXTextOnly);
            Assert.Equal(Tellevio.Photoshop.Language.Resources.Localize_SettingsContainer_MyProject, settings.ProjectName);
            Assert.Same(mappings, settings.FontMappings);
            Assert.Empty(mappings);
        }

        [Fact]
        public void SettingsFileIsSavedAndLoadedAsTheProgramDoes()
        {
            SettingsContainer settings = SettingsContainer.Instance;
            settings.ResetSettings2Default();
            settings.ProjectID = "P7";
            settings.PhotoshopVersion = PsVersion.Photoshop2022;
            settings.TextLanguageOnImport = "standardGermanLanguage";
            settings.UseFontMappingOnImport = true;
            settings.FontMappings.Add(new FontMappingEntry { SearchFont = "ArialMT", ReplaceFont = "Helvetica" });
            settings.LanguageFolders.Add(new LanguageFoldersforGrid { ActivateFolder = true, LanguageFolders = "de" });
            string file = Path.Combine(TestFolder.New("pset"), "STC4Photoshop2022-Config.xml");

            Assert.True(TellevioXmlSerializer.Serialize(file, settings));
            SettingsContainer loaded = TellevioXmlSerializer.Deserialize<SettingsContainer>(file);

            Assert.NotNull(loaded);
            Assert.NotSame(settings, loaded);
            Assert.Equal("P7", loaded.ProjectID);
            Assert.Equal(PsVersion.Photoshop2022, loaded.PhotoshopVersion);
            Assert.Equal("standardGermanLanguage", loaded.TextLanguageOnImport);
            Assert.True(loaded.UseFontMappingOnImport);
            Assert.Equal("ArialMT>Helvetica", loaded.FontMappings.Select(m => m.SearchFont + ">" + m.ReplaceFont).Single());
            Assert.Equal("de", loaded.LanguageFolders.Single(f => f.ActivateFolder).LanguageFolders);
            settings.ResetSettings2Default();
        }
    }
}

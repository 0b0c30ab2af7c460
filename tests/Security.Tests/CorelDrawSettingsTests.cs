using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Tellevio.Base.XML;
using Tellevio.CorelDraw.Models.UIValues;
using Tellevio.CorelDraw.Settings;
using Xunit;
using CorelDrawTexts = Tellevio.CorelDraw.Language.Resources;

namespace Security.Tests
{
    /// <summary>
    /// 001: the settings of the CorelDRAW program. SettingsContainer.Instance is process-wide, as is
    /// Reporting, so these tests share the Reporting collection.
    /// </summary>
    [Collection("Reporting")]
    public class CorelDrawSettingsTests
    {
        private static string[] Listed(SettingsContainer settings, string folder) =>
            settings.FilesToProcess.Select(f => Path.GetRelativePath(folder, f.FilePath)).OrderBy(f => f).ToArray();

        [Fact]
        public void InputFolderListsTheFilesOfTheTaskWithAndWithoutSubfolders()
        {
            string folder = TestFolder.New("cdrsettings");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            // The import lists the exported Word files (as its pattern names them) and selects only
            // those with their drawing beside them.
            string translated = CorelDrawTexts.JSONJFileImportPattern.TrimStart('*');
            foreach (string file in new[] { "a.cdr", "notes.txt", "a.cdr" + translated, "lost.cdr" + translated, "sub/b.cdr" })
            {
                File.WriteAllText(Path.Combine(folder, file), "");
            }
            SettingsContainer settings = SettingsContainer.Instance;
            settings.ResetSettings2Default();

            settings.InputFolder = folder;
            Assert.Equal(new[] { "a.cdr" }, Listed(settings, folder));
            settings.InputIncludeSubdirectories = true;
            Assert.Equal(new[] { "a.cdr", Path.Combine("sub", "b.cdr") }, Listed(settings, folder));
            Assert.All(settings.FilesToProcess, f => Assert.True(f.Selected));

            settings.SelectedTaskValue = TasksSelections.TextImport;
            Assert.Equal(ImportFileTypes.DOCX, settings.InputExtensions);
            Assert.Equal(new[] { "a.cdr" + translated, "lost.cdr" + translated }, Listed(settings, folder));
            Assert.Equal(new[] { true, false }, settings.FilesToProcess.OrderBy(f => f.FilePath).Select(f => f.Selected).ToArray());

            settings.InputFolder = Path.Combine(folder, "missing");
            Assert.Empty(settings.FilesToProcess);
        }

        [Fact]
        public void AFolderChangeAnnouncesTheFileListThatTheDocumentSelectionReads()
        {
            SettingsContainer settings = SettingsContainer.Instance;
            settings.ResetSettings2Default();
            List<string> changed = new List<string>();
            PropertyChangedEventHandler listener = (sender, e) => changed.Add(e.PropertyName);
            settings.PropertyChanged += listener;
            settings.InputFolder = TestFolder.New("cdrsettings");
            settings.PropertyChanged -= listener;

            // WindowDocumentSelection binds its list anew on this name.
            Assert.Contains(nameof(SettingsContainer.FilesToProcess), changed);
        }

        [Fact]
        public void ResetSettings2DefaultRestoresTheDefaultsAndAnnouncesBaseProperties()
        {
            SettingsContainer settings = SettingsContainer.Instance;
            settings.SelectedTaskValue = TasksSelections.TextImport;
            settings.ProjectName = "Other";
            settings.CorelDrawVersion = CDRVersion.CorelDraw2025;
            settings.CreatePDFFile = true;
            settings.OutputFormatXMLDOCXTextOnly = false;
            settings.CheckOverflowAfterImport = false;
            settings.SortFramesMode = 2;
            List<string> changed = new List<string>();
            PropertyChangedEventHandler listener = (sender, e) => changed.Add(e.PropertyName);
            settings.PropertyChanged += listener;
            settings.ResetSettings2Default();
            settings.PropertyChanged -= listener;

            Assert.Equal(TasksSelections.TextExport, settings.SelectedTaskValue);
            Assert.Equal(ImportFileTypes.CDR, settings.InputExtensions);
            Assert.Equal(CorelDrawTexts.Localize_SettingsContainer_MyProject, settings.ProjectName);
            Assert.Equal(CDRVersion.X6, settings.CorelDrawVersion);
            Assert.False(settings.CreatePDFFile);
            Assert.True(settings.OutputFormatXMLDOCXTextOnly);
            Assert.True(settings.CheckOverflowAfterImport);
            Assert.Equal(0, settings.SortFramesMode);
            // The base class's properties reach the same listeners as the container's own.
            Assert.Contains("ProjectName", changed);
            Assert.Contains("ProjectID", changed);
            Assert.Contains("CorelDrawVersion", changed);
        }

        [Fact]
        public void SettingsFileIsSavedAtExitAndLoadedAtStart()
        {
            string folder = TestFolder.New("cdrsettings");
            string file = Path.Combine(folder, "TellevioSettings.xml");
            SettingsContainer settings = SettingsContainer.Instance;
            settings.ResetSettings2Default();
            settings.InputFolder = folder;
            settings.ProjectName = "Flyer";
            settings.CorelDrawVersion = CDRVersion.CorelDraw2024;
            settings.SaveSettingsCreateSubFolders = true;
            settings.LanguageFolders.Add(new LanguageFoldersforGrid { ActivateFolder = true, LanguageFolders = "de-DE" });

            // As 022's App: Serialize on exit, Deserialize at the next start, then SetInstance.
            Assert.True(TellevioXmlSerializer.Serialize(file, SettingsContainer.Instance));
            SettingsContainer loaded = TellevioXmlSerializer.Deserialize<SettingsContainer>(file);
            Assert.NotNull(loaded);
            SettingsContainer.SetInstance(loaded);

            Assert.Same(loaded, SettingsContainer.Instance);
            Assert.Equal(folder, SettingsContainer.Instance.InputFolder);
            Assert.Equal("Flyer", SettingsContainer.Instance.ProjectName);
            Assert.Equal(CDRVersion.CorelDraw2024, SettingsContainer.Instance.CorelDrawVersion);
            Assert.True(SettingsContainer.Instance.SaveSettingsCreateSubFolders);
            Assert.Equal("de-DE", Assert.Single(SettingsContainer.Instance.LanguageFolders).LanguageFolders);
        }
    }
}

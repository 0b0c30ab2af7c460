using System;
using System.IO;
using PhotoshopStandIn;
using Tellevio.Base.MSWord;
using Tellevio.Photoshop.Base;
using Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Settings;

namespace Security.Tests
{
    /// <summary>
    /// Folders of the tests' own under the temp folder.
    /// </summary>
    internal static class TestFolder
    {
        internal static string New(string prefix)
        {
            string folder = Path.Combine(Path.GetTempPath(), prefix + "-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A new folder with an empty report in it, as the main windows make one before a run.
        /// </summary>
        internal static string WithReport(string prefix)
        {
            string folder = New(prefix);
            TellevioWordTasks.CreateReportFilePath(Path.Combine(folder, "report.docx"));
            TellevioWordTasks.CreateEmptyWordDoc(Reporting.reportPath, "Report");
            return folder;
        }
    }

    /// <summary>
    /// Tests of a Photoshop run: a folder with a report, the default settings for Photoshop 2022,
    /// and Photoshop started through the stand-in.
    /// </summary>
    public abstract class PhotoshopRun
    {
        protected readonly string folder;

        protected readonly dynamic app;

        protected PhotoshopRun(string prefix)
        {
            folder = TestFolder.WithReport(prefix);
            // Touching the stand-in loads it, so that its ProgID answers.
            PsApplication.InstalledFonts.Clear();
            SettingsContainer.Instance.ResetSettings2Default();
            SettingsContainer.Instance.PhotoshopVersion = PsVersion.Photoshop2022;
            app = Photoshop_Tasks.StartPhotoshop();
        }
    }
}

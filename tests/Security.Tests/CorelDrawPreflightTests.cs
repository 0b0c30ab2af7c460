using System.IO;
using System.Linq;
using Tellevio.CorelDraw.Export.Preflight;
using Tellevio.CorelDraw.Language;
using Xunit;
using static Security.Tests.CorelDrawExportTests;

namespace Security.Tests
{
    /// <summary>
    /// 008: the preflight as 022's WindowPreflightResults runs it, against drawings of the CorelDRAW
    /// stand-in. The window alone writes the CSV, so the results it writes from are checked.
    /// </summary>
    [Collection("Reporting")]
    public class CorelDrawPreflightTests
    {
        [Fact]
        public void PreflightRatesACleanDocumentOkAndFindsProblems()
        {
            string[] files = NewFolder(
                ("clean.cdr", Drawing(Frame(1, "Summer sale", ",\"font\":\"Arial\",\"width\":20,\"height\":1"))),
                ("problem.cdr", Drawing(Frame(1, "Summer sale", ",\"font\":\"Brand Sans\""), Frame(2, "Far too long for this frame", ",\"font\":\"Arial\",\"width\":10,\"height\":1"),
                    Frame(3, " "), Frame(4, "Hidden", ",\"visible\":false"))),
                ("notes.cdr", "plain text"));
            dynamic app = DocumentPreflight.StartCorelDraw();
            // The fonts CorelDRAW knows; Windows' own list can't be read here.
            app.FontList.Add("Arial");

            PreflightFileResult[] results = files.Select(file => (PreflightFileResult)DocumentPreflight.CheckFile(app, file)).ToArray();

            PreflightFileResult clean = results[0];
            Assert.Equal((PreflightStatus.OK, false, Resources.Preflight_StatusOK, Resources.Preflight_FontsOK, "CorelDRAW 2022 (24)"), (clean.Status, clean.HasProblems, clean.StatusText, clean.FontsText, clean.SavedWith));
            Assert.Equal(new[] { Resources.Preflight_NoProblems }, clean.Issues);

            PreflightFileResult problem = results[1];
            Assert.Equal((PreflightStatus.Problem, true, 4, 1, 1, 1), (problem.Status, problem.HasProblems, problem.TextShapes, problem.Empty, problem.Hidden, problem.Overset));
            Assert.Equal(new[] { "Brand Sans" }, problem.MissingFonts);
            Assert.Equal(string.Format(Resources.Preflight_FontsMissing, 1), problem.FontsText);
            Assert.Contains(string.Format(Resources.Preflight_HiddenNotExported, 1), problem.Issues);
            Assert.Contains(string.Format(Resources.Preflight_MissingFonts, "Brand Sans"), problem.Issues);

            // A file without the RIFF or ZIP header is not opened.
            Assert.Equal((PreflightStatus.Problem, "-"), (results[2].Status, results[2].FontsText));
            Assert.Contains(Resources.Preflight_NotACdrFile, results[2].Issues);
        }

        [Fact]
        public void IssuesWithoutMissingFontsGiveAWarning()
        {
            string[] files = NewFolder(("locked.cdr", Drawing(Frame(1, "Locked", ",\"locked\":true"))));
            dynamic app = DocumentPreflight.StartCorelDraw();

            PreflightFileResult result = DocumentPreflight.CheckFile(app, files[0]);

            // Without any known font list no font counts as missing.
            Assert.Equal((PreflightStatus.Warning, true, Resources.Preflight_FontsOK), (result.Status, result.HasProblems, result.FontsText));
            Assert.Equal(new[] { string.Format(Resources.Preflight_LockedNotExported, 1) }, result.Issues);
        }

        [Fact]
        public void SavedWithNamesTheVersion()
        {
            Assert.Equal(
                new[] { "CorelDRAW 12 (12)", "CorelDRAW X3 (13)", "CorelDRAW 2017 (19)", "CorelDRAW 2024 (25)", "CorelDRAW 2023 (24.3)", "CorelDRAW (v25.0)", "CorelDRAW (v0)" },
                new[] { 12, 13, 19, 25, 243, 250, 0 }.Select(DocumentPreflight.SavedWithName));
        }
    }
}

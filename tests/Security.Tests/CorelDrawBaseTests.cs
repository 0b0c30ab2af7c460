using System;
using System.IO;
using System.Linq;
using Tellevio.Base.MSWord;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Models.UIValues;
using Tellevio.CorelDraw.Settings;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// 009: the CorelDRAW helpers as the export and import call them, against the CorelDRAW
    /// stand-in. They write to the shared report and read the shared settings.
    /// </summary>
    [Collection("Reporting")]
    public class CorelDrawBaseTests
    {
        // A page with a text frame, a group holding a text frame, and a shape without text; a
        // frame holds width characters a line and height lines.
        private const string Drawing = "RIFF{\"pages\":[{\"layers\":[{\"name\":\"Texts\",\"shapes\":["
            + "{\"staticID\":1,\"text\":\"Summer sale\",\"width\":20,\"height\":1},"
            + "{\"staticID\":2,\"type\":7,\"shapes\":[{\"staticID\":3,\"text\":\"In a group\",\"width\":20,\"height\":1},{\"staticID\":5,\"type\":3}]},"
            + "{\"staticID\":4,\"type\":3},"
            + "{\"staticID\":6,\"text\":\"Logo\",\"textType\":0}]}]}]}";

        private static string NewDrawing()
        {
            string folder = TestFolder.WithReport("cdrbase");
            string file = Path.Combine(folder, "flyer.cdr");
            File.WriteAllText(file, Drawing);
            return file;
        }

        [Fact]
        public void StandInStartsOpensListsTextShapesSavesAndCloses()
        {
            string file = NewDrawing();
            SettingsContainer.Instance.CorelDrawVersion = CDRVersion.CorelDraw2024;
            dynamic app = CorelDraw_Tasks.StartCorelDraw();
            Assert.Equal("25", CorelDraw_Tasks.CorelDrawVersionNumber);
            Assert.True(CorelDraw_Tasks.CorelDrawStarted);

            dynamic doc = CorelDraw_Tasks.OpenFilterDocument(app, file);
            Assert.Same(doc, CorelDraw_Tasks.FindOpenDocument(app, file));
            // Top-level text frames and those inside groups, in document order.
            object page = doc.Pages[1];
            Assert.Equal(new[] { 1, 3, 6 }, CorelDrawShapes.TextShapes(page).Select(s => (int)((dynamic)s).StaticID).ToArray());

            CorelDraw_Tasks.CreatePDF(file, doc, app);
            Assert.True(File.Exists(Path.ChangeExtension(file, ".pdf")));
            CorelDraw_Tasks.CloseFilterDocument(doc, false);
            Assert.Null(CorelDraw_Tasks.FindOpenDocument(app, file));

            // A file that is not there is reported, and no document comes back.
            Assert.Null(CorelDraw_Tasks.OpenFilterDocument(app, file + ".missing"));
        }

        [Fact]
        public void OverflowIsRecordedOnlyForChangedTextThatOverflows()
        {
            string file = NewDrawing();
            dynamic app = CorelDraw_Tasks.StartCorelDraw();
            dynamic doc = CorelDraw_Tasks.OpenFilterDocument(app, file);
            object page = doc.Pages[1];
            dynamic[] shapes = CorelDrawShapes.TextShapes(page).ToArray();
            OverflowCheck.Clear();

            // As the import does: the text before the import, then the translated text.
            shapes[0].Text.Story = "Großer Sommerschlussverkauf\rin allen Filialen";
            OverflowEntry entry = OverflowCheck.Check(shapes[0], file, 1, "Summer sale");
            Assert.NotNull(entry);
            Assert.Equal((1, 1, "Texts", "flyer.cdr", "Großer Sommerschlussverkauf in allen Filialen"), (entry.StaticId, entry.Page, entry.Layer, entry.FileName, entry.TextStart));

            // Unchanged text, changed text that fits, and artistic text are not recorded.
            Assert.Null(OverflowCheck.Check(shapes[0], file, 1, (string)shapes[0].Text.Story));
            shapes[1].Text.Story = "In Gruppe";
            Assert.Null(OverflowCheck.Check(shapes[1], file, 1, "In a group"));
            shapes[2].Text.Story = "Logo mit einem sehr langen Text, der nie umbricht";
            Assert.Null(OverflowCheck.Check(shapes[2], file, 1, "Logo"));
            Assert.Same(entry, Assert.Single(OverflowCheck.Results));
            CorelDraw_Tasks.CloseFilterDocument(doc, false);
        }
    }
}

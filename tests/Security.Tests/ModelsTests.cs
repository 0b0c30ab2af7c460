using Xunit;

namespace Security.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void MissingDependingFilesDeselectTheFile()
        {
            var file = new Tellevio.CorelDraw.Models.InputSelectedFileModel { FilePath = "a.cdr.docx", Selected = true };
            file.DependingFilesExist = true;
            Assert.True(file.Selected);
            file.DependingFilesExist = false;
            Assert.False(file.Selected);
        }

        [Fact]
        public void RunsOfTheSameFormatMergeAndOtherFormatsDoNot()
        {
            var run = new ObvoTra.CharAttributes { Value = "Hello ", Textfontname = "Arial", FontSize = 12, FauxBold = true, TextLanguage = "de" };
            var copy = run.Clone();
            Assert.Equal("Hello ", copy.Value);
            Assert.True(copy.FauxBold);
            Assert.Equal("de", copy.TextLanguage);

            copy.Value = "world";
            Assert.True(run.Equals(copy));
            copy.FauxBold = false;
            Assert.False(run.Equals(copy));
            Assert.False(run.Equals(null));
        }
    }
}

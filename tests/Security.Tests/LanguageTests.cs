using System.Globalization;
using Xunit;
using CorelDrawTexts = Tellevio.CorelDraw.Language.Resources;
using PhotoshopTexts = Tellevio.Photoshop.Language.Resources;

namespace Security.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void TheLanguageSwitchChangesATextWithTwoCulturesAndFallsBackWithOne()
        {
            try
            {
                // The cultures as 023 App.cs and 022 App.xaml.cs set them.
                PhotoshopTexts.Culture = new CultureInfo("de-DE");
                Assert.Equal("Check abgeschlossen.", PhotoshopTexts.Preflight_Done);
                Assert.Equal("{0} fonts loaded", PhotoshopTexts.FontMapping_FontsLoaded);
                Tellevio.Language.Resources.Culture = new CultureInfo("DE-de");
                Assert.Equal("Datei wurde überschrieben.", Tellevio.Language.Resources.Localize_Word_Tasks_FileOverwritten);
                CorelDrawTexts.Culture = new CultureInfo("DE-de");
                Assert.Equal("Check abgeschlossen.", CorelDrawTexts.Preflight_Done);

                PhotoshopTexts.Culture = new CultureInfo("en-EN");
                Assert.Equal("Check finished.", PhotoshopTexts.Preflight_Done);
                Assert.Equal("{0} fonts loaded", PhotoshopTexts.FontMapping_FontsLoaded);
                Tellevio.Language.Resources.Culture = new CultureInfo("EN-en");
                Assert.Equal("File overwritten: {0}", Tellevio.Language.Resources.Localize_Word_Tasks_FileOverwritten);
                CorelDrawTexts.Culture = new CultureInfo("EN-en");
                Assert.Equal("Check abgeschlossen.", CorelDrawTexts.Preflight_Done);
                Assert.Equal("*.cdr", CorelDrawTexts.CorelDrawFilesImportPattern);
            }
            finally
            {
                PhotoshopTexts.Culture = null;
                Tellevio.Language.Resources.Culture = null;
                CorelDrawTexts.Culture = null;
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Syncfusion.DocIO.DLS;
using Tellevio.Base.MSWord;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The Word reports and DOCX tasks of 016, read back with DocumentFormat.OpenXml. Reporting's
    /// report path and counts are static, so these tests share one collection.
    /// </summary>
    [Collection("Reporting")]
    public class WordTests
    {
        private static string[] Lines(string docx)
        {
            using WordprocessingDocument document = WordprocessingDocument.Open(docx, false);
            return document.MainDocumentPart.Document.Body.Descendants<Paragraph>().Select(p => p.InnerText).ToArray();
        }

        [Fact]
        public void ReportOfARunHoldsItsLinesAndTheCounts()
        {
            string folder = TestFolder.New("word");
            TellevioWordTasks.CreateReportFilePath(Path.Combine(folder, "Report_P7.docx"));
            Assert.True(TellevioWordTasks.CreateEmptyWordDoc(Reporting.reportPath, "Report"));

            // As the main windows do: a header, then per document the figures that the export
            // counted on its own Reporting instance, then the totals.
            Reporting reports = new Reporting();
            reports.SetTotalValues2Zero();
            reports.AddText(Reporting.reportPath, "Project: ", true, false, 0);
            reports.AddText(Reporting.reportPath, "Alpha / P7" + Environment.NewLine, false, false, 0);
            foreach (string text in new[] { "Hello  brave\rnew world", "Two words" })
            {
                reports.SetDocumentsAndFrameValues2Zero();
                new Reporting().CountText(text);
                reports.AddText(Reporting.reportPath, "Words: " + Reporting.NumberWordsDocument + Environment.NewLine);
                reports.CountingTotals();
            }
            reports.AddText(Reporting.reportPath, "Total: " + Reporting.NumberWordsTotal + " / " + Reporting.NumberCharsTotal, true, false, 14);
            reports.AddText(Reporting.reportPath, Environment.NewLine + "Saved", Path.Combine(folder, "a.xml"));

            Assert.Equal(new[] { "Report", "Project: Alpha / P7", "Words: 4", "Words: 2", "", "Total: 6 / 30", "Saved" }, Lines(Reporting.reportPath));
            using WordprocessingDocument report = WordprocessingDocument.Open(Reporting.reportPath, false);
            Hyperlink link = report.MainDocumentPart.Document.Body.Descendants<Hyperlink>().Single();
            Assert.EndsWith("/a.xml", report.MainDocumentPart.HyperlinkRelationships.Single(r => r.Id == link.Id).Uri.AbsoluteUri);
        }

        [Fact]
        public void MergedDocxSplitsBackIntoItsFilesWithTheTranslation()
        {
            string folder = TestFolder.New("word");
            string first = Path.Combine(folder, "a.docx"), second = Path.Combine(folder, "sub", "b.docx");
            Directory.CreateDirectory(Path.GetDirectoryName(second));
            // Files written elsewhere: a text in two runs and a table, and a plain paragraph.
            using (WordprocessingDocument document = WordprocessingDocument.Create(first, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                document.AddMainDocumentPart().Document = new Document(new Body(
                    new Paragraph(new Run(new Text("Good ")), new Run(new RunProperties(new Bold()), new Text("morning"))),
                    new Table(new TableGrid(new GridColumn()), new TableRow(new TableCell(new Paragraph(new Run(new Text("cell"))))))));
            }
            using (WordprocessingDocument document = WordprocessingDocument.Create(second, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                document.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("Evening")))));
            }

            // As the Photoshop window's merge and split tasks call them.
            string merged = Path.Combine(folder, "P7Merged.DOCX");
            Assert.True(TellevioWordTasks.CreateEmptyWordDoc(merged, "Merge"));
            Assert.True(TellevioWordTasks.MergeDocuments(first, merged, folder));
            Assert.True(TellevioWordTasks.MergeDocuments(second, merged, folder));
            Assert.False(TellevioWordTasks.SplitDocumentsDOCX(first, folder));

            // The merged file is translated elsewhere.
            using (WordprocessingDocument document = WordprocessingDocument.Open(merged, true))
            {
                foreach (Text text in document.MainDocumentPart.Document.Body.Descendants<Text>())
                {
                    text.Text = text.Text.Replace("morning", "Morgen").Replace("Evening", "Abend");
                }
            }
            File.Delete(second);

            Assert.True(TellevioWordTasks.SplitDocumentsDOCX(merged, folder));
            Assert.Equal(new[] { "Good Morgen", "cell" }, Lines(first));
            Assert.Equal(new[] { "Abend" }, Lines(second));
        }

        [Fact]
        public void ExportTableIsTheTableThatTheImportLooksFor()
        {
            string folder = TestFolder.New("word");
            string table = Path.Combine(folder, "t.docx"), plain = Path.Combine(folder, "p.docx");
            Assert.True(TellevioWordTasks.CreateWordDocWithTableExport(table, folder));
            Assert.True(TellevioWordTasks.CreateEmptyWordDoc(plain, "No table"));

            using WordDocument withTable = new WordDocument(table, Syncfusion.DocIO.FormatType.Docx);
            using WordDocument without = new WordDocument(plain, Syncfusion.DocIO.FormatType.Docx);
            Assert.True(TellevioWordTasks.TablesInDocument(withTable));
            Assert.False(TellevioWordTasks.TablesInDocument(without));
            Assert.Equal(new[] { "", "ID", "Text" }, Lines(table));
        }
    }
}

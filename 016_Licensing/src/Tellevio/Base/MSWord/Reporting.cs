using System;
using System.Linq;
using System.Reflection;
using log4net;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;

namespace Tellevio.Base.MSWord
{
    /// <summary>
    /// Writes the report of a run, a DOCX file at reportPath, and counts the words and characters of
    /// the texts that the export and import handle. The counts are static, so every instance adds to
    /// the same figures: per document, and in total over the run.
    /// </summary>
    public class Reporting
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The report file of the current run, set by TellevioWordTasks.CreateReportFilePath.
        /// </summary>
        public static string reportPath;

        public static int NumberWordsDocument { get; private set; }
        public static int NumberCharsDocument { get; private set; }
        public static int NumberWordsTotal { get; private set; }
        public static int NumberCharsTotal { get; private set; }

        public DateTime DateProcessStart { get; set; }
        public DateTime DateProcessEnd { get; set; }
        public int NumberDocumentsTotal { get; set; }

        /// <summary>
        /// Appends text to the report at path: on a new paragraph when bNewLine is set, else on the
        /// last one, and each line break in text starts a further paragraph. A fontSize of 0 keeps
        /// the default size; a link makes the text a link to that file or folder. A report that
        /// can't be written is logged, and the run goes on without it.
        /// </summary>
        public void AddText(string path, string text, bool bNewLine = false, bool bBold = false, long fontSize = 0, string link = null)
        {
            try
            {
                using WordDocument document = new WordDocument(path, FormatType.Docx);
                document.EnsureMinimal();
                string[] lines = text.Replace("\r\n", "\n").Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    WParagraph paragraph = (i > 0 || bNewLine) ? document.LastSection.AddParagraph() : document.LastParagraph;
                    if (lines[i].Length == 0)
                    {
                        continue;
                    }
                    WTextRange range = link == null ? paragraph.AppendText(lines[i]) : paragraph.AppendHyperlink(link, lines[i], HyperlinkType.FileLink);
                    range.CharacterFormat.Bold = bBold;
                    if (fontSize > 0)
                    {
                        range.CharacterFormat.FontSize = fontSize;
                    }
                }
                document.Save(path, FormatType.Docx);
            }
            catch (Exception e)
            {
                log.Error("Report not written: " + path + ": " + e.Message);
            }
        }

        /// <summary>
        /// Appends text as a link to the file at link.
        /// </summary>
        public void AddText(string path, string text, string link)
        {
            AddText(path, text, false, false, 0, link);
        }

        /// <summary>
        /// Adds the words (runs of non-blank characters) and the characters (spaces included, line
        /// breaks not) of text to the current document's counts.
        /// </summary>
        public void CountText(string text)
        {
            text = text ?? string.Empty;
            NumberWordsDocument += text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
            NumberCharsDocument += text.Count(c => !char.IsControl(c));
        }

        /// <summary>
        /// Adds the current document's counts to the run totals.
        /// </summary>
        public void CountingTotals()
        {
            NumberWordsTotal += NumberWordsDocument;
            NumberCharsTotal += NumberCharsDocument;
        }

        public void SetDocumentsAndFrameValues2Zero()
        {
            NumberWordsDocument = 0;
            NumberCharsDocument = 0;
        }

        public void SetTotalValues2Zero()
        {
            NumberWordsTotal = 0;
            NumberCharsTotal = 0;
        }
    }
}

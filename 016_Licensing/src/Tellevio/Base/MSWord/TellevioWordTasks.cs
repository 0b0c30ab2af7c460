using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;

namespace Tellevio.Base.MSWord
{
    /// <summary>
    /// The Word tasks of both programs: the report file, the DOCX table that an export fills, and
    /// merging DOCX files into one and splitting it again.
    /// </summary>
    public static class TellevioWordTasks
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The paragraph that MergeDocuments writes before each merged file, holding the file's path
        /// relative to the input folder.
        /// </summary>
        private static readonly Regex splitMarker = new Regex("^//SPLIT-(.+)//$");

        /// <summary>
        /// Makes filePath the report file of the run.
        /// </summary>
        public static void CreateReportFilePath(string filePath)
        {
            Reporting.reportPath = filePath;
        }

        /// <summary>
        /// Creates, or replaces, a DOCX at filePath that holds only the title. The third argument
        /// lets the merge task call this through the same delegate as MergeDocuments.
        /// </summary>
        public static bool CreateEmptyWordDoc(string filePath, string title, string inputFolder = null)
        {
            try
            {
                using WordDocument document = new WordDocument();
                document.EnsureMinimal();
                WTextRange range = document.LastParagraph.AppendText(title);
                range.CharacterFormat.Bold = true;
                range.CharacterFormat.FontSize = 16;
                document.Save(filePath, FormatType.Docx);
                return true;
            }
            catch (Exception e)
            {
                log.Error("Error: Creating docx file " + filePath + ": " + e.Message);
                return false;
            }
        }

        public static void SaveDocx(WordDocument document, string filePath)
        {
            document.Save(filePath, FormatType.Docx);
        }

        /// <summary>
        /// Creates the DOCX that an export fills: one table of two columns whose header row is
        /// "ID | Text". XML2Docx appends a numbered row for each text, and DocxX2XML reads the second
        /// column back after translation, the header row left aside.
        /// </summary>
        public static bool CreateWordDocWithTableExport(string filePath, string inputFolder)
        {
            try
            {
                using WordDocument document = new WordDocument();
                document.EnsureMinimal();
                WTable table = document.LastSection.Body.AddTable();
                table.ResetCells(1, 2);
                table.Rows[0].Cells[0].AddParagraph().AppendText("ID");
                table.Rows[0].Cells[1].AddParagraph().AppendText("Text");
                document.Save(filePath, FormatType.Docx);
                return true;
            }
            catch (Exception e)
            {
                log.Error("Error: Creating docx table file " + filePath + ": " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Whether the first section holds a table, the one that the import reads.
        /// </summary>
        public static bool TablesInDocument(WordDocument document)
        {
            return document.Sections.Count > 0 && document.Sections[0].Tables.Count > 0;
        }

        /// <summary>
        /// Appends the content of filePath to the merged DOCX, after a marker paragraph that holds
        /// the path of filePath with inputFolder taken out. The merged file is read and saved on
        /// every call.
        /// </summary>
        public static bool MergeDocuments(string filePath, string mergedFilename, string inputFolder)
        {
            try
            {
                using WordDocument merged = new WordDocument(mergedFilename, FormatType.Docx);
                using WordDocument document = new WordDocument(filePath, FormatType.Docx);
                merged.LastSection.AddParagraph().AppendText("//SPLIT-" + filePath.Replace(inputFolder, "") + "//");
                merged.ImportContent(document);
                merged.Save(mergedFilename, FormatType.Docx);
                return true;
            }
            catch (Exception e)
            {
                log.Error("Error: Merging docx file:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes the content after each marker paragraph of a merged DOCX back to inputFolder plus
        /// the marker's path, creating folders and reporting overwritten and saved files. The first
        /// failure stops the split, and files written before it stay. A file without markers is not
        /// split.
        /// </summary>
        public static bool SplitDocumentsDOCX(string mergedFilename, string inputFolder)
        {
            Reporting reportFile = new Reporting();
            try
            {
                using WordDocument merged = new WordDocument(mergedFilename, FormatType.Docx);
                List<(string Path, WordDocument Document)> parts = new List<(string, WordDocument)>();
                foreach (Entity entity in merged.Sections.SelectMany(section => section.Body.ChildEntities))
                {
                    Match marker = splitMarker.Match((entity as WParagraph)?.Text.Trim() ?? string.Empty);
                    if (marker.Success)
                    {
                        parts.Add((marker.Groups[1].Value, new WordDocument()));
                        parts[^1].Document.AddSection();
                    }
                    else if (parts.Count > 0)
                    {
                        parts[^1].Document.LastSection.Body.ChildEntities.Add(entity.Clone());
                    }
                }

                foreach ((string path, WordDocument document) in parts)
                {
                    string newFilePath = Path.Join(inputFolder, path);
                    Directory.CreateDirectory(Path.GetDirectoryName(newFilePath));
                    if (File.Exists(newFilePath))
                    {
                        reportFile.AddText(Reporting.reportPath, string.Format(Environment.NewLine + "--> " + Language.Resources.Localize_Word_Tasks_FileOverwritten + Environment.NewLine, newFilePath), false, false, 0, null);
                    }
                    document.Save(newFilePath, FormatType.Docx);
                    reportFile.AddText(Reporting.reportPath, string.Format(Environment.NewLine + "-->" + Language.Resources.Localize_Word_Tasks_SplittedFileSave + Environment.NewLine, newFilePath), false, false, 0, null);
                }
                return parts.Count > 0;
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                reportFile.AddText(Reporting.reportPath, string.Format(Language.Resources.Localize_Word_Tasks_Error + Environment.NewLine, e.Message), false, false, 0, null);
                return false;
            }
        }
    }
}

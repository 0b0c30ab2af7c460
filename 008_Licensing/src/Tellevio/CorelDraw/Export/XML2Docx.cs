/*
 * Fills the first table of an existing DOCX from the XML file that has the same path with an .xml
 * extension, then saves it through TellevioWordTasks.SaveDocx. Each text entry gets a row with a
 * running number and its Content, and an empty row separates groups or entries. Both methods log
 * any exception and return false.
 */
using System;
using System.Linq;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using System.Xml.Linq;
using System.Net.NetworkInformation;
using Tellevio.Base.MSWord;
using System.IO;
using System.Reflection;
namespace Tellevio.CorelDraw.Export
{
    public class XML2Docx
    { 
        private static readonly log4net.ILog messageHelper = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Entries are read from Textframes/node1/node2/node3, and numbering runs across groups.
        /// For groups with 3 and 1 entries, the rows added are 1, 2, 3, blank, 4, and the final
        /// blank is removed.
        /// </summary>
        public static bool FromXML2DOCX(string filepath, string node1, string node2, string node3)
        {
            try
            {               
                using WordDocument wordhelper = new WordDocument(filepath, FormatType.Docx);
                wordhelper.EnsureMinimal();
                WTable table = wordhelper.Sections[0].Tables[0] as WTable;                
                int count = 0;
                int initialRows = table.Rows.Count;
                // A missing Textframes root makes Element return null; the following Elements call
                // then throws, and the method returns false.
                foreach (var item1 in XDocument.Load(System.IO.Path.ChangeExtension(filepath, ".xml")).Element("Textframes").Elements(node1))
                {
                    foreach (var item2 in item1.Elements(node2).Elements(node3))
                    {
                        count++;
                        WTableRow row = table.AddRow();
                        row.Cells[0].AddParagraph().AppendText(count.ToString());
                        // An entry without a Content child makes First throw, which aborts the
                        // whole conversion.
                        string content = item2.Elements("Content").First().Value;
                        row.Cells[1].AddParagraph().AppendText(content.ToString());
                    }
                    table.AddRow();
                }
                // Removes the trailing separator row, when any rows were added.
                if (table.Rows.Count > initialRows)
                    table.Rows.RemoveAt(table.LastRow.GetRowIndex());
                TellevioWordTasks.SaveDocx(wordhelper, filepath);
                return true;
            }
            catch (Exception e)
            {
                messageHelper.Error(string.Format("Error from xml to word: {0}: ", e));
                return false;
            }
        }
        /// <summary>
        /// Reads entries directly from Textframes/node1, with a separator row after each one. Two
        /// entries give 1, blank, 2, blank, and the final blank is dropped.
        /// </summary>
        public static bool FromXML2DOCXTextOnly(string filepath, string node1)
        {
            try
            {
                using WordDocument wordhelper = new WordDocument(filepath, FormatType.Docx);
                wordhelper.EnsureMinimal();
                WTable table = wordhelper.Sections[0].Tables[0] as WTable;
                int count = 0;
                foreach (var item1 in XDocument.Load(System.IO.Path.ChangeExtension(filepath, ".xml")).Element("Textframes").Elements(node1))
                {
                    count++;
                    WTableRow row = table.AddRow();
                    row.Cells[0].AddParagraph().AppendText(count.ToString());
                    string content = item1.Elements("Content").First().Value;
                    row.Cells[1].AddParagraph().AppendText(content.ToString());
                    table.AddRow();
                }
                // Drops the final separator row, when any entries were added.
                if (count > 0)
                    table.Rows.RemoveAt(table.LastRow.GetRowIndex());
                TellevioWordTasks.SaveDocx(wordhelper, filepath);
                return true;
            }
            catch (Exception e)
            {
                messageHelper.Error("Error from xml to word: " + e);
                return false;
            }
        }
    }
}

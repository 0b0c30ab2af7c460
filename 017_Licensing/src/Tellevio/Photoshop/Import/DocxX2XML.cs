/*
 * Fills an XML file from the first table of a Word document with the same base name, then saves
 * that XML and deserializes it into a PSDocumentAttribute. The first try block opens the DOCX and
 * collects the second-cell text of each row whose first cell has text. It then loads the XML and
 * writes those texts into the Text elements of the matching nodes, in memory only. The second try
 * block runs only if the first succeeded: it saves the XML and assigns the ref parameter. Any
 * failure is written to the report file and the log, and the method returns false.
 */
using Tellevio.Base.MSWord;
using Tellevio.Base.XML;
using Tellevio.Photoshop.Language;
using Syncfusion.DocIO.DLS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

using log4net;
using ObvoTra;

namespace Tellevio.Photoshop.Import
{
    /// <summary>
    /// Creates XML from DOCX to include into tellevio database structure
    /// </summary>
    public class DocxX2XML
    {
        /// <summary>
        /// Log4net error logging
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Prepare x2xml from DOCX for import file into database
        /// </summary>
        /// <param name="loaded">Output needed for import</param>
        /// <param name="filePath">Absolute path of DOCX file</param>
        /// <param name="node1">Node - level 1 in XML</param>
        /// <param name="node2">Node - level 2 in XML</param>
        /// <param name="node3">Node - level 3 in XML</param>
        /// <param name="importTextOnly">Only capture the text without any formatting - make original XML item - one row == one text body</param>
        /// <returns></returns>
        public static bool FromDOCX2XML(ref PSDocumentAttribute loaded, string filePath, string node1, string node2, string node3, bool importTextOnly)
        {
            Reporting dre = new Reporting();
            XDocument xml;

            try
            {
                // Open DOCX document with Syncfusion
                using (Syncfusion.DocIO.DLS.WordDocument word = new Syncfusion.DocIO.DLS.WordDocument(Path.ChangeExtension(filePath, ".docx"), Syncfusion.DocIO.FormatType.Docx))
                {
                    // With no table the method stops before the XML is read, so neither the file
                    // nor loaded is changed.
                    if (!TellevioWordTasks.TablesInDocument(word))
                    {
                        dre.AddText(Reporting.reportPath, string.Format(Resources.Localize_Word_Tasks_TablesNotFound), false, false, 0, null);
                        return false;
                    }

                    // Open first table in DOCX
                    WTable table = word.Sections[0].Tables[0] as WTable;

                    // Holds one entry per qualifying row, in table order. Entry 0 is never
                    // written, because filling starts at index 1. There must be more entries than
                    // target XML nodes, or the index throws and the outer catch reports it.
                    List<string> originalXMLtext = new List<string>();

                    foreach (WTableRow row in table.Rows)
                    {
                        // Skip rows with empty first cell
                        if (!string.IsNullOrWhiteSpace(row.Cells[0]?.Paragraphs[0]?.Text))
                        {
                            foreach (WTableCell cell in row.Cells)
                            {
                                // Original XML content always in second cell
                                if (cell == row.Cells[1])
                                {
                                    StringBuilder tmpText = new StringBuilder();

                                    // Without formatting - every cell = one text body
                                    if (importTextOnly)
                                    {
                                        // The counter marks the last paragraph so it gets no
                                        // trailing newline; for example, three paragraphs A, B and
                                        // C give A, newline, B, newline, C.
                                        int countP = cell.Paragraphs.Count;
                                        int counter = 1;

                                        foreach (WParagraph paragraph in cell.Paragraphs)
                                        {
                                            if (countP == counter)
                                            {
                                                tmpText.Append(paragraph.Text);
                                            }
                                            else
                                            {
                                                tmpText.Append(paragraph.Text + Environment.NewLine);
                                            }

                                            counter++;
                                        }
                                    }
                                    else
                                    {
                                        // Paragraphs are joined with no separator, so XML markup
                                        // split across several paragraphs becomes one continuous
                                        // string again.
                                        foreach (WParagraph paragraph in cell.Paragraphs)
                                        {
                                            tmpText.Append(paragraph.Text);
                                        }
                                    }
                                    originalXMLtext.Add(tmpText.ToString());
                                }
                            }
                        }
                    }

                    // Fill XML - needed for import
                    int counter2 = 1;

                    // Load XML
                    xml = XDocument.Load(Path.ChangeExtension(filePath, ".xml"), LoadOptions.PreserveWhitespace);

                    // Formatted mode fills the Text element three levels down (node1/node2/node3);
                    // text-only mode fills the Text element directly under each node1 element.
                    // Nodes are matched to table rows purely by position.
                    if (!importTextOnly)
                    {
                        // More elements - needed by tellevio database (all nodes - *** / Combinations / Combination)
                        foreach (var XMLnode in (xml.Element("TellevioXML").Elements(node1).Elements(node2).Elements(node3)))
                        {
                            table.AddRow();

                            // First() throws if a node has no Text element. Setting Value replaces
                            // the element's children with plain text, so markup taken from the
                            // cell is stored as text and escaped on save, not parsed.
                            XMLnode.Elements("Text").First().Value = originalXMLtext[counter2].ToString();

                            counter2++;
                        }
                    }
                    else
                    {
                        // One row = one paragraph
                        foreach (var XMLnode in (xml.Element("TellevioXML").Elements(node1)))
                        {
                            table.AddRow();

                            string textBody = originalXMLtext[counter2].ToString();
                            // Photoshop line breaks
                            textBody = textBody.Replace("\u000B", "\n");

                            XMLnode.Elements("Text").First().Value = textBody;

                            counter2++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch covers an unreadable DOCX or XML file and a missing TellevioXML root,
                // which makes Element return null. It also covers a node without Text, and running
                // out of collected texts.
                dre.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_NoXMLfromDOCXtable + Environment.NewLine, false, false, 0, null);
                log.Error("Could not not create XML from DOCX table." + Path.ChangeExtension(filePath, ".docx"));
                dre.AddText(Reporting.reportPath, ex.Message + Environment.NewLine, false, false, 0, null);
                log.Error("Error:" + ex.Message);
                return false;
            }

            // IF NO EXCEPTION COULD'VE HAPPENED - SAVE XML
            try
            {
                // Overwrites the same .xml file that was loaded, so the edited content replaces
                // the original; both paths are derived from filePath by swapping the extension.
                xml.Save(Path.ChangeExtension(filePath, ".xml"));
                // Reads the just-saved file back, so loaded reflects exactly what is on disk.
                loaded = TellevioXmlSerializer.Deserialize<PSDocumentAttribute>(Path.ChangeExtension(filePath, ".xml"));
                // A null result counts as failure even though no exception was raised.
                if (loaded == null)
                {
                    dre.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_XMLnotOpen + Environment.NewLine, false, false, 0, null);
                    log.Error("Error: XML document could not be opened." + filePath);
                    return false;
                }
            }
            catch (Exception)
            {
                dre.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error + Resources.Localize_ImportDocuments_NOTsaveXML + Path.ChangeExtension(filePath, ".xml") + Environment.NewLine, false, false, 0, null);
                log.Error("Could not not save XML file." );
                return false;
            }
            // True only when the table was read, the XML was saved and deserialization returned an
            // object.
            return true;
        }
    }
}

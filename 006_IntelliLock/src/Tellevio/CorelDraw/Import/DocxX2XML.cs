using log4net;
using log4net.Appender;
using Tellevio.Base.MSWord;
using Tellevio.Base.XML;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Models;
using Tellevio.CorelDraw.Settings;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Tellevio.CorelDraw.Import
{
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public class DocxX2XML
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static DocxX2XML()
        {
            // This runs once, before the first use of the class. A failed validation surfaces as a
            // TypeInitializationException on every later call.
            LicenseManager.Validate(typeof(DocxX2XML));
        }

        /// <summary>
        /// Erzeugt aus einer Worddatei (.docx) mit Documenteneinträgen ein PSDocument, das in CorelDRAW importiert werden kann.
        /// </summary>
        /// <param name="loaded">PSDocument für die Verwendung in Tellevio</param>
        /// <param name="filePath">Pfad der Worddatei (.docx)</param>
        /// <param name="node1">Bezeichnung des 1. Metadatenknotens</param>
        /// <param name="node2">Bezeichnung des 2. Metadatenknotens</param>
        /// <param name="node3">Bezeichnung des 3. Metadatenknotens</param>
        /// <param name="importTextOnly">true -> nur Text aus Word, false -> Formatierungen ebenfalls inportieren</param>
        /// <returns>true -> PSDocument erzeugt</returns>
        public static bool FromDOCX2XML(ref PSDocumentAttribute loaded, string filePath, string node1, string node2, string node3, bool importTextOnly)
        {
            Reporting report = new Reporting();
            XDocument xdoc;

            try
            {
                // The extension is replaced, so the Word file and the XML file (line 111) must
                // share the same base path.
                using (WordDocument tables = new WordDocument(Path.ChangeExtension(filePath, XmlSettings.DOCXextension),
                                                FormatType.Docx))
                {
                    if (!TellevioWordTasks.TablesInDocument(tables))
                    {
                        report.AddText(Reporting.reportPath, String.Format(Resources.Localize_Word_Tasks_TablesNotFound), false, false, 0L, null);

                        return false;
                    }

                    // Only the first table of the first section is read; any other tables are
                    // ignored.
                    WTable table1 = tables.Sections[0].Tables[0] as WTable;

                    List<string> textInTable = new List<string>();

                    //Metadaten ermitteln
                    foreach (WTableRow row in table1.Rows)
                    {
                        // Rows whose first cell is blank or has no first paragraph add no entry,
                        // so they don't shift the pairing between table entries and XML elements.
                        if (!string.IsNullOrWhiteSpace(row.Cells[0]?.Paragraphs[0]?.Text))
                        {
                            foreach (WTableCell cells in row.Cells)
                            {
                                // Only the second cell's text is used. A row with a single cell
                                // makes Cells[1] throw, which is caught below.
                                if (cells == row.Cells[1])
                                {
                                    StringBuilder metadata = new StringBuilder();

                                    if (importTextOnly)
                                    {
                                        // Paragraphs are joined with a line break between them and
                                        // none after the last: "a", "b", "c" become "a\nb\nc".
                                        int textcount = cells.Paragraphs.Count;
                                        int textcounter = 1;
                                        foreach (WParagraph parag in cells.Paragraphs)
                                        {
                                            if (textcount == textcounter)
                                            {
                                                metadata.Append(parag.Text);
                                            }
                                            else
                                            {
                                                metadata.Append(parag.Text + Environment.NewLine);
                                            }
                                            textcounter++;
                                        }
                                    }
                                    else
                                    {
                                        // With formatting import, paragraphs are concatenated
                                        // without any separator.
                                        foreach (WParagraph parag in cells.Paragraphs)
                                        {
                                            metadata.Append(parag.Text);
                                        }
                                    }
                                    textInTable.Add(metadata.ToString());
                                }
                            }
                        }
                    }

                    //XML-Bearbeitung
                    int count = 1;
                    // Whitespace is preserved so that the Save below writes untouched text back
                    // unchanged.
                    xdoc = XDocument.Load(Path.ChangeExtension(filePath, XmlSettings.XMLextension),
                                      LoadOptions.PreserveWhitespace);

                    if (importTextOnly)
                    {
                        foreach (XElement row in xdoc.Element(XmlSettings.AttributName).Elements(node1))
                        {
                            table1.AddRow();

                            // Index starts at 1, so textInTable[0] (the first non-blank row, e.g.
                            // a header) is never written; XML element n takes the n-th following
                            // entry. If the XML holds more elements than the table has entries,
                            // the indexer throws and the outer catch returns false.
                            string metadata = textInTable[count].ToString();
                            // This replacement is made only in text-only mode; the other branch
                            // writes the cell text unchanged.
                            metadata = metadata.Replace(XmlSettings.DocDataEnd, XmlSettings.DocDataEndReplace);

                            // First() throws if an element lacks a CellValueName child; the outer
                            // catch reports this as a failure.
                            row.Elements(XmlSettings.CellValueName).First().Value = metadata;
                            count = count + 1;
                        }
                    }
                    else
                    {
                        // Only elements nested exactly node1/node2/node3 under the root receive
                        // values, in document order.
                        foreach (XElement row in xdoc.Element(XmlSettings.AttributName).Elements(node1)
                                        .Elements(node2)
                                        .Elements(node3))
                        {
                            table1.AddRow();

                            row.Elements(XmlSettings.CellValueName).First().Value = textInTable[count].ToString();
                            count = count + 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                report.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error +
                                              Resources.Localize_ImportDocuments_NoXMLfromDOCXtable + Environment.NewLine, false, false, 0L, null);
                Log.Error("FromDOCX2XML " + Path.ChangeExtension(filePath, XmlSettings.DOCXextension));
                report.AddText(Reporting.reportPath, ex.Message + Environment.NewLine, false, false, 0L, null);
                Log.Error("FromDOCX2XML loading Exception: " + ex.Message);
                return false;
            }
            // xdoc is assigned at this point, because each path through the first try either loads
            // it or returns.
            try
            {
                xdoc.Save(Path.ChangeExtension(filePath, XmlSettings.XMLextension));
                // The model is read back from the file just saved, so the save must succeed first.
                // loaded is replaced here even when the result is null.
                loaded = TellevioXmlSerializer.Deserialize<PSDocumentAttribute>(Path.ChangeExtension(filePath, XmlSettings.XMLextension));
                if (loaded == null)
                {
                    report.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error +
                                  Resources.Localize_ImportDocuments_XMLnotOpen + Environment.NewLine, false, false, 0L, null);
                    Log.Error("FromDOCX2XML " + filePath);
                    return false;
                }
            }
            catch (Exception)
            {
                report.AddText(Reporting.reportPath, Resources.Localize_ImportDocuments_Error +
                                                                   Resources.Localize_ImportDocuments_NOTsaveXML + Path.ChangeExtension(filePath, XmlSettings.XMLextension) +
                                                                   Environment.NewLine, false, false, 0L, null);
                Log.Error("FromDOCX2XML save XML");
                return false;
            }

            return true;
        }
    }
}

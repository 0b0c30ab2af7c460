using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Syncfusion.DocIO.DLS;
using log4net;
using Licensing;
using System.Xml.Linq;
using Tellevio.Base.MSWord;

namespace Tellevio.Photoshop.Export
{
    /// <summary>
    /// Export xml to Word docx format
    /// </summary>
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public class XML2Docx
    {
        private static readonly ILog Log =
               LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static XML2Docx()
        {
            LicenseManager.Validate(typeof(XML2Docx));
        }

        /// <summary>
        /// Creates Docx from xml with three given three nodes
        /// </summary>
        public static bool FromXML2DOCX(string filepath, string node1, string node2, string node3)
        {
            try
            {
                using (WordDocument document = new WordDocument(filepath, Syncfusion.DocIO.FormatType.Docx))
                {
                    document.EnsureMinimal();

                    // Rows are always appended to the first table of the first section.
                    WTable table = document.Sections[0].Tables[0] as WTable;
                    int i = 0;
                    int initialRows = table.Rows.Count;

                    // The data file sits next to the template, with the same name and an .xml
                    // extension. If the TellevioXML root is missing, the loop below throws and the
                    // method returns false.
                    XDocument doc = XDocument.Load(Path.ChangeExtension(filepath, ".xml"));
                    XElement Tellevio = doc.Element("TellevioXML");
                    foreach (XElement Node1 in Tellevio.Elements(node1))
                    {
                        IEnumerable<XElement> Elem = Node1.Elements(node2);
                        foreach (XElement Node2 in Elem.Elements(node3))
                        {
                            // Numbering runs on across all node1 groups and does not restart per
                            // group.
                            i++;
                            WTableRow row = table.AddRow();
                            row.Cells[0].AddParagraph().AppendText(i.ToString());
                            // This throws when an entry has no Text child. The catch then logs the
                            // error and nothing is saved.
                            string Lang = Node2.Elements("Text").First().Value;
                            row.Cells[1].AddParagraph().AppendText(Lang.ToString());
                        }
                        // Adds an empty spacer row after each node1 group.
                        table.AddRow();
                    }
                    // This drops the spacer row added after the last group, when any rows were
                    // added.
                    if (table.Rows.Count > initialRows)
                        table.Rows.RemoveAt(table.LastRow.GetRowIndex());
                    TellevioWordTasks.SaveDocx(document, filepath);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error($"Error creating table from XML: '{ex}'");
                return false;
            }
        }

        /// <summary>
        /// Creates Docx from xml 'text only'
        /// </summary>
        public static bool FromXML2DOCXTextOnly(string filepath, string node1)
        {
            try
            {
                using (WordDocument document = new WordDocument(filepath, Syncfusion.DocIO.FormatType.Docx))
                {
                    document.EnsureMinimal();

                    WTable table = document.Sections[0].Tables[0] as WTable;
                    int i = 0;

                    XDocument doc = XDocument.Load(Path.ChangeExtension(filepath, ".xml"));
                    XElement Tellevio = doc.Element("TellevioXML");
                    foreach (XElement Node1 in Tellevio.Elements(node1))
                    {
                        //text only
                        i++;
                        WTableRow row = table.AddRow();
                        row.Cells[0].AddParagraph().AppendText(i.ToString());
                        // This throws when an entry has no Text child, which makes the method
                        // return false.
                        string Lang = Node1.Elements("Text").First().Value;
                        row.Cells[1].AddParagraph().AppendText(Lang.ToString());

                        // Adds an empty spacer row after each entry.
                        table.AddRow();
                    }
                    // This removes the trailing spacer row, when there are entries.
                    if (i > 0)
                        table.Rows.RemoveAt(table.LastRow.GetRowIndex());
                    TellevioWordTasks.SaveDocx(document, filepath);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error($"Error creating table from XML - 'text only': {ex}");
                return false;
            }
        }
    }
}

/*
 * Merges separate XML files into one document under a TellevioXMLMerged root and later splits it
 * back into one file per merged unit. CreateEmptyXML must run first to write the empty root. Each
 * MergeXMLDocuments call reloads the merged file, appends a deep copy of one source plus a
 * splitPath child holding its relative path, and saves the file again. SplitDocumentsXML uses
 * those splitPath values to write each unit back under a folder, and all three log failures and
 * return false instead of throwing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using log4net;
using Tellevio.Base.MSWord;

namespace Tellevio.Base.XML
{
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public class TellevioXMLMerge
    {
        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        static TellevioXMLMerge()
        {
            // License validation runs once, before the class is first used; if Validate throws,
            // the type initializer fails and every later use of the class throws as well.
            LicenseManager.Validate(typeof(TellevioXMLMerge));
        }

        /// <summary>
        /// Creating an empty merged xml.
        /// </summary>
        public static bool CreateEmptyXML(string mergedFilename, string title, [Optional] string inputFolder)
        {
            try
            {
                XmlDocument doc = new XmlDocument();

                XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);

                // Add the new node to the document.
                XmlElement root = doc.DocumentElement;
                // A new document has no root yet, so DocumentElement is null and InsertBefore with
                // a null reference adds the declaration as the first node.
                doc.InsertBefore(xmldecl, root);

                // Adding title element
                XmlNode title1 = doc.CreateElement("TellevioXMLMerged");

                // Appending the same node a second time moves it to the same place, so the file
                // holds exactly one TellevioXMLMerged root.
                doc.AppendChild(title1);
                doc.AppendChild(title1);
                doc.Save(Path.Combine(mergedFilename));

                return true;
            }
            catch (Exception e)
            {
                Log.Error(e.Message);

                return false;
            }
        }



        public static bool MergeXMLDocuments(string filePath, string mergedFilename, string inputFolder)
        {
            try
            {
                XmlDocument newdoc = new XmlDocument();
                newdoc.Load(filePath);

                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(mergedFilename);

                // LastChild skips a leading XML declaration, so on a typical source file this is
                // its root element.
                XmlNode mainXmlNode = newdoc.LastChild;
                XmlNode rootXmlNode = xdoc.LastChild;

                // ImportNode makes a deep copy owned by the merged document; appending the source
                // node directly would fail because it belongs to another document.
                XmlNode importNode = rootXmlNode.OwnerDocument.ImportNode(mainXmlNode, true);
                rootXmlNode.AppendChild(importNode);

                XmlNode nextFileNode = rootXmlNode.LastChild;

                XmlNode newNode = xdoc.CreateElement("splitPath");
                // Example: inputFolder C:\in and filePath C:\in\sub\a.xml give \sub\a.xml, which
                // the split step later joins back onto its own folder.
                newNode.InnerText = filePath.Replace(inputFolder, "");
                nextFileNode.AppendChild(newNode);

                xdoc.Save(mergedFilename);

                return true;
            }
            catch (Exception e)
            {
                Log.Error("Error: Merging docx file:" + e.Message);

                return false;
            }
        }


        public static bool SplitDocumentsXML(string mergedFilename, string inputFolder)
        {
            Reporting reportFile = new Reporting();
            try
            {
                XmlDocument xmlDocument = new XmlDocument();

                xmlDocument.Load(mergedFilename);

                // Direct children of the merged root sharing the first child's name are split, so
                // every merged source must have the same root name as the first one.
                XmlNodeList list = xmlDocument.DocumentElement.GetElementsByTagName(xmlDocument.DocumentElement.FirstChild.Name);

                foreach (XmlNode item in list)
                {
                    // GetElementsByTagName searches every depth, so same-named elements nested
                    // inside a unit would otherwise be split out as files of their own.
                    if (item.ParentNode != xmlDocument.DocumentElement)
                    {
                        continue;
                    }

                    // A unit without a splitPath child makes SelectSingleNode return null, and the
                    // resulting exception ends the whole split through the catch below.
                    string path = item.SelectSingleNode("splitPath").InnerText;

                    XmlDocument newDoc = new XmlDocument();


                    XmlDeclaration xmldecl;
                    xmldecl = newDoc.CreateXmlDeclaration("1.0", "UTF-8", null);

                    // Add the new node to the document.
                    XmlElement root = newDoc.DocumentElement;
                    newDoc.InsertBefore(xmldecl, root);
                    XmlNode newRootNode = newDoc.ImportNode(item, true);

                    newDoc.AppendChild(newRootNode);

                    XmlNode node = newRootNode.SelectSingleNode("splitPath");
                    // splitPath is removed only from the imported copy, so the loaded document and
                    // the live node list being iterated stay unchanged.
                    node.ParentNode.RemoveChild(node);

                    string newFilePath = inputFolder + "\\" + path.ToString();
                    // A failed check throws into the catch, so files written by earlier iterations
                    // stay on disk and the method returns false.
                    if (!IsInsideFolder(inputFolder, newFilePath))
                    {
                        throw new InvalidOperationException("Split path points outside the output folder: " + path);
                    }
                    if (!Directory.Exists(Path.GetDirectoryName(newFilePath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(newFilePath));
                    }

                    if (File.Exists(newFilePath))
                    {
                        // An existing file is only reported here and is still overwritten by the
                        // save below.
                        reportFile.AddText(Reporting.reportPath, string.Format(Environment.NewLine + "--> " + Language.Resources.Localize_Word_Tasks_FileOverwritten + Environment.NewLine, newFilePath), false, false, 0, null);
                    }

                    newDoc.Save(newFilePath);

                    reportFile.AddText(Reporting.reportPath, string.Format(Environment.NewLine + "-->" + Language.Resources.Localize_Word_Tasks_SplittedFileSave + Environment.NewLine, newFilePath), false, false, 0, null);
                }

                xmlDocument = null;

                return true;
            }
            catch (Exception e)
            {
                Log.Error(e.Message);

                reportFile.AddText(Reporting.reportPath, string.Format(Language.Resources.Localize_Word_Tasks_Error + Environment.NewLine, e.Message), false, false, 0, null);

                return false;
            }
        }

        private static bool IsInsideFolder(string baseFolder, string filePath)
        {
            // The trailing separator lets C:\in match C:\in\a.xml but not C:\input\a.xml.
            // GetFullPath also resolves .. segments, so C:\in\..\out\a.xml becomes C:\out\a.xml
            // and is rejected.
            string basePath = Path.GetFullPath(baseFolder + "\\");
            string fullPath = Path.GetFullPath(filePath);
            // The length test rejects a path that is the folder itself, and the prefix comparison
            // ignores case.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && fullPath.Length > basePath.Length;
        }


    }
}

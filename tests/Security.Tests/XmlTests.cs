using System;
using System.IO;
using System.Linq;
using System.Xml;
using Tellevio.Base.MSWord;
using Tellevio.Base.XML;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// 021: the XML merge and split that the Photoshop program's Merge and Split tasks call.
    /// </summary>
    [Collection("Reporting")]
    public class XmlTests
    {
        [Fact]
        public void MergedXmlFilesSplitBackIntoTheirFolder()
        {
            string folder = TestFolder.WithReport("xml");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            string first = Path.Combine(folder, "a.psd.xml");
            string second = Path.Combine(folder, "sub", "b.psd.xml");
            File.WriteAllText(first, "<?xml version=\"1.0\"?><TellevioXML><Text>one</Text></TellevioXML>");
            File.WriteAllText(second, "<?xml version=\"1.0\"?><TellevioXML><Text>two</Text></TellevioXML>");

            string merged = Path.Combine(Path.GetTempPath(), "merged-" + Guid.NewGuid() + ".xml");
            Assert.True(TellevioXMLMerge.CreateEmptyXML(merged, "Merged"));
            Assert.True(TellevioXMLMerge.MergeXMLDocuments(first, merged, folder));
            Assert.True(TellevioXMLMerge.MergeXMLDocuments(second, merged, folder));

            XmlDocument mergedDocument = new XmlDocument();
            mergedDocument.Load(merged);
            Assert.Equal(2, mergedDocument.DocumentElement.ChildNodes.Count);
            mergedDocument.DocumentElement.ChildNodes[1]["Text"].InnerText = "zwei";
            mergedDocument.Save(merged);

            // The split writes each file to the input folder plus the path recorded at merge time,
            // joined with the Windows separator as the program does.
            string output = TestFolder.New("split");
            Assert.True(TellevioXMLMerge.SplitDocumentsXML(merged, output));
            string one = File.ReadAllText(output + "\\" + first.Replace(folder, ""));
            Assert.Contains("<Text>one</Text>", one);
            Assert.DoesNotContain("splitPath", one);
            Assert.Contains("<Text>zwei</Text>", File.ReadAllText(output + "\\" + second.Replace(folder, "")));

            // A merged entry without its recorded path stops the split.
            File.WriteAllText(merged, "<TellevioXMLMerged><TellevioXML><Text>x</Text></TellevioXML></TellevioXMLMerged>");
            Assert.False(TellevioXMLMerge.SplitDocumentsXML(merged, output));
        }
    }
}

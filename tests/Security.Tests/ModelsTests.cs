using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Xunit;

namespace Security.Tests
{
    public class ModelsTests
    {
        // The root name that Tellevio.Base.XML.TellevioXmlSerializer gives every document.
        private static string WriteXml<T>(T document)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(T), new XmlRootAttribute("TellevioXML")).Serialize(writer, document);
            return writer.ToString();
        }

        private static T ReadXml<T>(string xml) =>
            (T)new XmlSerializer(typeof(T), new XmlRootAttribute("TellevioXML")).Deserialize(new StringReader(xml));

        [Fact]
        public void MissingDependingFilesDeselectTheFile()
        {
            var file = new Tellevio.CorelDraw.Models.InputSelectedFileModel { FilePath = "a.cdr.docx", Selected = true };
            file.DependingFilesExist = true;
            Assert.True(file.Selected);
            file.DependingFilesExist = false;
            Assert.False(file.Selected);
        }

        [Fact]
        public void RunsOfTheSameFormatMergeAndOtherFormatsDoNot()
        {
            var run = new ObvoTra.CharAttributes { Value = "Hello ", Textfontname = "Arial", FontSize = 12, FauxBold = true, TextLanguage = "de" };
            var copy = run.Clone();
            Assert.Equal("Hello ", copy.Value);
            Assert.True(copy.FauxBold);
            Assert.Equal("de", copy.TextLanguage);

            copy.Value = "world";
            Assert.True(run.Equals(copy));
            copy.FauxBold = false;
            Assert.False(run.Equals(copy));
            Assert.False(run.Equals(null));
        }

        [Fact]
        public void PhotoshopDocumentKeepsItsXmlShapeAndReadsBack()
        {
            var run = new ObvoTra.CharAttributes { Value = "Text", FontStyleName = "Bold" };
            var paragraph = new ObvoTra.AIParagraphAttributes { Number = 1, Alignment = "center", ParagraphText = new List<ObvoTra.CharAttributes> { run } };
            // An exported frame that never set its text type still serializes.
            var frame = new ObvoTra.TextFrameAttributes { TFId = 3, PsLayerId = 42, TextframeTypeInfo = ObvoTra.PSLayerKind.psTextLayer, ArtlayerContent = "Text", TextframeParagraphs = new List<ObvoTra.AIParagraphAttributes> { paragraph } };
            var document = new ObvoTra.PSDocumentAttribute { AIDocumentName = "poster", AITextFrames = new List<ObvoTra.TextFrameAttributes> { frame } };

            string xml = WriteXml(document);
            XElement frameElement = XElement.Parse(xml).Element("Textframes");
            Assert.Equal("psTextLayer", (string)frameElement.Attribute("TextframeTypeInfo"));
            Assert.Equal("Unknown", (string)frameElement.Attribute("PointOrParagraphText"));
            Assert.Equal("Text", (string)frameElement.Element("Paragraphs").Element("CharacterAttributes").Element("Text"));

            var back = ReadXml<ObvoTra.PSDocumentAttribute>(xml).AITextFrames[0];
            Assert.Equal(42, back.PsLayerId);
            Assert.Equal("center", back.TextframeParagraphs[0].Alignment);
            Assert.Equal("Bold", back.TextframeParagraphs[0].ParagraphText[0].FontStyleName);
        }

        [Fact]
        public void CorelDrawDocumentKeepsItsXmlShapeAndReadsBack()
        {
            var run = new Tellevio.CorelDraw.Models.CharAttributes { Value = "Text", FontSize = 10 };
            var paragraph = new Tellevio.CorelDraw.Models.AIParagraphAttributes { Number = 1, ParagraphText = new List<Tellevio.CorelDraw.Models.CharAttributes> { run } };
            var frame = new Tellevio.CorelDraw.Models.TextFrameAttributes { TFId = 7, TextframeTypeInfo = Tellevio.CorelDraw.Models.PSLayerKind.psTextLayer, ArtlayerContent = "Text", TextframeParagraphs = new List<Tellevio.CorelDraw.Models.AIParagraphAttributes> { paragraph } };
            var document = new Tellevio.CorelDraw.Models.PSDocumentAttribute { AIDocumentName = "flyer", AITextFrames = new List<Tellevio.CorelDraw.Models.TextFrameAttributes> { frame } };

            string xml = WriteXml(document);
            Assert.Equal("Text", (string)XElement.Parse(xml).Element("Textframes").Element("Paragraphs").Element("CharacterAttributes").Element("Text"));

            var back = ReadXml<Tellevio.CorelDraw.Models.PSDocumentAttribute>(xml);
            Assert.Equal(7, back.AITextFrames[0].TFId);
            Assert.Equal(10, back.AITextFrames[0].TextframeParagraphs[0].ParagraphText[0].FontSize);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ObvoTra
{
    /// <summary>
    /// Each frame's settings are attributes. Its text and paragraphs are child elements.
    /// </summary>
    [Serializable]
    public class TextFrameAttributes
    {
        [XmlAttribute()]
        public long TFId { get; set; }
        [XmlAttribute()]
        public bool LayerVisible { get; set; }
        /// <summary>
        /// The enum is written by its member name, so renaming a member changes the XML.
        /// </summary>
        [XmlAttribute()]
        public PSLayerKind TextframeTypeInfo { get; set; }
        [XmlAttribute()]
        public string LayerName { get; set; }
        [XmlAttribute()]
        public string LayerSetName { get; set; }
        [XmlAttribute()]
        public double ArtlayerFontSize { get; set; }
        /// <summary>
        /// Raw text stays a child element because it can be long and may contain characters awkward
        /// in an attribute.
        /// </summary>
        [XmlElement("Text")]
        public string ArtlayerContent { get; set; }
        [XmlAttribute()]
        public string ArtlayerFont { get; set; }
        /// <summary>
        /// The Photoshop layer id, the kind of text and the size of a paragraph text's box, as the
        /// layer script reads and writes them.
        /// </summary>
        [XmlAttribute()]
        public long PsLayerId { get; set; }
        [XmlAttribute()]
        public PsTextType PointOrParagraphText { get; set; }
        [XmlAttribute()]
        public double BoxWidth { get; set; }
        [XmlAttribute()]
        public double BoxHeight { get; set; }
        [XmlElement("Paragraphs")]
        public List<AIParagraphAttributes> TextframeParagraphs { get; set; }
    }
}

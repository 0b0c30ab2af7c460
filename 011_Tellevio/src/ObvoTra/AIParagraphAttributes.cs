/*
 * Holds one paragraph's settings as XML attributes and its character runs as child elements, so
 * that XmlSerializer can read and write the paragraph alongside its parent text frame. Each
 * attribute takes its property's name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ObvoTra
{
    /// <summary>
    /// XmlType names the XML type "p". Inside TextFrameAttributes, though, each paragraph is
    /// written as a "Paragraphs" element, because that property's XmlElement sets the element name.
    /// </summary>
    [Serializable]
    [XmlType("p")]
    public class AIParagraphAttributes
    {
        /// <summary>
        /// Value-type attributes such as this int are always written, even when they hold 0 or
        /// false, because no matching Specified property exists.
        /// </summary>
        [XmlAttribute()]
        public int Number { get; set; }
        /// <summary>
        /// XmlSerializer writes doubles in an invariant format, so 1.5 becomes "1.5" on every
        /// locale.
        /// </summary>
        [XmlAttribute()]
        public double AutoLeadingAmount { get; set; }
        [XmlAttribute()]
        public bool HyphenateCapitalizedWords { get; set; }
        [XmlAttribute()]
        public bool Hyphenation { get; set; }
        [XmlAttribute()]
        public double HyphenationPreference { get; set; }
        [XmlAttribute()]
        public double HyphenationZone { get; set; }
        /// <summary>
        /// A null string attribute is left out on write and stays null on read.
        /// </summary>
        [XmlAttribute()]
        public string Kinsoku { get; set; }
        [XmlAttribute()]
        public bool KurikaeshiMojiShori { get; set; }
        [XmlAttribute()]
        public double LeftIndent { get; set; }
        [XmlAttribute()]
        public long MaximumConsecutiveHyphens { get; set; }
        [XmlAttribute()]
        public double MaximumGlyphScaling { get; set; }
        [XmlAttribute()]
        public double MaximumLetterSpacing { get; set; }
        [XmlAttribute()]
        public double MaximumWordSpacing { get; set; }
        [XmlAttribute()]
        public long MinimumAfterHyphen { get; set; }
        [XmlAttribute()]
        public long MinimumBeforeHyphen { get; set; }
        [XmlAttribute()]
        public double MinimumGlyphScaling { get; set; }
        [XmlAttribute()]
        public long MinimumHyphenatedWordSize { get; set; }
        [XmlAttribute()]
        public double MinimumLetterSpacing { get; set; }
        [XmlAttribute()]
        public double MinimumWordSpacing { get; set; }
        [XmlAttribute()]
        public string Mojikumi { get; set; }
        [XmlAttribute()]
        public double RightIndent { get; set; }
        [XmlAttribute()]
        public bool RomanHanging { get; set; }
        [XmlAttribute()]
        public double SpaceAfter { get; set; }
        [XmlAttribute()]
        public double SpaceBefore { get; set; }
        [XmlAttribute()]
        public string Alignment { get; set; }
        [XmlAttribute()]
        public double FirstLineIndent { get; set; }
        //A collection of characters that make up a paragraph
        [XmlElement("CharacterAttributes")]
        public List<CharAttributes> ParagraphText { get; set; }
    }
}

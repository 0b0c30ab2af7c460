/*
 * Holds the character formatting of one run of CorelDraw text together with the run's text, and
 * maps it to XML through XmlSerializer attributes: the text becomes a Text element and each scalar
 * setting becomes an attribute. Loading the type validates a design license once in the static
 * constructor, and each instance constructor runs the bootstrap initializer. Equals compares
 * formatting only, not the text or FillColor, so two runs with different words but identical
 * styling count as equal. Clone copies those same settings plus the text into a fresh instance,
 * and both methods log and swallow any exception instead of throwing.
 */
using System;

namespace Tellevio.CorelDraw.Models
{
    /// <summary>
    /// Serializable marks the type for runtime serialization, and LicenseProvider names the
    /// provider that LicenseManager.Validate consults in the static constructor.
    /// </summary>
    [Serializable]
    [System.ComponentModel.LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public class CharAttributes
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build instances while reading.
        /// Clone also goes through it, so each clone repeats the initializer call.
        /// </summary>
        public CharAttributes()
        {
            Bootstrap.Initializer.Initialize();
        }

        static CharAttributes()
        {
            // The static constructor runs once per AppDomain before the type is first used.
            // Validate throws a LicenseException when the provider refuses the license. Thrown
            // from a static constructor, it surfaces as a TypeInitializationException, and the
            // type stays unusable for the rest of the AppDomain.
            System.ComponentModel.LicenseManager.Validate(typeof(CharAttributes));
            Bootstrap.Initializer.Initialize();
        }

        /// <summary>
        /// This single logger is named after the declaring type, which is found by reflection when
        /// the type initializes. Equals and Clone share it.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The text is written as a child element named Text rather than as an attribute. ToString
        /// returns it, Clone copies it, and Equals ignores it.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Text")]
        public string Value { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int BaselineDirection { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int BaselinePosition { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double BaselineShift { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string Textfontname { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontSize { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double AkiLeft { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double AkiRight { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool ContextualLigature { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool DiscretionaryLigature { get; set; }

        [System.Xml.Serialization.XmlAttribute] 
        public int FigureStyle { get; set; }

        [System.Xml.Serialization.XmlAttribute] 
        public int OpenTypePosition { get; set; }

        [System.Xml.Serialization.XmlAttribute] 
        public int Alignment { get; set; }

        [System.Xml.Serialization.XmlAttribute] 
        public int AlternateGlyphs { get; set; }

        [System.Xml.Serialization.XmlAttribute] 
        public bool AutoLeading { get; set; }

        [System.Xml.Serialization.XmlAttribute] 
        public int Capitalization { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double HorizontalScale { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool Italics { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public long KerningMethod { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public int Language { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double Leading { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool Ligature { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool NoBreak { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool OverprintFill { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool OverprintStroke { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double Rotation { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool Strikethrough { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double StrokeWeight { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public long Tracking { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool Underline { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double VerticalScale { get; set; }

        /// <summary>
        /// Unlike its neighbours, this member has no XmlAttribute marker, so it is not written as
        /// an attribute. Neither Equals nor Clone reads it, so a clone always has a null FillColor.
        /// </summary>
        public object FillColor { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string FillColorType { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorGray { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorRGBRed { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorRGBBlue { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorRGBGreen { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorLabA { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorLabB { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorLabL { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorCMYKBLack { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorCMYKCyan { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorCMYKMagenta { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorCMYKYellow { get; set; }

        /// <summary>
        /// This is value equality over the formatting members only. Value and FillColor play no
        /// part, so runs with different text but the same styling are equal. A subclass instance
        /// passes the is test and is compared on these members alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                if (obj is CharAttributes)
                {
                    CharAttributes charAttributes = obj as CharAttributes;
                    // Doubles are compared exactly with ==, so a FontSize of 12.0 differs from
                    // 12.0000001. A NaN in any double member makes an instance unequal even to its
                    // own clone. Strings such as Textfontname and FillColorType compare by
                    // content, and two nulls count as equal. The && chain stops at the first
                    // member that differs.
                    return this.HorizontalScale == charAttributes.HorizontalScale &&
                           this.Strikethrough == charAttributes.Strikethrough &&
                           this.BaselineDirection == charAttributes.BaselineDirection && 
                           this.BaselinePosition == charAttributes.BaselinePosition &&
                           this.BaselineShift == charAttributes.BaselineShift && 
                           this.Textfontname == charAttributes.Textfontname && 
                           this.FontSize == charAttributes.FontSize && 
                           this.AkiLeft == charAttributes.AkiLeft && 
                           this.AkiRight == charAttributes.AkiRight && 
                           this.ContextualLigature == charAttributes.ContextualLigature &&
                           this.DiscretionaryLigature == charAttributes.DiscretionaryLigature &&
                           this.FigureStyle == charAttributes.FigureStyle && 
                           this.OpenTypePosition == charAttributes.OpenTypePosition && 
                           this.Alignment == charAttributes.Alignment && 
                           this.AlternateGlyphs == charAttributes.AlternateGlyphs && 
                           this.AutoLeading == charAttributes.AutoLeading &&
                           this.Capitalization == charAttributes.Capitalization &&
                           this.Italics == charAttributes.Italics && 
                           this.KerningMethod == charAttributes.KerningMethod && 
                           this.Language == charAttributes.Language &&
                           this.Leading == charAttributes.Leading && 
                           this.Ligature == charAttributes.Ligature && 
                           this.NoBreak == charAttributes.NoBreak && 
                           this.OverprintFill == charAttributes.OverprintFill && 
                           this.OverprintStroke == charAttributes.OverprintStroke && 
                           this.Rotation == charAttributes.Rotation && 
                           this.StrokeWeight == charAttributes.StrokeWeight &&
                           this.Tracking == charAttributes.Tracking && 
                           this.Underline == charAttributes.Underline && 
                           this.VerticalScale == charAttributes.VerticalScale &&
                           this.FontColorGray == charAttributes.FontColorGray &&
                           this.FontColorRGBRed == charAttributes.FontColorRGBRed && 
                           this.FontColorRGBBlue == charAttributes.FontColorRGBBlue && 
                           this.FontColorRGBGreen == charAttributes.FontColorRGBGreen &&
                           this.FontColorLabA == charAttributes.FontColorLabA && 
                           this.FontColorLabB == charAttributes.FontColorLabB &&
                           this.FontColorLabL == charAttributes.FontColorLabL && 
                           this.FillColorType == charAttributes.FillColorType && 
                           this.FontColorCMYKBLack == charAttributes.FontColorCMYKBLack &&
                           this.FontColorCMYKCyan == charAttributes.FontColorCMYKCyan && 
                           this.FontColorCMYKMagenta == charAttributes.FontColorCMYKMagenta &&
                           this.FontColorCMYKYellow == charAttributes.FontColorCMYKYellow;
                }
                else
                {
                    // A null argument also ends up here, because the is test yields false for
                    // null.
                    return false;
                }
            }
            catch (Exception Ex)
            {
                // An exception is logged with its full text and reported as inequality rather than
                // passed to the caller.
                Log.Error("گ‰ژچŒ‚‡˜ƒژٹ‘‰‰‚°’گ¤‹‚Œƒٹ—گںژ‚ˆژ‚گ¤گہژ‚ڈ‡ژ‚‰˜گں" + Ex);
                return false;
            }
        }

        /// <summary>
        /// Clone copies Value and every member that Equals compares into a new instance, so the
        /// copy equals the source unless one of its doubles is NaN. FillColor is not copied.
        /// </summary>
        public CharAttributes Clone()
        {
            try
            {
                // The object initializer runs the instance constructor first and then assigns each
                // property in the order written. Strings are shared by reference. Because .NET
                // strings are immutable, assigning new text to either object later leaves the
                // other unchanged.
                CharAttributes charAttributes = new CharAttributes
                {
                    Value = this.Value,BaselineDirection = this.BaselineDirection,BaselinePosition = this.BaselinePosition,
                    BaselineShift = this.BaselineShift,Textfontname = this.Textfontname,FontSize = this.FontSize,AkiLeft = this.AkiLeft,
                    AkiRight = this.AkiRight,ContextualLigature = this.ContextualLigature,DiscretionaryLigature = this.DiscretionaryLigature,
                    FigureStyle = this.FigureStyle,OpenTypePosition = this.OpenTypePosition,Alignment = this.Alignment,
                    AlternateGlyphs = this.AlternateGlyphs,AutoLeading = this.AutoLeading,Capitalization = this.Capitalization,
                    HorizontalScale = this.HorizontalScale,Italics = this.Italics,KerningMethod = this.KerningMethod,Language = this.Language,Leading = this.Leading,
                    Ligature = this.Ligature,NoBreak = this.NoBreak,OverprintFill = this.OverprintFill,
                    OverprintStroke = this.OverprintStroke,Rotation = this.Rotation,Strikethrough = this.Strikethrough,StrokeWeight = this.StrokeWeight,
                    Tracking = this.Tracking,Underline = this.Underline,VerticalScale = this.VerticalScale,
                    FontColorGray = this.FontColorGray,FontColorRGBRed = this.FontColorRGBRed,FontColorRGBBlue = this.FontColorRGBBlue,
                    FontColorRGBGreen = this.FontColorRGBGreen,FontColorLabA = this.FontColorLabA,FontColorLabB = this.FontColorLabB,FontColorLabL = this.FontColorLabL,
                    FillColorType = FillColorType,FontColorCMYKBLack = this.FontColorCMYKBLack,FontColorCMYKCyan = this.FontColorCMYKCyan,
                    FontColorCMYKMagenta = this.FontColorCMYKMagenta,FontColorCMYKYellow = this.FontColorCMYKYellow
                };
                return charAttributes;
            }
            catch (Exception Ex)
            {
                Log.Error("گ‰ژچŒ‚‡˜ƒژٹ‘‰‰‚°’گ¤‹‚Œƒٹ—گںژ‚ˆژ‚گ¤گہژ‚ڈ‡ژ‚‰˜گں" + Ex);
                // When copying fails, callers get null instead of an exception, so they must check
                // the result before using it.
                return null;
            }
        }

        /// <summary>
        /// ToString returns only the run's text, with no formatting details. The result is null
        /// until Value has been set, for example on a freshly constructed instance or one read from
        /// XML that had no Text element.
        /// </summary>
        public override string ToString()
        {
            return this.Value;
        }
    }
}

/*
 * Holds the formatting settings of one run of text together with its characters. It covers font,
 * size, baseline, ligatures, scaling, tracking, overprint and colour components in gray, RGB, Lab
 * and CMYK, as plain properties that store whatever they are given. XmlSerializer maps them to one
 * element, with attributes for the settings and a Text child for the characters. Equals compares
 * the formatting settings, Clone copies them into a fresh instance, and ToString yields the
 * characters. Equals and Clone log any exception and answer false or null instead of throwing.
 */
using System;
using System.Xml.Serialization;
using log4net;
using System.Reflection;

namespace ObvoTra
{
    /// <summary>
    /// Serializable serves runtime formatter serialization of the fields. XmlSerializer instead
    /// uses the public properties and needs the implicit public parameterless constructor, so
    /// declaring any other constructor without also adding a parameterless one would stop XML
    /// reading.
    /// </summary>
    [Serializable()]
    public class CharAttributes{
/// <summary>
/// One logger is shared by all instances and named after this class through reflection on the
/// static initializer's declaring type; Equals and Clone write their caught exceptions here.
/// </summary>
private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);





        /// <summary>
        /// Holds the characters of the run; it stays null until set, which is also what ToString
        /// then returns.
        /// </summary>
        private string _value;

        /// <summary>
        /// Written as a child element named Text rather than as an attribute; changing that name
        /// changes which element existing XML must contain for Value to be read back.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Text")]
        public string Value
        {
            get {return _value; }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// The integer codes here and below are stored exactly as given with no range check, and a
        /// new instance starts at 0 for each of them.
        /// </summary>
        private int _baselineDirection;

        /// <summary>
        /// Every XmlAttribute property is written as an attribute named exactly like the property,
        /// so renaming a property changes the XML and files written before the rename no longer
        /// fill it.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int BaselineDirection
        {
            get { return _baselineDirection; }
            set
            {
                _baselineDirection = value;
            }
        }

        private int _baselinePosition;

        [System.Xml.Serialization.XmlAttribute]
        public int BaselinePosition
        {
            get { return _baselinePosition; }
            set
            {
                _baselinePosition = value;
            }
        }

        /// <summary>
        /// XmlSerializer writes doubles in invariant form, so a shift of 2.5 is written as 2.5
        /// whatever the machine's locale, and reads back to the same value.
        /// </summary>
        private double _baselineShift;

        [System.Xml.Serialization.XmlAttribute]
        public double BaselineShift
        {
            get { return _baselineShift; }
            set
            {
                _baselineShift = value;
            }
        }

        /// <summary>
        /// A null font name is left out of the XML entirely and reads back as null; Equals compares
        /// strings with ==, so two null names count as equal.
        /// </summary>
        private string _textfontname;

        [System.Xml.Serialization.XmlAttribute]
        public string Textfontname
        {
            get { return _textfontname; }
            set
            {
                _textfontname = value;
            }
        }

        /// <summary>
        /// Equals compares this double exactly, so sizes of 12.0 and 12.0000001 make two otherwise
        /// identical runs unequal.
        /// </summary>
        private double _fontSize;

        [System.Xml.Serialization.XmlAttribute]
        public double FontSize
        {
            get { return _fontSize; }
            set
            {
                _fontSize = value;
            }
        }

        /// <summary>
        /// AkiLeft and AkiRight are compared and cloned separately, so a change to either one alone
        /// makes Equals false.
        /// </summary>
        private double _akiLeft;

        [System.Xml.Serialization.XmlAttribute]
        public double AkiLeft
        {
            get { return _akiLeft; }
            set
            {
                _akiLeft = value;
            }
        }

        private double _akiRight;

        [System.Xml.Serialization.XmlAttribute]
        public double AkiRight
        {
            get { return _akiRight; }
            set
            {
                _akiRight = value;
            }
        }


        //--------------CHARACTERSTYLE--------------------
        private bool _contextualLigature;

        /// <summary>
        /// Bool attributes are written as true or false even when false, because the class declares
        /// no Specified members; an attribute missing from read XML leaves the default false.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool ContextualLigature
        {
            get { return _contextualLigature; }
            set
            {
                _contextualLigature = value;
            }
        }

        private bool _discretionaryLigature;

        [System.Xml.Serialization.XmlAttribute]
        public bool DiscretionaryLigature
        {
            get { return _discretionaryLigature; }
            set
            {
                _discretionaryLigature = value;
            }
        }

        /// <summary>
        /// FigureStyle, like the other integer codes, is compared with plain ==, so any difference
        /// in code makes runs unequal regardless of what the codes stand for.
        /// </summary>
        private int _figureStyle;

        [System.Xml.Serialization.XmlAttribute]
        public int FigureStyle
        {
            get { return _figureStyle; }
            set
            {
                _figureStyle = value;
            }
        }

        //--------------PARAGRAPHSTYLE--------------------

        private int _openTypePosition;

        [System.Xml.Serialization.XmlAttribute]
        public int OpenTypePosition
        {
            get { return _openTypePosition; }
            set
            {
                _openTypePosition = value;
            }
        }

        private int _alignment;

        /// <summary>
        /// Alignment is stored per run here, not per paragraph object, so two runs in the same
        /// paragraph with different Alignment values compare unequal.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int Alignment
        {
            get { return _alignment; }
            set
            {
                _alignment = value;
            }
        }

        private int _alternateGlyphs;

        [System.Xml.Serialization.XmlAttribute]
        public int AlternateGlyphs
        {
            get { return _alternateGlyphs; }
            set
            {
                _alternateGlyphs = value;
            }
        }

        private bool _autoLeading;

        [System.Xml.Serialization.XmlAttribute]
        public bool AutoLeading
        {
            get { return _autoLeading; }
            set
            {
                _autoLeading = value;
            }
        }

        private int _capitalization;

        [System.Xml.Serialization.XmlAttribute]
        public int Capitalization
        {
            get { return _capitalization; }
            set
            {
                _capitalization = value;
            }
        }

        /// <summary>
        /// A new instance has HorizontalScale and VerticalScale of 0 until set. Equals checks
        /// HorizontalScale first, so runs differing here stop the comparison at once.
        /// </summary>
        private double _horizontalScale;

        [System.Xml.Serialization.XmlAttribute]
        public double HorizontalScale
        {
            get { return _horizontalScale; }
            set
            {
                _horizontalScale = value;
            }
        }

        private bool _italics;

        [System.Xml.Serialization.XmlAttribute]
        public bool Italics
        {
            get { return _italics; }
            set
            {
                _italics = value;
            }
        }

        /// <summary>
        /// KerningMethod and Tracking are long rather than int, so values beyond the int range
        /// still round-trip through XML and Clone unchanged.
        /// </summary>
        private long _kerningMethod;

        [System.Xml.Serialization.XmlAttribute]
        public long KerningMethod
        {
            get { return _kerningMethod; }
            set
            {
                _kerningMethod = value;
            }
        }

        /// <summary>
        /// Language is an integer code kept apart from the string TextLanguage; Equals and Clone
        /// handle both, so either one differing makes runs unequal.
        /// </summary>
        private int _language;

        [System.Xml.Serialization.XmlAttribute]
        public int Language
        {
            get { return _language; }
            set
            {
                _language = value;
            }
        }

        /// <summary>
        /// Leading and AutoLeading are independent; setting AutoLeading does not change the stored
        /// Leading, and Equals compares both.
        /// </summary>
        private double _leading;

        [System.Xml.Serialization.XmlAttribute]
        public double Leading
        {
            get { return _leading; }
            set
            {
                _leading = value;
            }
        }

        private bool _ligature;

        [System.Xml.Serialization.XmlAttribute]
        public bool Ligature
        {
            get { return _ligature; }
            set
            {
                _ligature = value;
            }
        }

        private bool _noBreak;

        [System.Xml.Serialization.XmlAttribute]
        public bool NoBreak
        {
            get { return _noBreak; }
            set
            {
                _noBreak = value;
            }
        }

        /// <summary>
        /// OverprintFill and OverprintStroke are independent flags, each compared on its own in
        /// Equals.
        /// </summary>
        private bool _overprintFill;

        [System.Xml.Serialization.XmlAttribute]
        public bool OverprintFill
        {
            get { return _overprintFill; }
            set
            {
                _overprintFill = value;
            }
        }

        private bool _overprintStroke;

        [System.Xml.Serialization.XmlAttribute]
        public bool OverprintStroke
        {
            get { return _overprintStroke; }
            set
            {
                _overprintStroke = value;
            }
        }

        private double _rotation;

        [System.Xml.Serialization.XmlAttribute]
        public double Rotation
        {
            get { return _rotation; }
            set
            {
                _rotation = value;
            }
        }

        private bool _strikethrough;

        [System.Xml.Serialization.XmlAttribute]
        public bool Strikethrough
        {
            get { return _strikethrough; }
            set
            {
                _strikethrough = value;
            }
        }

        private double _strokeWeight;

        [System.Xml.Serialization.XmlAttribute]
        public double StrokeWeight
        {
            get { return _strokeWeight; }
            set
            {
                _strokeWeight = value;
            }
        }

        /// <summary>
        /// Tracking is compared with exact long equality, so a tracking of 10 against 11 is enough
        /// to separate two runs.
        /// </summary>
        private long _tracking;

        [System.Xml.Serialization.XmlAttribute]
        public long Tracking
        {
            get { return _tracking; }
            set
            {
                _tracking = value;
            }
        }

        private bool _underline;

        [System.Xml.Serialization.XmlAttribute]
        public bool Underline
        {
            get { return _underline; }
            set
            {
                _underline = value;
            }
        }

        private double _verticalScale;

        [System.Xml.Serialization.XmlAttribute]
        public double VerticalScale
        {
            get { return _verticalScale; }
            set
            {
                _verticalScale = value;
            }
        }
        //--------------FILLCOLOR--------------------
        private object _fillColor;
        /// <summary>
        /// Typed as object and carrying no XmlAttribute, so XmlSerializer writes it as a FillColor
        /// child element; Equals does not compare it.
        /// </summary>
        public object FillColor
        {
            get { return _fillColor; }
            set
            {
                _fillColor = value;
            }
        }

        /// <summary>
        /// This free string is compared with == in Equals, which is ordinal and case-sensitive, so
        /// "RGB" and "rgb" make runs unequal.
        /// </summary>
        private string _fillColorType;

        [System.Xml.Serialization.XmlAttribute]
        public string FillColorType
        {
            get { return _fillColorType; }
            set
            {
                _fillColorType = value;
            }
        }

        /// <summary>
        /// Gray, RGB, Lab and CMYK components are stored side by side. Setting one group does not
        /// clear another, and Equals compares every group, so values left in a group that is not in
        /// use still affect equality.
        /// </summary>
        private double _fontColorGray;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorGray
        {
            get { return _fontColorGray; }
            set
            {
                _fontColorGray = value;
            }
        }

        /// <summary>
        /// No range is enforced on any colour component; each setter stores negative or large
        /// values exactly as given.
        /// </summary>
        private double _fontColorRGBRed;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorRGBRed
        {
            get { return _fontColorRGBRed; }
            set
            {
                _fontColorRGBRed = value;
            }
        }

        private double _fontColorRGBBlue;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorRGBBlue
        {
            get { return _fontColorRGBBlue; }
            set
            {
                _fontColorRGBBlue = value;
            }
        }

        private double _fontColorRGBGreen;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorRGBGreen
        {
            get { return _fontColorRGBGreen; }
            set
            {
                _fontColorRGBGreen = value;
            }
        }

        /// <summary>
        /// The three Lab components are compared and cloned one by one, so a run differing only in
        /// LabB is still unequal.
        /// </summary>
        private double _fontColorLabA;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorLabA
        {
            get { return _fontColorLabA; }
            set
            {
                _fontColorLabA = value;
            }
        }

        private double _fontColorLabB;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorLabB
        {
            get { return _fontColorLabB; }
            set
            {
                _fontColorLabB = value;
            }
        }

        private double _fontColorLabL;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorLabL
        {
            get { return _fontColorLabL; }
            set
            {
                _fontColorLabL = value;
            }
        }

        /// <summary>
        /// The property name keeps its capital L in BLack; the XML attribute takes that exact name,
        /// so renaming the property would stop existing XML from filling this value.
        /// </summary>
        private double _fontColorCMYKBlack;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorCMYKBLack
        {
            get { return _fontColorCMYKBlack; }
            set
            {
                _fontColorCMYKBlack = value;
            }
        }

        private double _fontColorCMYKCyan;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorCMYKCyan
        {
            get { return _fontColorCMYKCyan; }
            set
            {
                _fontColorCMYKCyan = value;
            }
        }

        private double _fontColorCMYKMagenta;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorCMYKMagenta
        {
            get { return _fontColorCMYKMagenta; }
            set
            {
                _fontColorCMYKMagenta = value;
            }
        }

        private double _fontColorCMYKYellow;

        [System.Xml.Serialization.XmlAttribute]
        public double FontColorCMYKYellow
        {
            get { return _fontColorCMYKYellow; }
            set
            {
                _fontColorCMYKYellow = value;
            }
        }

        /// <summary>
        /// Font style, faux styles and text language of the run, as the layer script reads them.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string FontStyleName { get; set; }

        /// <summary>
        /// FauxBold and FauxItalic sit beside Italics, and all three are compared independently, so
        /// Italics true with FauxItalic false differs from the reverse.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool FauxBold { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public bool FauxItalic { get; set; }

        /// <summary>
        /// A null TextLanguage is left out of the XML and reads back as null; two nulls compare
        /// equal in Equals.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string TextLanguage { get; set; }


        /// <summary>
        /// Returns true only when obj is a CharAttributes whose formatting properties all match
        /// this one's. The characters in Value and the FillColor object are not compared, so runs
        /// "ab" and "cd" with identical formatting are equal. Doubles and longs use exact ==, and
        /// strings use ordinal value == where two nulls match.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                // A null obj or an object of another type fails this test and ends in false
                // without reaching the comparison.
                if (obj is CharAttributes)
                {
                    var item = obj as CharAttributes;
                    // The && chain stops at the first mismatch, so order affects only speed, not
                    // the result. A property added to the class must be added here too, or two
                    // runs differing only in it will compare equal.
                    return (((this.HorizontalScale == item.HorizontalScale) &&
                    (this.Strikethrough == item.Strikethrough) &&
                    (this.BaselineDirection == item.BaselineDirection) &&
                    (this.BaselinePosition == item.BaselinePosition) &&
                    (this.BaselineShift == item.BaselineShift) &&
                    (this.Textfontname == item.Textfontname) &&
                    (this.FontSize == item.FontSize) &&
                    (this.AkiLeft == item.AkiLeft) &&
                    (this.AkiRight == item.AkiRight) &&
                    (this.ContextualLigature == item.ContextualLigature) &&
                    (this.DiscretionaryLigature == item.DiscretionaryLigature) &&
                    (this.FigureStyle == item.FigureStyle) &&

                    (this.OpenTypePosition == item.OpenTypePosition) &&

                    (this.Alignment == item.Alignment) &&
                    (this.AlternateGlyphs == item.AlternateGlyphs) &&
                    (this.AutoLeading == item.AutoLeading) &&
                    (this.Capitalization == item.Capitalization) &&

                    (this.Italics == item.Italics) &&
                    (this.KerningMethod == item.KerningMethod) &&
                    (this.Language == item.Language) &&
                    (this.Leading == item.Leading) &&
                    (this.Ligature == item.Ligature) &&
                    (this.NoBreak == item.NoBreak) &&
                    (this.OverprintFill == item.OverprintFill) &&
                    (this.OverprintStroke == item.OverprintStroke) &&
                    (this.Rotation == item.Rotation) &&
                    (this.StrokeWeight == item.StrokeWeight) &&
                    (this.Tracking == item.Tracking) &&
                    (this.Underline == item.Underline) &&
                    (this.VerticalScale == item.VerticalScale) &&



                    (this.FontColorGray == item.FontColorGray) &&
                    (this.FontColorRGBRed == item.FontColorRGBRed) &&
                    (this.FontColorRGBBlue == item.FontColorRGBBlue) &&
                    (this.FontColorRGBGreen == item.FontColorRGBGreen) &&
                    (this.FontColorLabA == item.FontColorLabA) &&
                    (this.FontColorLabB == item.FontColorLabB) &&
                    (this.FontColorLabL == item.FontColorLabL) &&

                    (this.FillColorType == item.FillColorType) &&
                    (this.FontColorCMYKBLack == item.FontColorCMYKBLack) &&
                    (this.FontColorCMYKCyan == item.FontColorCMYKCyan) &&
                    (this.FontColorCMYKMagenta == item.FontColorCMYKMagenta) &&
                    (this.FontStyleName == item.FontStyleName) &&
                    (this.FauxBold == item.FauxBold) &&
                    (this.FauxItalic == item.FauxItalic) &&
                    (this.TextLanguage == item.TextLanguage) &&
                    (this.FontColorCMYKYellow == item.FontColorCMYKYellow)

                    ));
                }
                else
                {
                    // Reached for null and for any object that is not a CharAttributes.
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception during the comparison is logged with its full text and turned into
                // false, so callers cannot tell an error from a mismatch.
                log.Error("Error equals " + ex);
                return false;
            }
        }




        /// <summary>
        /// Builds a new instance and copies Value and the formatting properties one by one. Numbers
        /// and flags are copied by value. Strings are shared references, and because .NET strings
        /// cannot change, assigning a new string on the clone replaces only its own reference. A
        /// property added to the class needs a line here or clones keep its default.
        /// </summary>
        public CharAttributes Clone()
        {
            try
            {
                // A separate object means later setter calls on the clone leave the source
                // instance untouched.
                CharAttributes clone = new CharAttributes();
                clone.Value = this.Value;
                clone.BaselineDirection = this.BaselineDirection;
                clone.BaselinePosition = this.BaselinePosition;
                clone.BaselineShift = this.BaselineShift;
                clone.Textfontname = this.Textfontname;
                clone.FontSize = this.FontSize;
                clone.AkiLeft = this.AkiLeft;
                clone.AkiRight = this.AkiRight;
                clone.ContextualLigature = this.ContextualLigature;
                clone.DiscretionaryLigature = this.DiscretionaryLigature;
                clone.FigureStyle = this.FigureStyle;
                clone.OpenTypePosition = this.OpenTypePosition;
                clone.Alignment = this.Alignment;
                clone.AlternateGlyphs = this.AlternateGlyphs;
                clone.AutoLeading = this.AutoLeading;
                clone.Capitalization = this.Capitalization;
                clone.HorizontalScale = this.HorizontalScale;
                clone.Italics = this.Italics;
                clone.KerningMethod = this.KerningMethod;
                clone.Language = this.Language;
                clone.Leading = this.Leading;
                clone.Ligature = this.Ligature;
                clone.NoBreak = this.NoBreak;
                clone.OverprintFill = this.OverprintFill;
                clone.OverprintStroke = this.OverprintStroke;
                clone.Rotation = this.Rotation;
                clone.Strikethrough = this.Strikethrough;
                clone.StrokeWeight = this.StrokeWeight;
                clone.Tracking = this.Tracking;
                clone.Underline = this.Underline;
                clone.VerticalScale = this.VerticalScale;
                clone.FontColorGray = this.FontColorGray;
                clone.FontColorRGBRed = this.FontColorRGBRed;
                clone.FontColorRGBBlue = this.FontColorRGBBlue;
                clone.FontColorRGBGreen = this.FontColorRGBGreen;
                clone.FontColorLabA = this.FontColorLabA;
                clone.FontColorLabB = this.FontColorLabB;
                clone.FontColorLabL = this.FontColorLabL;
                clone.FillColorType = this.FillColorType;
                clone.FontColorCMYKBLack = this.FontColorCMYKBLack;
                clone.FontColorCMYKCyan = this.FontColorCMYKCyan;
                clone.FontColorCMYKMagenta = this.FontColorCMYKMagenta;
                clone.FontColorCMYKYellow = this.FontColorCMYKYellow;
                clone.FontStyleName = this.FontStyleName;
                clone.FauxBold = this.FauxBold;
                clone.FauxItalic = this.FauxItalic;
                clone.TextLanguage = this.TextLanguage;
                return clone;
            }
            catch (Exception ex)
            {
                log.Error("Error when  cloning " + ex);
                // On any exception the error is logged and null is returned, so callers of Clone
                // must handle a null result.
                return null;
            }
        }

        /// <summary>
        /// Yields the run's characters, so an instance shown in a list or joined into a string
        /// prints its text; it returns null when Value was never set.
        /// </summary>
        public override string ToString()
        {
            return this.Value;
        }

        
    }
}

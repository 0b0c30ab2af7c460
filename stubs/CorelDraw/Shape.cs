// Stand-in for the CorelDRAW host program (see CorelDraw.cs): its shapes and text frames, with only
// the members that the project's code calls. The code reaches some facts under more than one name
// (StaticID and StaticId; Text.Overflow, Text.Overflows and TextFrame.IsTextOverflown): each name
// answers the same value.
using System.Text.Json.Serialization;
using DocumentFormat.OpenXml.Packaging;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using VGCore;

namespace CorelDRAW
{
    public class Shape
    {
        private TextFrame textFrame;

        public int StaticID { get; set; }

        [JsonIgnore]
        public int StaticId => StaticID;

        /// <summary>
        /// The stand-in's handle of a shape is its StaticID.
        /// </summary>
        public int Ptr => StaticID;

        public cdrShapeType Type { get; set; } = cdrShapeType.cdrTextShape;

        public bool Visible { get; set; } = true;

        public bool Locked { get; set; }

        /// <summary>
        /// Characters that one line of the frame holds.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// The shapes of a group.
        /// </summary>
        public ShapeRange Shapes { get; set; } = new ShapeRange();

        public PowerClip PowerClip { get; set; }

        public Layer Layer { get; internal set; }

        [JsonIgnore]
        public Text Text => new Text(this);

        public TextFrame TextFrame => textFrame ??= new TextFrame(this);

        [JsonIgnore]
        public bool Selected { get; set; }

        [JsonIgnore]
        public bool Activate { get; set; }

        [JsonIgnore]
        public bool CanHaveText { get; set; } = true;

        [JsonIgnore]
        public bool IsEmbeddedObject { get; set; }

        [JsonInclude, JsonPropertyName("text")]
        internal string Content { get; set; } = string.Empty;

        [JsonInclude]
        internal cdrTextType TextType { get; set; } = cdrTextType.cdrParagraphText;

        [JsonInclude]
        internal string Font { get; set; }

        /// <summary>
        /// Lines that the frame holds.
        /// </summary>
        [JsonInclude]
        internal double Height { get; set; }

        internal bool Overflows
        {
            get
            {
                if (TextType == cdrTextType.cdrArtisticText || TextFrame.AutoGrowSize || Width <= 0 || Height <= 0)
                {
                    return false;
                }
                int lines = Content.Replace("\r\n", "\r").Split('\r', '\n').Sum(paragraph => Math.Max(1, (int)Math.Ceiling(paragraph.Length / Width)));
                return lines > Height;
            }
        }

        /// <summary>
        /// This shape, then the shapes of its group and of its PowerClip, at any depth.
        /// </summary>
        internal IEnumerable<Shape> WithInnerShapes()
        {
            IEnumerable<Shape> inner = PowerClip == null ? Shapes : Shapes.Concat(PowerClip.Shapes);
            return new[] { this }.Concat(inner.SelectMany(shape => shape.WithInnerShapes()));
        }
    }
}

namespace VGCore
{
    public class PowerClip
    {
        public ShapeRange Shapes { get; set; } = new ShapeRange();
    }

    public class TextFrame
    {
        private readonly CorelDRAW.Shape shape;

        internal TextFrame(CorelDRAW.Shape shape)
        {
            this.shape = shape;
        }

        /// <summary>
        /// 1 for a paragraph frame, whose lines wrap; 0 for artistic text.
        /// </summary>
        public int WordWrap => shape.TextType == cdrTextType.cdrParagraphText ? 1 : 0;

        public bool IsTextOverflown => shape.Overflows;

        public bool AutoGrowSize { get; set; }

        public bool CanHaveText { get; set; } = true;
    }

    /// <summary>
    /// The text of a shape. Positions count from 0; a range runs from its start up to, not
    /// including, its end.
    /// </summary>
    public class Text
    {
        private readonly CorelDRAW.Shape shape;

        internal Text(CorelDRAW.Shape shape)
        {
            this.shape = shape;
        }

        public string this[cdrTextFrames frames]
        {
            get => shape.Content;
            set => shape.Content = value ?? string.Empty;
        }

        public cdrTextType Type => shape.TextType;

        /// <summary>
        /// The whole text. A string may be assigned, and the range reads as a string.
        /// </summary>
        public TextRange Story
        {
            get => Range(0, shape.Content.Length);
            set => shape.Content = value?.Text ?? string.Empty;
        }

        public TextRange TextRange => Story;

        public bool Overflow => shape.Overflows;

        public bool Overflows => shape.Overflows;

        public TextRange Range(int start, int end) => new TextRange(shape, start, end);

        public void DeleteCharacters(int start, int end) => Range(start, end).Delete();

        /// <summary>
        /// Replaces every occurrence, from the start of the text, matched as text and not as whole
        /// words; the code passes start 1, all and no whole words.
        /// </summary>
        public void Replace(string find, string replacement, bool caseSensitive, int start, bool all, bool wholeWord)
        {
            shape.Content = shape.Content.Replace(find, replacement, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }

        public void OperationHintTakeAction(string find, string replacement, bool caseSensitive, bool fontNameInStatus)
        {
            Replace(find, replacement, caseSensitive, 1, true, false);
        }

        /// <summary>
        /// Adds the paragraphs of a Word file at the end of the text.
        /// </summary>
        public void ImportFromFile(string fileName, int start, cdrTextIndexingType indexing)
        {
            shape.Content += WordText(fileName);
        }

        /// <summary>
        /// Puts the paragraphs of a Word file, if it has any text, in front of the text, followed by a
        /// paragraph break.
        /// </summary>
        public void InsertIfEmptyFromFileEx(string fileName, int start, int mode)
        {
            string text = WordText(fileName);
            if (text.Length > 0)
            {
                shape.Content = text + "\r" + shape.Content;
            }
        }

        private static string WordText(string fileName)
        {
            using (WordprocessingDocument word = WordprocessingDocument.Open(fileName, false))
            {
                return string.Join("\r", word.MainDocumentPart.Document.Body.Descendants<Paragraph>().Select(paragraph => paragraph.InnerText));
            }
        }
    }

    public class TextRange
    {
        private readonly CorelDRAW.Shape shape;

        private readonly int start;

        private readonly int end;

        private readonly string text;

        internal TextRange(CorelDRAW.Shape shape, int start, int end)
        {
            this.shape = shape;
            this.start = start;
            this.end = end;
        }

        private TextRange(string text)
        {
            this.text = text;
        }

        public string Text => shape == null ? text : shape.Content.Substring(start, end - start);

        public string Font => shape?.Font;

        /// <summary>
        /// A shape's text has one font, so it is one range whatever the kind of range asked for.
        /// </summary>
        public Items<TextRange> Ranges(int kind) => new Items<TextRange> { this };

        public void Delete() => shape.Content = shape.Content.Remove(start, end - start);

        public static implicit operator string(TextRange range) => range?.Text;

        public static implicit operator TextRange(string text) => new TextRange(text);
    }
}

// Stand-in for the paid Syncfusion DocIO library, which is not used here. It holds only the members
// that the project calls and does the work over DocumentFormat.OpenXml: a document is kept as
// WordprocessingML elements, read from a real DOCX file (or, plainly, from an RTF file) and saved as
// a real DOCX file. Each wrapper stands for one element, so the same paragraph compares equal however
// it was reached.
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO
{
    /// <summary>File formats; the numbers are those the callers cast (2 opens a Word file, 20 saves DOCX).</summary>
    public enum FormatType { Automatic = 0, Doc = 2, Rtf = 3, Docx = 20 }
}

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>The stand-in has no licence of its own, so a key changes nothing.</summary>
        public static void RegisterLicense(string licenseKey) { }
    }
}

namespace Syncfusion.DocIO.DLS
{
    public enum SectionBreakCode { NewPage, NoBreak }

    public enum HyperlinkType { FileLink }

    public interface IEntity { }

    public interface IWSection
    {
        SectionBreakCode BreakCode { set; }
    }

    public abstract class Entity : IEntity
    {
        private static readonly ConditionalWeakTable<OpenXmlElement, Entity> wrappers = new();
        internal readonly OpenXmlElement Element;

        protected Entity(OpenXmlElement element) { Element = element; }

        internal static bool IsEntity(OpenXmlElement element) =>
            element is W.Paragraph or W.Table or W.TableRow or W.TableCell or W.Run;

        internal static Entity Of(OpenXmlElement element) => element == null ? null : wrappers.GetValue(element, e => e switch
        {
            W.Paragraph p => new WParagraph(p),
            W.Table t => new WTable(t),
            W.TableRow r => new WTableRow(r),
            W.TableCell c => new WTableCell(c),
            _ => new WTextRange((W.Run)e),
        });

        /// <summary>A deep copy that belongs to no document until it is added to one.</summary>
        public Entity Clone() => Of(Element.CloneNode(true));
    }

    /// <summary>The live child entities of one element, of type T.</summary>
    public class EntityCollection<T> : IEnumerable<T> where T : Entity
    {
        private readonly OpenXmlElement owner;

        internal EntityCollection(OpenXmlElement owner) { this.owner = owner; }

        private List<T> Items => owner.ChildElements.Where(Entity.IsEntity).Select(Entity.Of).OfType<T>().ToList();

        public int Count => Items.Count;
        public T this[int index] => Items.ElementAtOrDefault(index);
        public T LastItem => Items.LastOrDefault();
        public void Add(IEntity entity) => owner.AppendChild(((Entity)entity).Element);
        public void RemoveAt(int index) => Items[index].Element.Remove();
        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class WordDocument : IDisposable
    {
        private static readonly Regex rtfControl = new(@"\G\\(?:([a-zA-Z]+)(-?\d+)? ?|'([0-9a-fA-F]{2})|(.))", RegexOptions.Singleline);
        private static readonly HashSet<string> rtfSkipped = new() { "fonttbl", "colortbl", "stylesheet", "info", "pict", "header", "footer", "listtable", "listoverridetable" };

        private static readonly Encoding ansi = CodePagesEncodingProvider.Instance.GetEncoding(1252);

        /// <summary>The package the document was read from: saving keeps its styles and other parts.</summary>
        private readonly byte[] source;

        public WordDocument() { }

        public WordDocument(string fileName) : this(fileName, FormatType.Automatic) { }

        public WordDocument(string fileName, FormatType type)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            if (type == FormatType.Rtf || bytes.Length > 0 && bytes[0] == '{')
            {
                LoadRtf(Encoding.Latin1.GetString(bytes));
                return;
            }
            source = bytes;
            using WordprocessingDocument package = WordprocessingDocument.Open(new MemoryStream(bytes), false);
            WSection section = AddSection();
            foreach (OpenXmlElement child in package.MainDocumentPart.Document.Body.ChildElements)
            {
                if (child is W.SectionProperties properties)
                    section.Properties = (W.SectionProperties)properties.CloneNode(true);
                else
                    section.Body.Element.AppendChild(child.CloneNode(true));
            }
        }

        public List<WSection> Sections { get; } = new();
        public WSection LastSection => Sections.LastOrDefault();
        public WParagraph LastParagraph => LastSection?.Paragraphs.LastItem;

        private IEnumerable<WParagraph> AllParagraphs =>
            Sections.SelectMany(s => s.Body.Element.Descendants<W.Paragraph>()).Select(p => (WParagraph)Entity.Of(p)).ToList();

        public WSection AddSection()
        {
            WSection section = new WSection();
            Sections.Add(section);
            return section;
        }

        /// <summary>Gives an empty document one section with one paragraph.</summary>
        public void EnsureMinimal()
        {
            if (Sections.Count == 0)
                AddSection().AddParagraph();
        }

        /// <summary>Appends copies of the other document's content to the last section.</summary>
        public void ImportContent(WordDocument document)
        {
            WTextBody body = (LastSection ?? AddSection()).Body;
            foreach (WSection section in document.Sections)
                foreach (OpenXmlElement child in section.Body.Element.ChildElements)
                    body.Element.AppendChild(child.CloneNode(true));
        }

        public string GetText() => string.Join(Environment.NewLine, AllParagraphs.Select(p => p.Text));

        public TextSelection[] FindAll(Regex pattern) =>
            AllParagraphs.SelectMany(p => pattern.Matches(p.Text).Where(m => m.Length > 0).Select(m => new TextSelection(p, m))).ToArray();

        public TextSelection Find(string given, bool caseSensitive, bool wholeWord) =>
            FindAll(Pattern(given, caseSensitive, wholeWord)).FirstOrDefault();

        /// <summary>Replaces every occurrence of given, also across runs, and returns how many there were.</summary>
        public int Replace(string given, string replace, bool matchCase, bool wholeWord)
        {
            int count = 0;
            foreach (WParagraph paragraph in AllParagraphs)
            {
                // From the last match back, so the offsets of the earlier ones stay right.
                foreach (Match match in Pattern(given, matchCase, wholeWord).Matches(paragraph.Text).Reverse())
                {
                    paragraph.Isolate(match.Index, match.Length).Text = replace;
                    count++;
                }
            }
            return count;
        }

        private static Regex Pattern(string given, bool caseSensitive, bool wholeWord) =>
            new(wholeWord ? $@"(?<!\w){Regex.Escape(given)}(?!\w)" : Regex.Escape(given), caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);

        /// <summary>Saves as DOCX, into the package the document was read from, or a new one.</summary>
        public void Save(string fileName, FormatType type)
        {
            W.Body body = new W.Body();
            foreach (WSection section in Sections)
                foreach (OpenXmlElement child in section.Body.Element.ChildElements)
                    body.AppendChild(child.CloneNode(true));
            // A table cell must end in a paragraph; rows made by AddRow get theirs only here.
            foreach (W.TableCell cell in body.Descendants<W.TableCell>().Where(c => c.LastChild is not W.Paragraph))
                cell.AppendChild(new W.Paragraph());
            if (LastSection != null)
                body.AppendChild(LastSection.Properties.CloneNode(true));

            using MemoryStream stream = new MemoryStream();
            stream.Write(source ?? Array.Empty<byte>());
            stream.Position = 0;
            using (WordprocessingDocument package = source != null
                ? WordprocessingDocument.Open(stream, true)
                : WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
            {
                MainDocumentPart part = package.MainDocumentPart ?? package.AddMainDocumentPart();
                foreach (W.Hyperlink link in body.Descendants<W.Hyperlink>().Where(h => h.Id?.Value?.Contains("://") == true))
                    link.Id = part.AddHyperlinkRelationship(new Uri(link.Id), true).Id;
                if (part.Document == null)
                    part.Document = new W.Document(body);
                else
                    part.Document.Body = body;
            }
            File.WriteAllBytes(fileName, stream.ToArray());
        }

        public void Close() { }

        public void Dispose() => Close();

        /// <summary>Reads the plain text of an RTF file: one paragraph for each \par, line breaks and tabs kept.</summary>
        private void LoadRtf(string rtf)
        {
            WSection section = AddSection();
            StringBuilder text = new StringBuilder();
            Stack<bool> groups = new Stack<bool>();
            bool skipping = false;
            void EndParagraph()
            {
                section.AddParagraph().AppendText(text.ToString());
                text.Clear();
            }
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{')
                    groups.Push(skipping);
                else if (c == '}')
                    skipping = groups.Count > 0 && groups.Pop();
                else if (c != '\\')
                {
                    if (!skipping && c != '\r' && c != '\n')
                        text.Append(c);
                }
                else
                {
                    Match control = rtfControl.Match(rtf, i);
                    i += control.Length - 1;
                    string word = control.Groups[1].Value, symbol = control.Groups[4].Value;
                    if (symbol == "*" || rtfSkipped.Contains(word))
                        skipping = true;
                    else if (skipping)
                        continue;
                    else if (control.Groups[3].Success)
                        text.Append(ansi.GetString(new[] { Convert.ToByte(control.Groups[3].Value, 16) }));
                    else if (symbol is "\\" or "{" or "}")
                        text.Append(symbol);
                    else if (symbol == "~")
                        text.Append('\u00A0');
                    else if (word is "par" or "sect" or "row" || symbol is "\n" or "\r")
                        EndParagraph();
                    else if (word == "line")
                        text.Append('\v');
                    else if (word is "tab" or "cell")
                        text.Append('\t');
                    else if (word == "u")
                    {
                        text.Append((char)short.Parse(control.Groups[2].Value));
                        // The character that follows stands in for readers without Unicode.
                        if (i + 3 < rtf.Length && rtf[i + 1] == '\\' && rtf[i + 2] == '\'')
                            i += 4;
                        else if (i + 1 < rtf.Length && rtf[i + 1] is not ('\\' or '{' or '}'))
                            i++;
                    }
                }
            }
            if (text.Length > 0 || section.Paragraphs.Count == 0)
                EndParagraph();
        }
    }

    public class WSection : IWSection
    {
        internal W.SectionProperties Properties = new W.SectionProperties();

        public WTextBody Body { get; } = new WTextBody(new W.Body());
        public EntityCollection<WParagraph> Paragraphs => Body.Paragraphs;
        public EntityCollection<WTable> Tables => Body.Tables;
        public WParagraph AddParagraph() => Body.AddParagraph();

        public SectionBreakCode BreakCode
        {
            set
            {
                Properties.RemoveAllChildren<W.SectionType>();
                Properties.AddChild(new W.SectionType { Val = value == SectionBreakCode.NoBreak ? W.SectionMarkValues.Continuous : W.SectionMarkValues.NextPage });
            }
        }
    }

    /// <summary>Content that holds paragraphs and tables: a section's body or a table cell.</summary>
    public class WTextBody : Entity
    {
        internal WTextBody(OpenXmlElement element) : base(element) { }

        public EntityCollection<Entity> ChildEntities => new(Element);
        public EntityCollection<WParagraph> Paragraphs => new(Element);
        public EntityCollection<WTable> Tables => new(Element);
        public WParagraph AddParagraph() => (WParagraph)Of(Element.AppendChild(new W.Paragraph()));
        public WTable AddTable() => (WTable)Of(Element.AppendChild(new W.Table(new W.TableProperties(), new W.TableGrid())));
    }

    public class WTable : Entity
    {
        internal WTable(W.Table table) : base(table) { }

        public EntityCollection<WTableRow> Rows => new(Element);
        public WTableRow LastRow => Rows.LastItem;

        /// <summary>Adds a row with as many empty cells as the last row has, or as the table has columns.</summary>
        public WTableRow AddRow()
        {
            int cells = LastRow?.Cells.Count ?? Element.GetFirstChild<W.TableGrid>().ChildElements.Count;
            return (WTableRow)Of(Element.AppendChild(new W.TableRow(Enumerable.Range(0, cells).Select(_ => new W.TableCell()))));
        }

        /// <summary>Makes the table rows by columns, empty.</summary>
        public void ResetCells(int rows, int columns)
        {
            Element.RemoveAllChildren<W.TableRow>();
            W.TableGrid grid = Element.GetFirstChild<W.TableGrid>();
            grid.RemoveAllChildren();
            for (int i = 0; i < columns; i++)
                grid.AppendChild(new W.GridColumn { Width = (9000 / columns).ToString() });
            for (int i = 0; i < rows; i++)
                AddRow();
        }
    }

    public class WTableRow : Entity
    {
        internal WTableRow(W.TableRow row) : base(row) { }

        public EntityCollection<WTableCell> Cells => new(Element);
        public int GetRowIndex() => Element.Parent.Elements<W.TableRow>().ToList().IndexOf((W.TableRow)Element);
    }

    public class WTableCell : WTextBody
    {
        internal WTableCell(W.TableCell cell) : base(cell) { }
    }

    public class WParagraph : Entity
    {
        internal WParagraph(W.Paragraph paragraph) : base(paragraph) { }

        /// <summary>The paragraph's own runs, also those in hyperlinks and fields, but not those of text boxes inside it.</summary>
        private List<W.Run> Runs => Element.Descendants<W.Run>().Where(r => r.Ancestors<W.Paragraph>().First() == Element).ToList();

        /// <summary>The text, with '\t' for a tab and '\v' for a line break.</summary>
        public string Text => string.Concat(Runs.Select(WTextRange.TextOf));

        public EntityCollection<Entity> ChildEntities => new(Element);

        public WTextRange AppendText(string text)
        {
            W.Run run = new W.Run();
            WTextRange.SetText(run, text);
            return (WTextRange)Of(Element.AppendChild(run));
        }

        /// <summary>Appends text as a link to the file at link, and returns its text.</summary>
        public WTextRange AppendHyperlink(string link, string text, HyperlinkType type)
        {
            W.Run run = new W.Run();
            WTextRange.SetText(run, text);
            // The link's address stands in place of its relationship until Save adds that.
            Element.AppendChild(new W.Hyperlink(run) { Id = new Uri(Path.GetFullPath(link)).AbsoluteUri });
            return (WTextRange)Of(run);
        }

        /// <summary>Splits the runs so that the characters start to start + length of Text stand in one run, and returns it.</summary>
        internal WTextRange Isolate(int start, int length)
        {
            Split(start);
            Split(start + length);
            W.Run first = null;
            int offset = 0;
            foreach (W.Run run in Runs)
            {
                string text = WTextRange.TextOf(run);
                if (text.Length > 0 && offset >= start && offset < start + length)
                {
                    if (first == null)
                        first = run;
                    else
                    {
                        WTextRange.SetText(first, WTextRange.TextOf(first) + text);
                        run.Remove();
                    }
                }
                offset += text.Length;
            }
            return (WTextRange)Of(first);
        }

        private void Split(int at)
        {
            int offset = 0;
            foreach (W.Run run in Runs)
            {
                string text = WTextRange.TextOf(run);
                if (at > offset && at < offset + text.Length)
                {
                    W.Run rest = (W.Run)run.CloneNode(true);
                    WTextRange.SetText(run, text[..(at - offset)]);
                    WTextRange.SetText(rest, text[(at - offset)..]);
                    run.InsertAfterSelf(rest);
                    return;
                }
                offset += text.Length;
            }
        }
    }

    public abstract class ParagraphItem : Entity
    {
        protected ParagraphItem(OpenXmlElement element) : base(element) { }

        public WParagraph OwnerParagraph => (WParagraph)Of(Element.Ancestors<W.Paragraph>().FirstOrDefault());
    }

    public class WTextRange : ParagraphItem
    {
        internal WTextRange(W.Run run) : base(run) { }

        public string Text
        {
            get => TextOf((W.Run)Element);
            set => SetText((W.Run)Element, value);
        }

        public WCharacterFormat CharacterFormat => new WCharacterFormat((W.Run)Element);

        internal static string TextOf(W.Run run) => string.Concat(run.ChildElements.Select(c => c switch
        {
            W.Text t => t.Text,
            W.TabChar => "\t",
            W.Break => "\v",
            _ => "",
        }));

        /// <summary>Sets the run's text: a tab becomes a tab, a line break or '\v' a break.</summary>
        internal static void SetText(W.Run run, string text)
        {
            foreach (OpenXmlElement child in run.ChildElements.Where(c => c is not W.RunProperties).ToList())
                child.Remove();
            foreach (string piece in Regex.Split(text, "(\r\n|[\r\n\v\t])").Where(p => p.Length > 0))
                run.AppendChild<OpenXmlElement>(piece == "\t" ? new W.TabChar()
                    : piece[0] is '\r' or '\n' or '\v' ? new W.Break()
                    : new W.Text(piece) { Space = SpaceProcessingModeValues.Preserve });
        }
    }

    public class WCharacterFormat
    {
        private readonly W.Run run;

        internal WCharacterFormat(W.Run run) { this.run = run; }

        private W.RunProperties Properties => run.RunProperties ??= new W.RunProperties();

        public bool Bold
        {
            set => Properties.Bold = value ? new W.Bold() : null;
        }

        public System.Drawing.Color TextColor
        {
            set => Properties.Color = new W.Color { Val = $"{value.R:X2}{value.G:X2}{value.B:X2}" };
        }

        /// <summary>In points.</summary>
        public float FontSize
        {
            set => Properties.FontSize = new W.FontSize { Val = ((int)(value * 2)).ToString() };
        }
    }

    public class TextSelection
    {
        private readonly WParagraph paragraph;
        private readonly int start;

        internal TextSelection(WParagraph paragraph, Match match)
        {
            this.paragraph = paragraph;
            start = match.Index;
            SelectedText = match.Value;
        }

        public string SelectedText { get; }

        /// <summary>The selected text as one text range, its runs joined.</summary>
        public WTextRange GetAsOneRange() => paragraph.Isolate(start, SelectedText.Length);
    }
}

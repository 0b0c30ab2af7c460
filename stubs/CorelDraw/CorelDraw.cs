// Stand-in for the CorelDRAW host program. It is not CorelDRAW and rebuilds none of it: it is a plain
// replacement with only the members that the project's code calls on the application, its documents,
// pages, layers, shapes and text frames (Shape.cs), and the VGCore enums that the code names. Where
// Windows has no COM server for the ProgID "CorelDRAW.Application.NN", Application answers for it.
// Collections are 1-based, as the host's are: x[1] .. x[Count], x.Item(i), foreach.
//
// Document file: the four bytes "RIFF" (the header that the preflight looks for), then the document
// as JSON. OpenDocument reads it, Save writes it. Field names are as below, read without
// regard to case; an absent field takes its default. For example, a page with one layer holding a
// text frame, a group with a text frame inside, and a shape of type 21 with text in its PowerClip:
//   RIFF{"createdByVersion":24,"pages":[{"layers":[{"name":"Layer 1","visible":true,"editable":true,
//     "shapes":[{"staticID":1,"text":"First paragraph\rSecond","font":"Arial","width":20,"height":3},
//       {"staticID":2,"type":7,"shapes":[{"staticID":3,"text":"In a group"}]},
//       {"staticID":4,"type":21,"powerClip":{"shapes":[{"staticID":5,"text":"Clipped"}]}}]}]}]}
// Document: createdByVersion (24), pages. Page: layers. Layer: name, visible (true), editable (true),
// shapes. Shape: staticID; type (6 = text shape, the default; 7 = group, whose "shapes" are its
// children; any other number is a shape without text); text (paragraphs split by "\r"); textType
// (1 = paragraph frame, the default; 0 = artistic text); font (one font for the whole text); width
// (characters one line of the frame holds) and height (lines the frame holds); visible (true);
// locked (false); powerClip ({"shapes":[...]}). A paragraph frame overflows when its text, each
// paragraph wrapped at width characters, needs more lines than height; a frame without width or
// height, artistic text and a frame set to grow (TextFrame.AutoGrowSize) never overflow.
using System.Dynamic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using VGCore;

namespace CorelDRAW
{
    [ProgId("CorelDRAW.Application")]
    public class Application
    {
        public string Version => "24.0";

        public bool Visible { get; set; }

        public Items<Document> Documents { get; } = new Items<Document>();

        public Document ActiveDocument { get; internal set; }

        /// <summary>
        /// The fonts installed in this host: none until a caller adds their names.
        /// </summary>
        public Items<string> FontList { get; } = new Items<string>();

        /// <summary>
        /// Reads the document file and makes it the active document. A missing file throws
        /// FileNotFoundException, a file of another kind IOException or JsonException.
        /// </summary>
        public Document OpenDocument(string fileName)
        {
            Document document = Document.Read(fileName, this);
            Documents.Add(document);
            ActiveDocument = document;
            return document;
        }

        /// <summary>
        /// Closes every document without saving it.
        /// </summary>
        public void Quit()
        {
            foreach (Document document in Documents.ToList())
            {
                document.Close();
            }
        }
    }
}

namespace VGCore
{
    public class Items<T> : List<T>
    {
        public Items()
        {
        }

        public Items(IEnumerable<T> items) : base(items)
        {
        }

        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public new T this[int index] => base[index - 1];

        public T Item(int index) => base[index - 1];
    }

    public class ShapeRange : Items<CorelDRAW.Shape>
    {
        public ShapeRange()
        {
        }

        public ShapeRange(IEnumerable<CorelDRAW.Shape> shapes) : base(shapes)
        {
        }

        /// <summary>
        /// The shapes of the given type in document order, with recursive also those inside groups.
        /// The stand-in's shapes have no names and it knows no queries, so name and query are not
        /// used.
        /// </summary>
        public ShapeRange FindShapes(string name, cdrShapeType type, bool recursive, string query)
        {
            ShapeRange found = new ShapeRange();
            foreach (CorelDRAW.Shape shape in this)
            {
                if (shape.Type == type)
                {
                    found.Add(shape);
                }
                if (recursive)
                {
                    found.AddRange(shape.Shapes.FindShapes(name, type, true, query));
                }
            }
            return found;
        }
    }

    public class Document
    {
        private static readonly JsonSerializerOptions FileFormat = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            IgnoreReadOnlyProperties = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        private CorelDRAW.Application application;

        public int CreatedByVersion { get; set; } = 24;

        public Items<Page> Pages { get; set; } = new Items<Page>();

        [JsonIgnore]
        public Items<Page> RenderedPages => Pages;

        /// <summary>
        /// The layers of all pages, page by page.
        /// </summary>
        [JsonIgnore]
        public Items<Layer> Layers => new Items<Layer>(Pages.SelectMany(page => page.Layers));

        public string FilePath { get; private set; }

        public string FileName => Path.GetFileName(FilePath);

        [JsonIgnore]
        public bool Dirty { get; set; }

        /// <summary>
        /// The stand-in shows no dialog, so no opening is ever canceled.
        /// </summary>
        public bool Canceled => false;

        /// <summary>
        /// Keeps whatever print settings are set; the PDF export does not use them.
        /// </summary>
        public dynamic PrintSettings { get; } = new ExpandoObject();

        public Document ActiveDocument => application.ActiveDocument;

        [JsonIgnore]
        public ShapeRange Selection => new ShapeRange(AllShapes().Where(shape => shape.Selected));

        internal static Document Read(string fileName, CorelDRAW.Application application)
        {
            string data = File.ReadAllText(fileName);
            if (!data.StartsWith("RIFF", StringComparison.Ordinal))
            {
                throw new IOException("Not a document of the CorelDRAW stand-in: " + fileName);
            }
            Document document = JsonSerializer.Deserialize<Document>(data.Substring(4), FileFormat);
            document.FilePath = Path.GetFullPath(fileName);
            document.application = application;
            foreach (Layer layer in document.Layers)
            {
                foreach (CorelDRAW.Shape shape in layer.Shapes.SelectMany(shape => shape.WithInnerShapes()))
                {
                    shape.Layer = layer;
                }
            }
            return document;
        }

        public void Save() => File.WriteAllText(FilePath, "RIFF" + JsonSerializer.Serialize(this, FileFormat));

        /// <summary>
        /// Closes the document without saving it.
        /// </summary>
        public void Close()
        {
            application.Documents.Remove(this);
            if (application.ActiveDocument == this)
            {
                application.ActiveDocument = application.Documents.LastOrDefault();
            }
        }

        public void CloseDocument() => Close();

        public void Activate() => application.ActiveDocument = this;

        /// <summary>
        /// Nothing is drawn, so there is nothing to refresh.
        /// </summary>
        public void Refresh()
        {
        }

        public void ClearSelection()
        {
            foreach (CorelDRAW.Shape shape in AllShapes())
            {
                shape.Selected = false;
            }
        }

        /// <summary>
        /// The stand-in exports RTF of the selection only; Finish writes the file.
        /// </summary>
        public ExportFilter ExportEx(string fileName, cdrFilter filter, cdrExportRange range, object options, object palette)
        {
            return new ExportFilter(this, fileName);
        }

        /// <summary>
        /// Writes a PDF with one page for each page of the document, holding the lines of its text
        /// shapes in Helvetica.
        /// </summary>
        public void Export(string fileName)
        {
            List<string> objects = new List<string> { "<</Type/Catalog/Pages 2 0 R>>", null, "<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>" };
            List<string> kids = new List<string>();
            foreach (Page page in Pages)
            {
                IEnumerable<string> lines = page.Shapes.FindShapes(null, cdrShapeType.cdrTextShape, true, null).SelectMany(shape => shape.Content.Split('\r', '\n'));
                string content = "BT /F1 10 Tf 12 TL 40 800 Td" + string.Concat(lines.Select(line => " T* (" + line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj")) + " ET";
                objects.Add("<</Length " + content.Length + ">>stream\n" + content + "\nendstream");
                objects.Add("<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]/Resources<</Font<</F1 3 0 R>>>>/Contents " + objects.Count + " 0 R>>");
                kids.Add(objects.Count + " 0 R");
            }
            objects[1] = "<</Type/Pages/Kids[" + string.Join(" ", kids) + "]/Count " + kids.Count + ">>";
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            StringBuilder xref = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Count; i++)
            {
                xref.Append(pdf.Length.ToString("D10") + " 00000 n \n");
                pdf.Append(i + 1 + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            string trailer = "trailer\n<</Size " + (objects.Count + 1) + "/Root 1 0 R>>\nstartxref\n" + pdf.Length + "\n%%EOF\n";
            // Latin-1 keeps one byte per character, so the offsets above stay right; other
            // characters become '?'.
            File.WriteAllText(fileName, pdf.Append(xref).Append(trailer).ToString(), Encoding.Latin1);
        }

        internal IEnumerable<CorelDRAW.Shape> AllShapes() => Layers.SelectMany(layer => layer.Shapes).SelectMany(shape => shape.WithInnerShapes());
    }

    public class Page
    {
        public Items<Layer> Layers { get; set; } = new Items<Layer>();

        /// <summary>
        /// The shapes of all layers of the page, layer by layer.
        /// </summary>
        [JsonIgnore]
        public ShapeRange Shapes => new ShapeRange(Layers.SelectMany(layer => layer.Shapes));

        /// <summary>
        /// Nothing is shown, so activating changes nothing.
        /// </summary>
        public void Activate()
        {
        }
    }

    public class Layer
    {
        public string Name { get; set; }

        public bool Visible { get; set; } = true;

        public bool Editable { get; set; } = true;

        public ShapeRange Shapes { get; set; } = new ShapeRange();

        /// <summary>
        /// Nothing is shown, so activating changes nothing.
        /// </summary>
        public void Activate()
        {
        }
    }

    public class ExportFilter
    {
        private readonly Document document;

        private readonly string fileName;

        internal ExportFilter(Document document, string fileName)
        {
            this.document = document;
            this.fileName = fileName;
        }

        public bool HasDialog => false;

        public void ShowDialog()
        {
        }

        /// <summary>
        /// Writes the texts of the selected shapes as plain RTF: each paragraph ends in \par, and
        /// characters past ASCII are written as \uN?.
        /// </summary>
        public void Finish()
        {
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi ");
            foreach (char c in string.Join("\r", document.Selection.Select(shape => shape.Content)).Replace("\r\n", "\r"))
            {
                rtf.Append(c == '\r' || c == '\n' ? @"\par " : c == '\\' || c == '{' || c == '}' ? "\\" + c : c > 127 ? @"\u" + (short)c + "?" : c.ToString());
            }
            File.WriteAllText(fileName, rtf.Append('}').ToString(), Encoding.ASCII);
        }
    }

    public enum cdrShapeType
    {
        cdrCustomShape = 0,
        cdrTextShape = 6
    }

    public enum cdrTextType
    {
        cdrArtisticText = 0,
        cdrParagraphText = 1
    }

    public enum cdrTextFrames
    {
        cdrAllFrames
    }

    public enum cdrTextIndexingType
    {
        cdrParagraphIndexing
    }

    public enum cdrFilter
    {
        cdrRTF
    }

    public enum cdrExportRange
    {
        cdrSelection
    }
}

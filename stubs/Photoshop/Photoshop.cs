// Photoshop stand-in. Photoshop is a host program and is not rebuilt: this is a plain stand-in with only the
// members that the project's code calls on it. Where the code asks COM for "Photoshop.Application.<version>" or
// "Photoshop.PDFSaveOptions.<version>" and Windows has no such server, Tellevio.Helpers.ComServer answers with the
// [ProgId] classes below, from this assembly beside the program. Its objects implement the host's interop
// interfaces (namespace Photoshop, 017's Microsoft.Web.Photoshop.Activation.cs), so typed code (foreach (ArtLayer
// l in doc.ArtLayers)) and late bound code (dynamic) both reach them. Late binding acts as through IDispatch: a
// property may be called like a method, in any case (app.name(), app.Version()). Collections are 1-based for C#
// (x[i], Count, foreach) and 0-based with length for scripts. Enum arguments are compared by the host's numbers:
// PsSaveOptions.psSaveChanges = 1 (psDoNotSaveChanges = 2); the others (PsDialogModes, PsJavaScriptExecutionMode,
// PsPDFEncodingType) are only taken.
//
// Document file: a document (.psd) is a UTF-8 JSON file, read on Open and written on Save, SaveAs and
// Close(psSaveChanges). Layers stand top to bottom, as Photoshop counts them:
//   { "layers": [
//       { "id": 1, "name": "Title", "text": "Hello", "font": "ArialMT", "size": 24 },
//       { "name": "Body", "visible": false, "text": "Long text", "font": "ArialMT", "size": 10, "box": [120, 30] },
//       { "name": "Photo", "kind": "psSmartObjectLayer" },
//       { "name": "Group", "layers": [ { "name": "Inner", "text": "Hi", "font": "Arial-BoldMT", "size": 12 } ] } ] }
// An entry with "layers" is a layer set; any other is an art layer. "kind" is a PsLayerKind name (default:
// psTextLayer where "text" is given, else psNormalLayer). "visible" defaults to true. Text layers hold
// "text" (paragraphs separated by "\r"), "font" (PostScript name), "size" (pt), "language" (optional) and, for
// paragraph text, "box": [width, height] in pt; without "box" the layer is point text. An "id" left out is
// given on open (the next free number) and written on save. SaveAs with a PDFSaveOptions object writes a PDF
// page that lists the document's texts (ASCII, other characters as ?); with other options it writes the document
// file to the new path.
//
// Installed fonts: the PostScript names in PsApplication.InstalledFonts, empty until a test fills it.
//
// Scripts: DoJavaScript(script, arguments, mode) runs the script with Jint and returns the string of its last
// value. Globals: arguments (the array given), app, LayerKind (NORMAL, TEXT, SMARTOBJECT, ... as numbers),
// TextType (POINTTEXT, PARAGRAPHTEXT). The object model, by its script names:
//   app: name, version, fonts[i].postScriptName, documents
//   document: id, name, layers (all, top to bottom), artLayers, layerSets
//   layer: id, name, visible, typename "ArtLayer" / "LayerSet";
//     art layer: kind (LayerKind), textItem; layer set: layers, artLayers, layerSets
//   textItem: contents, font, size, kind (TextType), width, height (paragraph box, pt), language
// The stand-in holds no glyph metrics: a script that checks an overflow measures from size, width and height.
using System.Collections;
using System.Dynamic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Jint;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using LayerKind = Photoshop.PsLayerKind;

namespace PhotoshopStandIn
{
    /// <summary>Late binding as through IDispatch: a property called like a method, in any case, gives its value.</summary>
    public abstract class PsObject : DynamicObject
    {
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            PropertyInfo property = args.Length == 0 ? GetType().GetProperty(binder.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) : null;
            result = property?.GetValue(this);
            return property != null;
        }
    }

    /// <summary>A collection of the host: 1-based for C# callers, 0-based with length for scripts. The _VtblGap
    /// methods here and below fill the interfaces' vtable gaps where the interfaces are compiled from source.</summary>
    public class PsCollection : PsObject, IReadOnlyList<object>, Photoshop.ArtLayers, Photoshop.LayerSets
    {
        private readonly List<object> items;

        public PsCollection(IEnumerable<object> items) { this.items = items.ToList(); }

        public int Count => items.Count;

        object IReadOnlyList<object>.this[int index] => items[index];

        Photoshop.LayerSet Photoshop.LayerSets.this[object itemKey] => (Photoshop.LayerSet)items[Convert.ToInt32(itemKey) - 1];

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            result = items[Convert.ToInt32(indexes[0]) - 1];
            return true;
        }

        public IEnumerator<object> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
        IEnumerator Photoshop.ArtLayers.GetEnumerator() => items.GetEnumerator();
        public virtual void _VtblGap1_3() { }
        public virtual void _VtblGap1_2() { }
        public virtual void _VtblGap2_3() { }
    }

    public class PsFont : PsObject
    {
        public PsFont(string postScriptName) { PostScriptName = postScriptName; }
        public string PostScriptName { get; }
    }

    public enum PsTextType { psPointText = 1, psParagraphText = 2 }

    public class PsTextItem : PsObject, Photoshop.TextItem
    {
        public string Contents { get; set; } = string.Empty;
        public string Font { get; set; }
        public double Size { get; set; } = 12;
        public PsTextType Kind { get; set; } = PsTextType.psPointText;
        public double Width { get; set; }
        public double Height { get; set; }
        public string Language { get; set; }
        public virtual void _VtblGap1_17() { }
        public virtual void _VtblGap2_12() { }
    }

    public abstract class PsLayer : PsObject
    {
        public int Id { get; internal set; }
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public abstract string Typename { get; }
    }

    public class PsArtLayer : PsLayer, Photoshop.ArtLayer
    {
        private PsTextItem textItem;
        public override string Typename => "ArtLayer";
        public LayerKind Kind { get; set; } = LayerKind.psNormalLayer;
        public PsTextItem TextItem => Kind == LayerKind.psTextLayer ? textItem ??= new PsTextItem() : null;
        Photoshop.TextItem Photoshop.ArtLayer.TextItem => TextItem;
        public virtual void _VtblGap1_12() { }
        public virtual void _VtblGap2_1() { }
        public virtual void _VtblGap3_7() { }
    }

    public class PsLayerSet : PsLayer, Photoshop.LayerSet
    {
        internal List<PsLayer> Children = new();
        public override string Typename => "LayerSet";
        public PsCollection Layers => new(Children);
        public PsCollection ArtLayers => new(Children.OfType<PsArtLayer>());
        public PsCollection LayerSets => new(Children.OfType<PsLayerSet>());
        Photoshop.ArtLayers Photoshop.LayerSet.ArtLayers => ArtLayers;
        Photoshop.LayerSets Photoshop.LayerSet.LayerSets => LayerSets;
        public virtual void _VtblGap1_3() { }
    }

    [ProgId("Photoshop.PDFSaveOptions")]
    public class PsPDFSaveOptions : PsObject
    {
        public bool AlphaChannels { get; set; }
        public bool Annotations { get; set; }
        public bool EmbedColorProfile { get; set; }
        public bool EmbedFonts { get; set; }
        public object Encoding { get; set; }
        public bool Interpolation { get; set; }
        public int JPEGQuality { get; set; }
        public bool Layers { get; set; }
        public bool SpotColors { get; set; }
        public bool Transparency { get; set; }
        public bool UseOutlines { get; set; }
        public bool VectorData { get; set; }
    }

    public class PsDocument : PsObject
    {
        private static int lastId;
        private readonly PsApplication app;
        internal List<PsLayer> Children = new();

        internal PsDocument(PsApplication app, string path)
        {
            this.app = app;
            FullName = Path.GetFullPath(path);
            List<PsLayer> layers = new();
            Children = FromFile(JsonSerializer.Deserialize<DocumentFile>(File.ReadAllText(FullName), DocumentFile.Options).Layers, layers);
            int next = layers.Select(l => l.Id).DefaultIfEmpty(0).Max();
            foreach (PsLayer layer in layers.Where(l => l.Id == 0))
                layer.Id = ++next;
        }

        public int Id { get; } = Interlocked.Increment(ref lastId);
        public string FullName { get; private set; }
        public string Name => Path.GetFileName(FullName);
        public PsCollection Layers => new(Children);
        public PsCollection ArtLayers => new(Children.OfType<PsArtLayer>());
        public PsCollection LayerSets => new(Children.OfType<PsLayerSet>());

        public void Save() => File.WriteAllText(FullName, JsonSerializer.Serialize(new DocumentFile { Layers = ToFile(Children) }, DocumentFile.Options));

        public void SaveAs(string path, object options = null)
        {
            if (options is not PsPDFSaveOptions)
            {
                FullName = Path.GetFullPath(path);
                Save();
                return;
            }
            PdfDocumentBuilder builder = new();
            PdfPageBuilder page = builder.AddPage(PageSize.A4);
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            double y = 800;
            foreach (string line in TextLayers(Children).SelectMany(l => l.TextItem.Contents.Split('\r', '\n', '\x3')))
            {
                page.AddText(new string(line.Select(c => c is >= ' ' and < '\x7f' ? c : '?').ToArray()), 10, new PdfPoint(40, y), font);
                y -= 14;
            }
            File.WriteAllBytes(path, builder.Build());
        }

        public void Close(object saving = null)
        {
            if (saving != null && Convert.ToInt32(saving) == 1)
                Save();
            app.Remove(this);
        }

        private static IEnumerable<PsArtLayer> TextLayers(IEnumerable<PsLayer> layers) =>
            layers.SelectMany(l => l is PsLayerSet set ? TextLayers(set.Children) : new[] { (PsArtLayer)l }.Where(a => a.Kind == LayerKind.psTextLayer));

        private static List<PsLayer> FromFile(List<DocumentFile.Layer> entries, List<PsLayer> all)
        {
            List<PsLayer> layers = new();
            foreach (DocumentFile.Layer e in entries ?? new())
            {
                PsLayer layer = e.Layers != null ? new PsLayerSet() : new PsArtLayer { Kind = e.Kind ?? (e.Text != null ? LayerKind.psTextLayer : LayerKind.psNormalLayer) };
                (layer.Id, layer.Name, layer.Visible) = (e.Id ?? 0, e.Name, e.Visible);
                layers.Add(layer);
                all.Add(layer);
                if (layer is PsLayerSet set)
                    set.Children = FromFile(e.Layers, all);
                else if (((PsArtLayer)layer).TextItem is PsTextItem t)
                {
                    (t.Contents, t.Font, t.Size, t.Language) = (e.Text ?? string.Empty, e.Font, e.Size ?? t.Size, e.Language);
                    t.Kind = e.Box != null ? PsTextType.psParagraphText : PsTextType.psPointText;
                    (t.Width, t.Height) = (e.Box?[0] ?? 0, e.Box?[1] ?? 0);
                }
            }
            return layers;
        }

        private static List<DocumentFile.Layer> ToFile(List<PsLayer> layers) => layers.Select(l =>
        {
            DocumentFile.Layer e = new() { Id = l.Id, Name = l.Name, Visible = l.Visible };
            if (l is PsLayerSet set)
                e.Layers = ToFile(set.Children);
            else if (l is PsArtLayer art)
            {
                e.Kind = art.Kind;
                if (art.TextItem is PsTextItem t)
                {
                    (e.Text, e.Font, e.Size, e.Language) = (t.Contents, t.Font, t.Size, t.Language);
                    e.Box = t.Kind == PsTextType.psParagraphText ? new[] { t.Width, t.Height } : null;
                }
            }
            return e;
        }).ToList();
    }

    /// <summary>The document file, as described at the top of this file.</summary>
    internal class DocumentFile
    {
        internal static readonly JsonSerializerOptions Options = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            WriteIndented = true,
            Converters = { new JsonStringEnumConverter() }
        };

        public List<Layer> Layers { get; set; } = new();

        internal class Layer
        {
            public int? Id { get; set; }
            public string Name { get; set; }
            public bool Visible { get; set; } = true;
            public LayerKind? Kind { get; set; }
            public string Text { get; set; }
            public string Font { get; set; }
            public double? Size { get; set; }
            public string Language { get; set; }
            public double[] Box { get; set; }
            public List<Layer> Layers { get; set; }
        }
    }

    [ProgId("Photoshop.Application")]
    public class PsApplication : PsObject
    {
        /// <summary>PostScript names of the installed fonts, as app.fonts gives them.</summary>
        public static List<string> InstalledFonts { get; } = new();

        private readonly List<PsDocument> documents = new();

        public string Name => "Photoshop stand-in";
        public string Version => "0.0";
        public object DisplayDialogs { get; set; }
        public PsCollection Documents => new(documents);
        public PsCollection Fonts => new(InstalledFonts.Select(n => new PsFont(n)));

        public PsDocument Open(string path)
        {
            PsDocument document = new(this, path);
            documents.Add(document);
            return document;
        }

        internal void Remove(PsDocument document) => documents.Remove(document);

        public void Quit()
        {
            foreach (PsDocument document in documents.ToList())
                document.Close();
        }

        public object DoJavaScript(string script, object arguments = null, object executionMode = null)
        {
            Engine engine = new();
            engine.SetValue("app", this);
            engine.SetValue("arguments", arguments as object[] ?? Array.Empty<object>());
            engine.Execute("var LayerKind = {" + string.Join(",", Enum.GetValues<LayerKind>().Select(k => $"{ScriptName(k)}:{(int)k}"))
                + "}; var TextType = {POINTTEXT:1, PARAGRAPHTEXT:2};");
            Jint.Native.JsValue result = engine.Evaluate(script);
            return result.IsUndefined() || result.IsNull() ? null : result.ToString();
        }

        /// <summary>psSmartObjectLayer gives SMARTOBJECT, psLayer3D gives LAYER3D.</summary>
        private static string ScriptName(LayerKind kind)
        {
            string name = kind.ToString().Substring(2);
            return (name.EndsWith("Layer") ? name[..^5] : name).ToUpperInvariant();
        }
    }
}

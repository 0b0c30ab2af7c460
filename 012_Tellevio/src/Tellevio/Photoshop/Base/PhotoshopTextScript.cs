/*
 * Runs a Photoshop JavaScript embedded in the assembly through COM in one of six modes (read,
 * write, language, texts, overflow, preflight) and parses the JSON string it returns. Every public
 * call goes through Run, which passes mode, an optional JSON payload and the document id. Each
 * public method catches any exception, logs it and returns null or -1 instead of throwing. A
 * top-level error in the reply makes the call fail, while per-layer errors are only logged.
 * ToTextFrame and ToWriteLayer convert between the script's layer dtos and TextFrameAttributes, so
 * a read, edit and write round trip passes through both.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

using ObvoTra;

using log4net;

/// <summary>
/// Client for the Photoshop script TellevioPsText.jsx, embedded in this assembly. The JSON
/// dtos mirror the script's read/write JSON, and the conversions map them to and from
/// ObvoTra's TextFrameAttributes.
/// </summary>
public static class PhotoshopTextScript
{
    private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Null properties are left out when serializing, so the script sees a missing key instead of
    /// null. Named floating-point literals let NaN or Infinity pass as strings in both directions.
    /// </summary>
    private static readonly JsonSerializerOptions jsonOptions = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
    };

    /// <summary>
    /// Must equal the default namespace plus the folder path of the embedded file. If it does not
    /// match, the first Script access throws InvalidOperationException.
    /// </summary>
    private const string ScriptResourceName = "Tellevio.Photoshop.Base.Scripts.TellevioPsText.jsx";
    /// <summary>
    /// Holds the script text. It stays null until Script is first read and is then kept for the
    /// life of the process.
    /// </summary>
    private static string? script;

    private static string Script
    {
        get
        {
            if (script == null)
                using (Stream resourceStream = typeof(PhotoshopTextScript).Assembly.GetManifestResourceStream(ScriptResourceName) ?? throw new InvalidOperationException($"Embedded script not found: {ScriptResourceName}"))
                using (StreamReader reader = new(resourceStream))
                    script = reader.ReadToEnd();
            return script;
        }
    }

    private static string Run(dynamic psApp, dynamic psDoc, string mode, string? json)
    {
        // The cast to object selects Convert.ToString(object, IFormatProvider) for the dynamic Id.
        // Invariant culture keeps the id as plain digits whatever the locale.
        string docId = Convert.ToString((object)psDoc.Id, System.Globalization.CultureInfo.InvariantCulture);
        // These are the script's arguments in this order: mode, payload, document id. A null
        // payload is sent as an empty string.
        object[] args = new object[] { mode, json ?? string.Empty, docId };
        return Convert.ToString(ComRetry.Run<object>(() =>
        psApp.DoJavaScript(Script, args, global::Photoshop.PsJavaScriptExecutionMode.psNeverShowDebugger)));
    }

    /// <summary>Reads all point and paragraph text layers of the document.</summary>
    /// <returns>The layer texts, or null when the document or the script failed.</returns>
    public static PsTextDocumentDto? ReadTextLayers(dynamic psApp, dynamic psDoc)
    {
        try
        {
            string json = Run(psApp, psDoc, "read", null);
            PsTextDocumentDto? dto = JsonSerializer.Deserialize<PsTextDocumentDto>(json, jsonOptions);
            // dto is null when the reply is the JSON literal null. A non-empty Error means the
            // whole call failed. The log falls back to the raw reply when no dto was parsed.
            if (dto == null || !string.IsNullOrEmpty(dto.Error))
            {
                log.Error("Reading the text layers failed: " + (dto?.Error ?? json));
                return null;
            }
            // Failed layers stay in the returned dto with Error set, so callers must check each
            // layer themselves.
            foreach (PsTextLayerDto bad in dto.Layers.Where(l => !string.IsNullOrEmpty(l.Error)))
                log.Error($"Text layer '{bad.Name}' (ID {bad.Id}) could not be read: {bad.Error}");
            return dto;
        }
        catch (Exception error)
        {
            // Also catches a missing script resource, a failing COM call and a reply that is not
            // valid JSON.
            log.Error("Reading the text layers failed: " + error);
            return null;
        }
    }

    /// <summary>Writes text back into the given text layers.</summary>
    public static PsWriteResultDto? WriteTextLayers(dynamic psApp, dynamic psDoc, List<PsWriteLayerDto> layers)
    {
        try
        {
            // The layers go out as a JSON array. Null dto fields, such as Kind when unchanged, are
            // omitted.
            string json = Run(psApp, psDoc, "write", JsonSerializer.Serialize(layers, jsonOptions));
            PsWriteResultDto? dto = JsonSerializer.Deserialize<PsWriteResultDto>(json, jsonOptions);
            if (dto == null || !string.IsNullOrEmpty(dto.Error))
            {
                log.Error("Writing the text layers failed: " + (dto?.Error ?? json));
                return null;
            }
            return dto;
        }
        catch (Exception error)
        {
            log.Error("Writing the text layers failed: " + error);
            return null;
        }
    }

    /// <summary>Sets the text language of the given text layers.</summary>
    /// <returns>The number of changed layers, or -1 when the call failed.</returns>
    public static int SetTextLanguage(dynamic psApp, dynamic psDoc, IReadOnlyCollection<long> layerIds, string language)
    {
        try
        {
            // No naming policy is set, so the anonymous type keeps its property names, e.g.
            // {"layerIds":[5,7],"language":"de"}. This reply is read as a raw JsonDocument instead
            // of a dto.
            string json = JsonSerializer.Serialize(new { layerIds, language }, jsonOptions);
            using JsonDocument result = JsonDocument.Parse((string)Run(psApp, psDoc, "language", json));
            // Any error property means failure, whatever its value.
            if (result.RootElement.TryGetProperty("error", out JsonElement error))
            {
                log.Error("Setting the text language failed: " + error.GetString());
                return -1;
            }
            // The reply must contain both errors and done. A missing property or a non-string
            // entry throws, and the catch below then returns -1.
            foreach (JsonElement skipped in result.RootElement.GetProperty("errors").EnumerateArray())
                log.Warn("Text language not set: layer " + skipped.GetString());
            return result.RootElement.GetProperty("done").GetInt32();
        }
        catch (Exception error)
        {
            log.Error("Setting the text language failed: " + error);
            return -1;
        }
    }

    /// <summary>Reads the current texts of the document's text layers.</summary>
    public static Dictionary<long, string>? ReadLayerTexts(dynamic psApp, dynamic psDoc)
    {
        try
        {
            string json = Run(psApp, psDoc, "texts", null);
            PsLayerTextsDto? dto = JsonSerializer.Deserialize<PsLayerTextsDto>(json, jsonOptions);
            if (dto == null || !string.IsNullOrEmpty(dto.Error))
            {
                log.Error("Reading the layer texts failed: " + (dto?.Error ?? json));
                return null;
            }
            // If the same id appears twice, the later text overwrites the earlier one.
            Dictionary<long, string> texts = new();
            foreach (PsLayerTextDto layer in dto.Layers)
                texts[layer.Id] = layer.Text;
            return texts;
        }
        catch (Exception error)
        {
            log.Error("Reading the layer texts failed: " + error);
            return null;
        }
    }

    /// <summary>Overflow measurement of the given layers.</summary>
    /// <returns>The overflow results, or null when the document or the script failed.</returns>
    public static PsOverflowResultDto? FindOverflows(dynamic psApp, dynamic psDoc, IReadOnlyCollection<long> layerIds)
    {
        try
        {
            // The ids are sent as a bare JSON array, e.g. [12,15].
            string json = Run(psApp, psDoc, "overflow", JsonSerializer.Serialize(layerIds, jsonOptions));
            PsOverflowResultDto? dto = JsonSerializer.Deserialize<PsOverflowResultDto>(json, jsonOptions);
            if (dto == null || !string.IsNullOrEmpty(dto.Error))
            {
                log.Error("Overflow check failed: " + (dto?.Error ?? json));
                return null;
            }
            // Entries in Errors are layers the script could not measure. They produce warnings but
            // do not fail the call.
            foreach (string bad in dto.Errors)
                log.Warn("Overflow check: layer not measured. " + bad);
            return dto;
        }
        catch (Exception error)
        {
            log.Error("Overflow check failed: " + error);
            return null;
        }
    }

    /// <summary>Preflight scan of all text layers of the document.</summary>
    /// <returns>The preflight result, or null when the document or the script failed.</returns>
    public static PsPreflightDto? ReadPreflight(dynamic psApp, dynamic psDoc)
    {
        try
        {
            string json = Run(psApp, psDoc, "preflight", null);
            PsPreflightDto? dto = JsonSerializer.Deserialize<PsPreflightDto>(json, jsonOptions);
            if (dto == null || !string.IsNullOrEmpty(dto.Error))
            {
                log.Error("Preflight scan failed: " + (dto?.Error ?? json));
                return null;
            }
            // As with overflow, unread layers only produce warnings, and the rest of the scan is
            // still returned.
            foreach (string bad in dto.Errors)
                log.Warn("Preflight scan: layer not read. " + bad);
            return dto;
        }
        catch (Exception error)
        {
            log.Error("Preflight scan failed: " + error);
            return null;
        }
    }

    /// <summary>Maps a layer dto to ObvoTra's TextFrameAttributes.</summary>
    public static TextFrameAttributes ToTextFrame(PsTextLayerDto layer, long tfId)
    {
        // The first run of the first paragraph that has any runs supplies the frame-level font and
        // size. With no runs at all, the font is null and the size is 0.
        PsRunDto? firstRun = layer.Paragraphs.SelectMany(p => p.Runs).FirstOrDefault();
        TextFrameAttributes frame = new()
        {
            TFId = tfId,
            PsLayerId = layer.Id,
            LayerName = layer.Name,
            LayerSetName = layer.Group ?? string.Empty,
            LayerVisible = layer.Visible,
            TextframeTypeInfo = PSLayerKind.psTextLayer,
            PointOrParagraphText = layer.Kind == "box"
                ? PsTextType.psParagraphText : PsTextType.psPointText,
            BoxWidth = layer.BoxWidth,
            BoxHeight = layer.BoxHeight,
            ArtlayerFont = firstRun?.Font,
            ArtlayerFontSize = firstRun?.ImpliedSize ?? firstRun?.Size ?? 0,
            ArtlayerContent = string.Join("\r", layer.Paragraphs.Select(p => string.Concat(p.Runs.Select(r => r.Text)))),
            TextframeParagraphs = layer.Paragraphs.Select((p, i) => new AIParagraphAttributes
            {
                Number = i + 1,
                Alignment = p.Align,
                FirstLineIndent = p.FirstLineIndent ?? 0,
                LeftIndent = p.StartIndent ?? 0,
                RightIndent = p.EndIndent ?? 0,
                SpaceBefore = p.SpaceBefore ?? 0,
                SpaceAfter = p.SpaceAfter ?? 0,
                ParagraphText = p.Runs.Select(r => ToCharAttributes(r)).ToList()
            }).ToList()
        };
        return frame;
    }

    /// <summary>
    /// Missing values fall back to neutral defaults: scales 100, auto leading on, flags false,
    /// sizes 0.
    /// </summary>
    private static CharAttributes ToCharAttributes(PsRunDto r)
    {
        CharAttributes c = new()
        {
            Value = r.Text ?? string.Empty,
            Textfontname = r.Font,
            FontStyleName = r.FontStyle,
            FontSize = r.Size ?? 0,
            FillColorType = r.Color?.Length == 3 ? "RGBColor" : string.Empty,
            FauxBold = r.FauxBold ?? false,
            FauxItalic = r.FauxItalic ?? false,
            Underline = r.Underline ?? false,
            Strikethrough = r.Strike ?? false,
            Tracking = (long)Math.Round(r.Tracking ?? 0),
            BaselineShift = r.BaselineShift ?? 0,
            HorizontalScale = r.HScale ?? 100,
            VerticalScale = r.VScale ?? 100,
            Capitalization = r.Caps ?? 0,
            AutoLeading = r.AutoLeading ?? true,
            Leading = r.Leading ?? 0,
            TextLanguage = r.Language
        };
        if (r.Color?.Length == 3)
        {
            c.FontColorRGBRed = r.Color[0];
            c.FontColorRGBGreen = r.Color[1];
            c.FontColorRGBBlue = r.Color[2];
        }
        return c;
    }

    /// <summary>Maps TextFrameAttributes to the write dto of the given layer. Fonts are mapped
    /// for import, and the text kind is only changed when requested.</summary>
    public static PsWriteLayerDto ToWriteLayer(TextFrameAttributes frame, long layerId, bool applySize, bool changeKind)
    {
        // kind stays null unless a change is requested and the type is known. It is then omitted
        // from the JSON, so no kind is sent for the layer.
        string? kind = null;
        if (changeKind && frame.PointOrParagraphText != PsTextType.Unknown)
            kind = frame.PointOrParagraphText == PsTextType.psParagraphText ? "box" : "point";
        return new PsWriteLayerDto
        {
            Id = layerId,
            Name = string.IsNullOrEmpty(frame.LayerName) ? null : frame.LayerName,
            Visible = frame.LayerVisible,
            Kind = kind,
            Options = new PsWriteOptionsDto { ApplySize = applySize },
            Paragraphs = (frame.TextframeParagraphs ?? new List<AIParagraphAttributes>()).Select(p => new PsParagraphDto
            {
                Align = string.IsNullOrEmpty(p.Alignment) ? null : p.Alignment,
                FirstLineIndent = p.FirstLineIndent,
                StartIndent = p.LeftIndent,
                EndIndent = p.RightIndent,
                SpaceBefore = p.SpaceBefore,
                SpaceAfter = p.SpaceAfter,
                Runs = (p.ParagraphText ?? new List<CharAttributes>()).Select(c => ToRun(c)).ToList()
            }).ToList()
        };
    }

    /// <summary>
    /// Builds a run from CharAttributes, the inverse of ToCharAttributes. Zero or negative size,
    /// scales and leading become null and are omitted, while flags, tracking, shift and caps are
    /// always sent. The font name goes through FontMapping.MapForImport together with the run's
    /// text length. A set TextLanguages.ImportLanguage overrides every run's own language. Color is
    /// sent only when FillColorType is RGBColor, which matches what ToCharAttributes sets.
    /// </summary>
    private static PsRunDto ToRun(CharAttributes c) => new()
    {
        Text = c.Value ?? string.Empty,
        Font = string.IsNullOrEmpty(c.Textfontname) ? null : FontMapping.MapForImport(c.Textfontname, (c.Value ?? string.Empty).Length),
        Size = c.FontSize > 0 ? c.FontSize : null,
        FauxBold = c.FauxBold,
        FauxItalic = c.FauxItalic,
        Underline = c.Underline,
        Strike = c.Strikethrough,
        Tracking = c.Tracking,
        BaselineShift = c.BaselineShift,
        HScale = c.HorizontalScale > 0 ? c.HorizontalScale : null,
        VScale = c.VerticalScale > 0 ? c.VerticalScale : null,
        Caps = c.Capitalization,
        AutoLeading = c.AutoLeading,
        Leading = c.Leading > 0 ? c.Leading : null,
        Language = TextLanguages.ImportLanguage ?? (string.IsNullOrEmpty(c.TextLanguage) ? null : c.TextLanguage),
        Color = c.FillColorType == "RGBColor"
            ? new[] { c.FontColorRGBRed, c.FontColorRGBGreen, c.FontColorRGBBlue }
            : null
    };
}

using System.IO;

namespace Tellevio.CorelDraw.Base;

/// <summary>
/// A text element that overflows, with its file, page and layer.
/// </summary>
public class OverflowEntry
{
    public string FilePath { get; set; }
    /// <summary>
    /// Yields an empty string rather than throwing when FilePath is null.
    /// </summary>
    public string FileName => Path.GetFileName(FilePath ?? string.Empty);
    public int StaticId { get; set; }
    public int Page { get; set; }
    public string Layer { get; set; }
    public string TextStart { get; set; }
}

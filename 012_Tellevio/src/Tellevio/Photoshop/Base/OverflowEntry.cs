namespace Tellevio.Photoshop.Base;

/// <summary>
/// Model for one overflowing text layer.
/// </summary>
public class OverflowEntry
{
    /// <summary>
    /// Values at or above this are shown as "&gt; 9000".
    /// </summary>
    public const int CappedPercent = 9999;

    /// <summary>
    /// Document name without the file extension.
    /// </summary>
    public string DocumentName { get; set; }

    public string FilePath { get; set; }

    /// <summary>
    /// Photoshop-internal layer id.
    /// </summary>
    public long LayerId { get; set; }

    public long FrameNumber { get; set; }

    public string LayerName { get; set; }

    /// <summary>
    /// Start of the layer text.
    /// </summary>
    public string TextStart { get; set; }

    /// <summary>
    /// Needs in percent; <see cref="CappedPercent"/> and above are shown as "&gt; 9000".
    /// </summary>
    public int NeedsPercent { get; set; }

    /// <summary>
    /// For example, 9998 shows "9998", while 9999 and above show "&gt; 9000".
    /// </summary>
    public string NeedsText =>
        NeedsPercent >= CappedPercent
            ? "> 9000"
            : NeedsPercent.ToString();
}

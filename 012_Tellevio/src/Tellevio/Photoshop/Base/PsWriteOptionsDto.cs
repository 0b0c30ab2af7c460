using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Параметры записи значений в слой.
/// </summary>
public class PsWriteOptionsDto
{
    /// <summary>
    /// Создать параметры с применением размера по умолчанию.
    /// </summary>
    public PsWriteOptionsDto()
    {
        // A payload without "applySize" keeps true here instead of the bool default of false.
        ApplySize = true;
    }

    /// <summary>
    /// Применять размер при записи.
    /// </summary>
    [JsonPropertyName("applySize")]
    public bool ApplySize { get; set; }
}

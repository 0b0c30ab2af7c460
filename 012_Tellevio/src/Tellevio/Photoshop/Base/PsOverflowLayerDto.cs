using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Переполнение текста в одном слое.
/// </summary>
public class PsOverflowLayerDto
{
    /// <summary>
    /// Идентификатор слоя.
    /// </summary>
    [JsonPropertyName("id")]
    public long Id { get; set; }

    /// <summary>
    /// Имя слоя.
    /// </summary>
    [JsonPropertyName("name")]
    public string Name { get; set; }

    /// <summary>
    /// Индекс.
    /// </summary>
    [JsonPropertyName("index")]
    public int Index { get; set; }

    /// <summary>
    /// Требуемый объём в процентах.
    /// </summary>
    [JsonPropertyName("needsPercent")]
    public int NeedsPercent { get; set; }

    /// <summary>
    /// Начало проблемного текста.
    /// </summary>
    [JsonPropertyName("textStart")]
    public string TextStart { get; set; }
}

using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Текст одного слоя.
/// </summary>
public class PsLayerTextDto
{
    /// <summary>
    /// Идентификатор слоя в документе.
    /// </summary>
    [JsonPropertyName("id")]
    public long Id { get; set; }

    /// <summary>
    /// Содержимое текстового слоя.
    /// </summary>
    [JsonPropertyName("text")]
    public string Text { get; set; }
}

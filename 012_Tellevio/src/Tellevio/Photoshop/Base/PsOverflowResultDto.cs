using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Результат проверки переполнения текста.
/// </summary>
public class PsOverflowResultDto
{
    /// <summary>
    /// Создать пустой результат.
    /// </summary>
    public PsOverflowResultDto()
    {
        // Starts empty so a result without "layers" reads as no overflowing layers rather than
        // null.
        Layers = new List<PsOverflowLayerDto>();
        // Same for "errors"; the single Error string is kept separately.
        Errors = new List<string>();
    }

    /// <summary>
    /// Нарушения по слоям.
    /// </summary>
    [JsonPropertyName("layers")]
    public List<PsOverflowLayerDto> Layers { get; set; }

    /// <summary>
    /// Ошибки проверки.
    /// </summary>
    [JsonPropertyName("errors")]
    public List<string> Errors { get; set; }

    /// <summary>
    /// Ошибка выполнения проверки.
    /// </summary>
    [JsonPropertyName("error")]
    public string Error { get; set; }
}

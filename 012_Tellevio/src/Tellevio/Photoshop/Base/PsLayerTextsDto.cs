using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Тексты выбранных слоёв.
/// </summary>
public class PsLayerTextsDto
{
    /// <summary>
    /// Создать пустой список.
    /// </summary>
    public PsLayerTextsDto()
    {
        // Starts empty so a failed read that reports only "error" still leaves a non-null Layers
        // list.
        Layers = new List<PsLayerTextDto>();
    }

    /// <summary>
    /// Слои с текстом.
    /// </summary>
    [JsonPropertyName("layers")]
    public List<PsLayerTextDto> Layers { get; set; }

    /// <summary>
    /// Ошибка чтения.
    /// </summary>
    [JsonPropertyName("error")]
    public string Error { get; set; }
}

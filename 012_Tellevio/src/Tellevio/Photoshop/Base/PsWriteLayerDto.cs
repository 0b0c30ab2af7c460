using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Сценарий записи одного текстового слоя.
/// </summary>
public class PsWriteLayerDto
{
    /// <summary>
    /// Создать сценарий с пустыми параметрами по умолчанию.
    /// </summary>
    public PsWriteLayerDto()
    {
        // Pre-filled so a payload without "options" still gets options with ApplySize true; an
        // explicit JSON null replaces them.
        Options = new PsWriteOptionsDto();
        // Starts empty so serialization writes [] rather than null and loops over paragraphs need
        // no null check.
        Paragraphs = new List<PsParagraphDto>();
    }

    /// <summary>
    /// Идентификатор слоя в документе.
    /// </summary>
    [JsonPropertyName("id")]
    public long Id { get; set; }

    /// <summary>
    /// Имя слоя в Photoshop.
    /// </summary>
    [JsonPropertyName("name")]
    public string Name { get; set; }

    /// <summary>
    /// Видимость слоя в документе.
    /// </summary>
    [JsonPropertyName("visible")]
    public bool? Visible { get; set; }

    /// <summary>
    /// Тип слоя.
    /// </summary>
    [JsonPropertyName("kind")]
    public string Kind { get; set; }

    /// <summary>
    /// Параметры записи.
    /// </summary>
    [JsonPropertyName("options")]
    public PsWriteOptionsDto Options { get; set; }

    /// <summary>
    /// Абзацы по порядку.
    /// </summary>
    [JsonPropertyName("paragraphs")]
    public List<PsParagraphDto> Paragraphs { get; set; }
}

using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Результат записи одного слоя.
/// </summary>
public class PsWriteLayerResultDto
{
    /// <summary>
    /// Создать результат с пустым списком предупреждений.
    /// </summary>
    public PsWriteLayerResultDto()
    {
        // Starts empty so a layer result without "warnings" can be read or appended to without
        // null checks; an explicit JSON null still sets it to null.
        Warnings = new List<string>();
    }

    /// <summary>
    /// Идентификатор слоя.
    /// </summary>
    [JsonPropertyName("id")]
    public long Id { get; set; }

    /// <summary>
    /// Успешна ли запись слоя.
    /// </summary>
    [JsonPropertyName("ok")]
    public bool Ok { get; set; }

    /// <summary>
    /// Ошибка записи слоя, если есть.
    /// </summary>
    [JsonPropertyName("error")]
    public string Error { get; set; }

    /// <summary>
    /// Некритичные предупреждения.
    /// </summary>
    [JsonPropertyName("warnings")]
    public List<string> Warnings { get; set; }
}

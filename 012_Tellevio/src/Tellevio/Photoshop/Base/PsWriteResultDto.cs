using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Результат записи нескольких слоёв.
/// </summary>
public class PsWriteResultDto
{
    /// <summary>
    /// Создать пустой результат.
    /// </summary>
    public PsWriteResultDto()
    {
        // Starts empty so a script result carrying only "error" still gives a non-null Layers list
        // to iterate.
        Layers = new List<PsWriteLayerResultDto>();
    }

    /// <summary>
    /// Результаты по слоям.
    /// </summary>
    [JsonPropertyName("layers")]
    public List<PsWriteLayerResultDto> Layers { get; set; }

    /// <summary>
    /// Глобальная ошибка сценария.
    /// </summary>
    [JsonPropertyName("error")]
    public string Error { get; set; }
}

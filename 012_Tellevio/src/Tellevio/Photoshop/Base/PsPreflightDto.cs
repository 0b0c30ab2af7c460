using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Результат предполётной проверки.
/// </summary>
public class PsPreflightDto
{
    /// <summary>
    /// Создать пустой результат.
    /// </summary>
    public PsPreflightDto()
    {
        // Lists start empty so a result missing any of these keys still has non-null lists; the
        // counters need no setup because int defaults to zero.
        Fonts = new List<string>();
        // With the key absent, this stays empty, which looks the same as a check that found no
        // missing fonts; an explicit JSON null still sets null.
        MissingFonts = new List<string>();
        // Per-check messages go here, apart from Error, which reports the script run itself; both
        // can be empty at once.
        Errors = new List<string>();
    }

    /// <summary>
    /// Количество текстовых слоёв.
    /// </summary>
    [JsonPropertyName("textLayers")]
    public int TextLayers { get; set; }

    /// <summary>
    /// Пустые text-слои.
    /// </summary>
    [JsonPropertyName("empty")]
    public int Empty { get; set; }

    /// <summary>
    /// Скрытые text-слои.
    /// </summary>
    [JsonPropertyName("hidden")]
    public int Hidden { get; set; }

    /// <summary>
    /// Заблокированные text-слои.
    /// </summary>
    [JsonPropertyName("locked")]
    public int Locked { get; set; }

    /// <summary>
    /// Вертикальный текст.
    /// </summary>
    [JsonPropertyName("vertical")]
    public int Vertical { get; set; }

    /// <summary>
    /// Слои параграфового текста.
    /// </summary>
    [JsonPropertyName("paragraph")]
    public int Paragraph { get; set; }

    /// <summary>
    /// Слои смарт-объектов.
    /// </summary>
    [JsonPropertyName("smartObjects")]
    public int SmartObjects { get; set; }

    /// <summary>
    /// Уникальные гарнитуры.
    /// </summary>
    [JsonPropertyName("fonts")]
    public List<string> Fonts { get; set; }

    /// <summary>
    /// Отсутствующие гарнитуры.
    /// </summary>
    [JsonPropertyName("missingFonts")]
    public List<string> MissingFonts { get; set; }

    /// <summary>
    /// Ошибки проверки.
    /// </summary>
    [JsonPropertyName("errors")]
    public List<string> Errors { get; set; }

    /// <summary>
    /// Ошибка выполнения скрипта.
    /// </summary>
    [JsonPropertyName("error")]
    public string Error { get; set; }
}

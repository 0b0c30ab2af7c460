using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Фрагмент текста с атрибутами символов.
/// </summary>
public class PsRunDto
{
    /// <summary>
    /// Создать параметры по умолчанию.
    /// </summary>
    public PsRunDto() { }

    /// <summary>
    /// Текст фрагмента.
    /// </summary>
    [JsonPropertyName("text")]
    public string Text { get; set; }

    /// <summary>
    /// Имя гарнитуры PostScript.
    /// </summary>
    [JsonPropertyName("font")]
    public string Font { get; set; }

    /// <summary>
    /// Стиль начертания.
    /// </summary>
    [JsonPropertyName("fontStyle")]
    public string FontStyle { get; set; }

    /// <summary>
    /// Кегль в пунктах.
    /// </summary>
    [JsonPropertyName("size")]
    public double? Size { get; set; }

    /// <summary>
    /// Рассчитанный кегль.
    /// </summary>
    [JsonPropertyName("impliedSize")]
    public double? ImpliedSize { get; set; }

    /// <summary>
    /// Синтезировать полужирное.
    /// </summary>
    [JsonPropertyName("fauxBold")]
    public bool? FauxBold { get; set; }

    /// <summary>
    /// Синтезировать курсив.
    /// </summary>
    [JsonPropertyName("fauxItalic")]
    public bool? FauxItalic { get; set; }

    /// <summary>
    /// Подчёркивание.
    /// </summary>
    [JsonPropertyName("underline")]
    public bool? Underline { get; set; }

    /// <summary>
    /// Зачёркивание.
    /// </summary>
    [JsonPropertyName("strike")]
    public bool? Strike { get; set; }

    /// <summary>
    /// Межбуквенный интервал.
    /// </summary>
    [JsonPropertyName("tracking")]
    public double? Tracking { get; set; }

    /// <summary>
    /// Сдвиг базовой линии (пт).
    /// </summary>
    [JsonPropertyName("baselineShift")]
    public double? BaselineShift { get; set; }

    /// <summary>
    /// Горизонтальное искажение (%).
    /// </summary>
    [JsonPropertyName("hScale")]
    public double? HScale { get; set; }

    /// <summary>
    /// Вертикальное искажение (%).
    /// </summary>
    [JsonPropertyName("vScale")]
    public double? VScale { get; set; }

    /// <summary>
    /// Капитализация.
    /// </summary>
    [JsonPropertyName("caps")]
    public int? Caps { get; set; }

    /// <summary>
    /// Автоматический интерлиньяж.
    /// </summary>
    [JsonPropertyName("autoLeading")]
    public bool? AutoLeading { get; set; }

    /// <summary>
    /// Интерлиньяж в пунктах.
    /// </summary>
    [JsonPropertyName("leading")]
    public double? Leading { get; set; }

    /// <summary>
    /// Язык.
    /// </summary>
    [JsonPropertyName("language")]
    public string Language { get; set; }

    /// <summary>
    /// Цвет символов.
    /// </summary>
    [JsonPropertyName("color")]
    public double[] Color { get; set; }
}

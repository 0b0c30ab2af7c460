namespace Tellevio.CorelDraw.Export
{
  /// <summary>
  /// Спосоы устаннобаливать очередь фреймов для экспорта.
  /// </summary>
  public enum FrameSortMode
  {
    /// <summary>
    /// Фреймы будут экспорттироваться в том порядке, в котором их создали.
    /// </summary>
    Off,

    /// <summary>
    /// Фреймы будут экспорттироваться слева направо и сверху вних.
    /// </summary>
    RowsLeftToRight,

    /// <summary>
    /// Фреймы будут экспорттироваться справа налево и сверху вниз.
    /// </summary>
    RowsRightToLeft
  }
}

namespace Tellevio.CorelDraw.Export.Preflight
{

  /// <summary>
  /// Short description of Problem.
  /// </summary>
  public enum PreflightStatus
  {
    /// <summary>
    /// Explicit values keep the numbers stable if members are reordered.
    /// </summary>
    OK = 0,

    Warning = 1,

    Problem = 2
  }

}

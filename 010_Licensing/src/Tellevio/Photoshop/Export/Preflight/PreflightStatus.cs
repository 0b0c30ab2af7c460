namespace Tellevio.Photoshop.Export.Preflight
{
    /// <summary>
    /// Outcome of the preflight of one file.
    /// </summary>
    public enum PreflightStatus
    {
        OK,
        Warning,
        Problem
    }
}

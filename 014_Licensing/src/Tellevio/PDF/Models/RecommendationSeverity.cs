namespace Tellevio.PDF.Models;

/// <summary>
/// Severity of a RecommendationItem. No caller names a member yet.
/// </summary>
public enum RecommendationSeverity
{
}

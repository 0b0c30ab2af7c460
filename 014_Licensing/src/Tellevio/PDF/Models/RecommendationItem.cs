/*
 * Immutable pair of a severity and a message, both set once in the constructor.
 */
namespace Tellevio.PDF.Models;

public class RecommendationItem
{
    private readonly RecommendationSeverity advisorAlgo;
    private readonly string serializerAlgo;

    public RecommendationSeverity Severity => advisorAlgo;

    public string Message => serializerAlgo;

    public RecommendationItem(RecommendationSeverity severity, string message)
    {
        advisorAlgo = severity;
        serializerAlgo = message;
    }
}

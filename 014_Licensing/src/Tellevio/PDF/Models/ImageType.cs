namespace Tellevio.PDF.Models;

/// <summary>
/// Class of an image in a PDF: the first nine are given by PdfImageAnalysisHelper.ClassifyImage, the
/// last five are counted by PdfImageAnalysisSummary.
/// </summary>
public enum ImageType
{
    Unknown,
    SmallIcon,
    LogoOrSignature,
    NarrowBanner,
    Schematic,
    ContinuousTonePhotography,
    ScannedPage,
    BackgroundOrWatermark,
    DecorativeElement,
    Signature,
    Logo,
    ChartOrGraph,
    ScanBW,
    ScanGrayscale
}

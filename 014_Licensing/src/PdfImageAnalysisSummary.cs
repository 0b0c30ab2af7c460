/*
 * Holds the results of analysing the raster images in a PDF, and derives ratios, percentages,
 * flags and per-type counts from them. The five settable properties hold raw values. Every
 * computed property reads them again on each access, so derived values follow any later set. The
 * ImageTypes dictionary is created in the constructor and has no setter, so callers fill the same
 * instance, and any type with no entry counts as zero.
 */
using System;
using System.Collections.Generic;
using Tellevio.PDF.Models;

public class PdfImageAnalysisSummary
{
    private int m_TemplateAlgo;
    private int _AlgoAlgo;
    private int singletonAlgo;
    private double _RefAlgo;
    private double interpreterAlgo;
    private readonly Dictionary<ImageType, int> dicAlgo;

    public int TotalImages
    {
            get { return m_TemplateAlgo; }
            set { m_TemplateAlgo = value; }
        }

    public int TextLikeImages
    {
            get { return _AlgoAlgo; }
            set { _AlgoAlgo = value; }
        }

    public int UnprocessableImages
    {
            get { return singletonAlgo; }
            set { singletonAlgo = value; }
        }

    public double AvgTextProbability
    {
            get { return _RefAlgo; }
            set { _RefAlgo = value; }
        }

    public double MaxTextProbability
    {
            get { return interpreterAlgo; }
            set { interpreterAlgo = value; }
        }

    public Dictionary<ImageType, int> ImageTypes
    {
        get { return dicAlgo; }
    }

    /// <summary>
    /// Clamped at zero: with 10 total, 8 text-like and 5 unprocessable, the raw difference of -3
    /// reads as 0.
    /// </summary>
    public int NonTextImages => Math.Max(0, TotalImages - TextLikeImages - UnprocessableImages);

    /// <summary>
    /// A zero total returns 0.0 instead of dividing by zero; 3 text-like out of 12 gives 0.25.
    /// </summary>
    public double TextImageRatio => (TotalImages != 0) ? ((double)TextLikeImages / (double)TotalImages) : 0.0;

    public double NonTextImageRatio => (TotalImages != 0) ? ((double)NonTextImages / (double)TotalImages) : 0.0;

    public bool HasSuspiciousImages => TextLikeImages > 0 || UnprocessableImages > 0;

    public bool HasNoRasterImages => TotalImages == 0;

    /// <summary>
    /// The 0.8 bound is inclusive, so a maximum of exactly 0.8 counts as high confidence.
    /// </summary>
    public bool HasHighConfidenceTextImages => MaxTextProbability >= 0.8;

    /// <summary>
    /// Math.Round rounds a midpoint to even by default: 0.456 gives 46, but 0.125 gives 12.5 and
    /// then 12.
    /// </summary>
    public int AvgTextProbabilityPercent => (int)Math.Round(AvgTextProbability * 100.0);

    public int MaxTextProbabilityPercent => (int)Math.Round(MaxTextProbability * 100.0);

    public int SignatureCount => ImageTypes.GetValueOrDefault(ImageType.Signature, 0);

    public int LogoCount => ImageTypes.GetValueOrDefault(ImageType.Logo, 0);

    public int ChartCount => ImageTypes.GetValueOrDefault(ImageType.ChartOrGraph, 0);

    /// <summary>
    /// Gives the same sum as TotalScanImages below.
    /// </summary>
    public int ScanImageCount => ImageTypes.GetValueOrDefault(ImageType.ScanBW, 0) + ImageTypes.GetValueOrDefault(ImageType.ScanGrayscale, 0);

    public int ScanBWCount => ImageTypes.GetValueOrDefault(ImageType.ScanBW, 0);

    public int ScanGrayscaleCount => ImageTypes.GetValueOrDefault(ImageType.ScanGrayscale, 0);

    public int TotalScanImages => ScanBWCount + ScanGrayscaleCount;

    public PdfImageAnalysisSummary()
    {
        dicAlgo = new Dictionary<ImageType, int>();
    }
}

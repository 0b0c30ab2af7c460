/*
 * Lists PDF conformance levels with gapped values: 2, 5, 6 and 8 are unused, and only Flat lacks a
 * Description.
 */
namespace Tellevio.PDF.Models.UIValues
{
    public enum PdfConformanceLevel
    {
        /// <summary>
        /// None is 0, so an unset field of this type reads as None.
        /// </summary>
        [System.ComponentModel.Description("L10n_None")]
        None = 0,

        [System.ComponentModel.Description("L10n_PDF/A_-_Level_B_conformance")]
        Pdf_A1B = 1,

        [System.ComponentModel.Description("L10n_PDF/A-2")]
        Pdf_A2B = 3,

        [System.ComponentModel.Description("L10n_PDF/A-3")]
        Pdf_A3B = 4,

        [System.ComponentModel.Description("L10n_PDF/A-2_Standard_-_Level_U_conformance")]
        Pdf_A2U = 7,

        [System.ComponentModel.Description("L10n_PDF/A-3_-_Level_U_conformance")]
        Pdf_A3U = 9,

        [System.ComponentModel.Description("L10n_PDF/A-4")]
        Pdf_A4 = 10,

        [System.ComponentModel.Description("L10n_PDF/A-4E")]
        Pdf_A4E = 11,

        [System.ComponentModel.Description("L10n_PDF/A-4F")]
        Pdf_A4F = 12,

        /// <summary>
        /// Flat, at 13, is the highest value, has no PDF/A prefix and carries no Description key.
        /// </summary>
        Flat = 13
    }
}

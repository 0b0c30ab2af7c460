/*
 * Names PDF versions 1.0 to 1.7 and 2.0, each with a Description key. Each value is the version
 * number times 100, and no member lies between 170 and 200.
 */
namespace Tellevio.PDF.Models.UIValues
{
    public enum PDFVersion
    {
        [System.ComponentModel.Description("Localization_PDFVersion1_0")]
        Version1_0 = 100,
        [System.ComponentModel.Description("Localization_PDFVersion1_1")]
        Version1_1 = 110,
        [System.ComponentModel.Description("Localization_PDFVersion1_2")]
        Version1_2 = 120,
        [System.ComponentModel.Description("Localization_PDFVersion1_3")]
        Version1_3 = 130,
        [System.ComponentModel.Description("Localization_PDFVersion1_4")]
        Version1_4 = 140,
        [System.ComponentModel.Description("Localization_PDFVersion1_5")]
        Version1_5 = 150,
        [System.ComponentModel.Description("Localization_PDFVersion1_6")]
        Version1_6 = 160,
        [System.ComponentModel.Description("Localization_PDFVersion1_7")]
        Version1_7 = 170,
        [System.ComponentModel.Description("Localization_PDFVersion2_0")]
        Version2_0 = 200
    }
}

namespace Tellevio.PDF.Models.UIValues
{
    /// <summary>
    /// Values run 0 to 11 without gaps; the last five have no Description. PDFAnalyse is 0, so an
    /// unset field of this type reads as PDFAnalyse.
    /// </summary>
    public enum TasksSelections
    {
        [System.ComponentModel.Description("Localization_Task_PDFAnalyse")]
        PDFAnalyse = 0, 

        [System.ComponentModel.Description("Localization_Task_TextExport")]
        TextExport = 1,

        [System.ComponentModel.Description("Localization_Task_Convert2PDF")]
        Convert2PDF = 2,

        [System.ComponentModel.Description("Localization_Task_SplitPDFIntoBatches")]
        SplitPDFIntoBatches = 3,

        [System.ComponentModel.Description("Localization_Task_PDFActions")]
        PDFActions = 4,

        [System.ComponentModel.Description("Localization_Task_ConvertPDF2Images")]
        ConvertPDF2Images = 5,

        [System.ComponentModel.Description("Localization_Task_Create_Searchable_PDF")]
        Create_Searchable_PDF = 6,

        PDF2DOCXWithLayout = 7,
        PDF2DOCXviaOCR = 8,
        PDF2PDFA = 9,
        Deactivated = 10,
        PDF2PDF = 11
    }
}

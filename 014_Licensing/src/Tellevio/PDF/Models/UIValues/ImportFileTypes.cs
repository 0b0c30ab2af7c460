/*
 * Lists import file-type choices with explicit values 0 to 8. Only the first five members carry a
 * Description key.
 */
namespace Tellevio.PDF.Models.UIValues
{
    public enum ImportFileTypes
    {
        [System.ComponentModel.Description("Localization_ImportFileTypes_PDF")]
        PDF = 0,
        [System.ComponentModel.Description("Localization_ImportFileTypes_DOCX")]
        DOCX = 1,
        [System.ComponentModel.Description("Localization_ImportFileTypes_ImagesAndDocuments")]
        ImagesAndDocuments = 2,
        [System.ComponentModel.Description("Localization_ImportFileTypes_Documents")]
        Documents = 3,
        [System.ComponentModel.Description("Localization_ImportFileTypes_Images")]
        Images = 4,
        DOCXandXML = 5,
        /// <summary>
        /// NotDefined is 6, not 0, so a default-initialized value of this type is PDF, not
        /// NotDefined.
        /// </summary>
        NotDefined = 6,
        PSD = 7,
        XML = 8
    }
}

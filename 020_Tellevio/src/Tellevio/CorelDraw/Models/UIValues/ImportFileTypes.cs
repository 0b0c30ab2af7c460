/*
 * Enumerates the import file formats, each with a Description attribute that holds a localization
 * key.
 */
using System.ComponentModel;


namespace Tellevio.CorelDraw.Models.UIValues
{
    public enum ImportFileTypes
    {
        [Description("Localization_ImportFileTypes_CDR")]
        CDR,
        [Description("Localization_ImportFileTypes_DOCX")]
        DOCX,
        [Description("Localization_ImportFileTypes_XML")]
        XML,
        [Description("Localization_ImportFileTypes_DOCXandXML")]
        DOCXandXML,
        /// <summary>
        /// NotDefined is the only member without a Description, so it has no localization key.
        /// </summary>
        NotDefined
    }
}

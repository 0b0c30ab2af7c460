using System.ComponentModel;

namespace Tellevio.CorelDraw.Models.UIValues
{
    public enum ImportFileTypes
    {
        /// <summary>
        /// Members without explicit numbers count from zero in declaration order, so reordering
        /// changes stored values.
        /// </summary>
        [Description("Localization_ImportFileTypes_CDR")]
        CDR,
        [Description("Localization_ImportFileTypes_DOCX")]
        DOCX,
        [Description("Localization_ImportFileTypes_XML")]
        XML,
        [Description("Localization_ImportFileTypes_DOCXandXML")]
        DOCXandXML,
        /// <summary>
        /// Without a Description, this member has no localization key to display.
        /// </summary>
        NotDefined
    }
}

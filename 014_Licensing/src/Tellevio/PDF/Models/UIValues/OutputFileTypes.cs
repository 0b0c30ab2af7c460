/*
 * Lists output file types 0 to 2; none has a Description.
 */
namespace Tellevio.PDF.Models.UIValues
{
    public enum OutputFileTypes
    {
        DOCX = 0,
        DOCXandXML = 1,
        NotDefined = 2

    }
}

/*
 * Import source types with localization keys; the default value 0 is PSD.
 */
using System.ComponentModel;

namespace Tellevio.Photoshop.Models.UIValues
{
	public enum ImportFileTypes
	{
		[Description("Localization_ImportFileTypes_PSD")]
		PSD = 0,
		[Description("Localization_ImportFileTypes_DOCX")]
		DOCX = 1,
		[Description("Localization_ImportFileTypes_XML")]
		XML = 2,
		[Description("Localization_ImportFileTypes_DOCXandXML")]
		DOCXandXML = 3,
		/// <summary>
		/// Has no Description, so it has no localization key.
		/// </summary>
		NotDefined = 4
	}
}

/*
 * PostScript levels for EPS saving; each value is the level itself, so aiLevel3 casts to 3.
 */
using System.ComponentModel;

namespace Tellevio.Photoshop.Models.UIValues
{
	public enum EPSAdobePostScriptOptions
	{
		[Description("Localize_EPSSaveOptions_PostScriptLevel2")]
		aiLevel2 = 2,  //"Level 2"
		[Description("Localize_EPSSaveOptions_PostScriptLevel3")]
		aiLevel3 = 3,  //"Level 3"
	}
}

/*
 * Overprint choices for EPS saving, numbered from 1, so the default value 0 matches neither
 * member.
 */
using System.ComponentModel;

namespace Tellevio.Photoshop.Models.UIValues
{
	public enum EPSOverprintOptions
	{
		[Description("Localize_EPSSaveOptions_PreservePDFOverprint")]
		aiPreservePDFOverprint = 1,  //"Preserve PDF Overprint"
		[Description("Localize_EPSSaveOptions_DiscardPDFOverprint")]
		aiDiscardPDFOverprint = 2,  //"Discard PDF Overprint"
	}
}

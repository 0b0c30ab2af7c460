using System.ComponentModel;

namespace Tellevio.Photoshop.Models.UIValues
{
	/// <summary>
	/// Values run 1 to 4 with no member at 0, so an uninitialised field holds no named option.
	/// </summary>
	public enum EPSPreviewOptions
	{
		[Description("Localize_EPSSaveOptions_NoPreview")]
		aiNoPreview = 1,  //"No Preview"
		[Description("Localize_EPSSaveOptions_BlackWhiteTIFF")]
		aiBWTIFF = 2,     //" Black And White TIFF (1 bit/pixel)"
		[Description("Localize_EPSSaveOptions_ColorTIFFTransparent")]
		aiTransparentColorTIFF = 3,  //"Transparent Color TIFF"
		[Description("Localize_EPSSaveOptions_ColorTIFF")]
		aiColorTIFF = 4,   //"Color TIFF (8 bits/pixel)"
	}
}

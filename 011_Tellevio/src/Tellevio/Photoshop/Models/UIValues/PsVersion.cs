using System.ComponentModel;

namespace Tellevio.Photoshop.Models.UIValues
{
	/// <summary>
	/// The values 150 and 160 are kept as they stand, not as ordinals.
	/// </summary>
	public enum PsVersion
	{
		/// <summary>
		/// The list shows the editor versions below.
		/// </summary>
		[Description("Localization_AdobePhotoshop2021")]
		Photoshop2021 = 150,

		[Description("Localization_AdobePhotoshop2022")]
		Photoshop2022 = 160,

		[Description("Localization_AdobePhotoshopVersion210")]
		PhotoshopVersion210 = 210
	}
}

/*
 * Illustrator version choices for EPS saving, with the same members, values and Description
 * localization keys as AISaveOptions, so both lists resolve to the same keys and an explicit cast
 * maps a member of one onto its namesake in the other.
 */
using System.ComponentModel;

namespace Tellevio.Photoshop.Models.UIValues
{
	/// <summary>
	/// Default 0 matches no member, since values run from 24 down to 3 with gaps.
	/// </summary>
	public enum EPSSaveOptions
	{
		[Description("Localize_AISaveOptions_IllustratorCC2020")]
		aiIllustrator24 = 24,   // "Illustrator CC 2020"
		[Description("Localize_AISaveOptions_IllustratorCC2019")]
		aiIllustrator19 = 19,   // "Illustrator CC 2019"
		[Description("Localize_AISaveOptions_IllustratorCS6")]
		aiIllustrator17 = 17,   // "Illustrator CS6"
		[Description("Localize_AISaveOptions_IllustratorCS5")]
		aiIllustrator16 = 16,   // "Illustrator CS5"
		[Description("Localize_AISaveOptions_IllustratorCS4")]
		aiIllustrator15 = 15,   // "Illustrator CS4"
		[Description("Localize_AISaveOptions_IllustratorCS3")]
		aiIllustrator14 = 14,   // "Illustrator CS3"
		[Description("Localize_AISaveOptions_IllustratorCS2")]
		aiIllustrator13 = 13,   // "Illustrator CS2"
		[Description("Localize_AISaveOptions_IllustratorCS")]
		aiIllustrator12 = 12,   // "Illustrator CS"
		[Description("Localize_AISaveOptions_Illustrator10")]
		aiIllustrator11 = 11,   // "Illustrator 10"
		[Description("Localize_AISaveOptions_Illustrator9")]
		aiIllustrator10 = 10,   // "Illustrator 9"
		[Description("Localize_AISaveOptions_Illustrator8")]
		aiIllustrator9 = 9,     // "Illustrator 8"
		/// <summary>
		/// aiIllustrator8 carries the Illustrator3 key, so the member number and the key's version
		/// do not line up here.
		/// </summary>
		[Description("Localize_AISaveOptions_Illustrator3")]
		aiIllustrator8 = 8,     // "Illustrator 3"
		[Description("Localize_AISaveOptions_Illustrator3Jap")]
		aiJapaneseVersion3 = 3, // "Japanese version 3"
	}
}

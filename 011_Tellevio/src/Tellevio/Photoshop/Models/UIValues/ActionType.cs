/*
 * Two layer actions with localization keys; the default value 0 is RenameLayer.
 */
using System.ComponentModel;

namespace Tellevio.Photoshop.Models.UIValues
{
	public enum ActionType
	{
		[Description("Localization_Rename_Layer")]
		RenameLayer = 0,

		[Description("Localization_Delete_Layer")]
		DeleteLayer = 1
	}
}

/*
 * Defines two layer actions, each tagged through a Description attribute with a localization key
 * string.
 */
using System.ComponentModel;

namespace Tellevio.CorelDraw.Models.UIValues
{
    public enum ActionType
    {
        [Description("Localization_Rename_Layer")]
        RenameLayer,
        [Description("Localization_Delete_Layer")]
        DeleteLayer
    }
}

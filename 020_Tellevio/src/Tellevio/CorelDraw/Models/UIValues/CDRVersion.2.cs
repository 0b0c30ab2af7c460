using System.ComponentModel;

namespace Tellevio.CorelDraw.Models.UIValues
{
    /// <summary>
    /// The member's number is set explicitly to 24, not left to ordinal order.
    /// </summary>
    public enum CDRVersion
    {
        [Description("Localization_App2023")]
        CorelDraw2023 = 24
    }
}

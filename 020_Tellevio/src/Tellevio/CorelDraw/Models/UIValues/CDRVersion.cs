/*
 * Lists selectable CorelDRAW versions, each with a Description attribute that holds a localization
 * key.
 */
using System.ComponentModel;


namespace Tellevio.CorelDraw.Models.UIValues
{
    public enum CDRVersion
    {
        [Description("Localization_AppX6")]
        X6 = 16,
        [Description("Localization_App2023")]
        CorelDraw2023 = 24,
        [Description("Localization_App2024")]
        CorelDraw2024 = 25,
        [Description("Localization_App2025")]
        CorelDraw2025 = 26,
        [Description("Localization_App2026")]
        CorelDraw2026 = 27
    }
}

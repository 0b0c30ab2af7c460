using System.ComponentModel;

namespace Tellevio.CorelDraw.Models.UIValues
{
    public enum TasksSelections
    {
        /// <summary>
        /// Each Description is a localization key rather than literal display text.
        /// </summary>
        [Description("Localization_TextExportTaskSelection")]
        TextExport,
        [Description("Localization_TextImportTaskSelection")]
        TextImport
    }
}

/*
 * Lists the two selectable tasks, each tagged with a Description localization key.
 */
using System.ComponentModel;


namespace Tellevio.CorelDraw.Models.UIValues
{
    public enum TasksSelections
    {
        [Description("Localization_TextExportTaskSelection")]
        TextExport,
        [Description("Localization_TextImportTaskSelection")]
        TextImport
    }
}

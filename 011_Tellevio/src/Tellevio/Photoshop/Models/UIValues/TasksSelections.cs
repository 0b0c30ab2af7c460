/*
 * Four tasks a user can pick, numbered 0 to 3 with localization keys in Description; the default
 * value 0 is TextExport.
 */
using System.ComponentModel;

namespace Tellevio.Photoshop.Models.UIValues
{
	public enum TasksSelections
	{
		[Description("Localization_TextExportTaskSelection")]
		TextExport = 0,

		[Description("Localization_TextImportTaskSelection")]
		TextImport = 1,

		[Description("Localization_MergeForDeeplTranslateTaskSelection")]
		MergeForDeeplTranslate = 2,

		[Description("Localization_SplitAfterDeeplTranslateTaskSelection")]
		SplitAfterDeeplTranslate = 3
	}
}

using System;
using System.IO;
using System.Linq;
using Tellevio.CorelDraw.Settings;

namespace Tellevio.CorelDraw.Base
{
    public static class HelpersGeneral
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(HelpersGeneral));

        /// <summary>
        /// With the sub-folder setting on, copies the file into each active language folder under the
        /// input folder, overwriting an older copy. A failed copy is logged and the others go on.
        /// </summary>
        public static void SaveinSubDirectories(string filename)
        {
            if (!SettingsContainer.Instance.SaveSettingsCreateSubFolders)
            {
                return;
            }
            foreach (LanguageFoldersforGrid languageFolder in SettingsContainer.Instance.LanguageFolders.Where(folder => folder.ActivateFolder))
            {
                string folder = Path.Combine(SettingsContainer.Instance.InputFolder, languageFolder.LanguageFolders);
                try
                {
                    Directory.CreateDirectory(folder);
                    File.Copy(filename, Path.Combine(folder, Path.GetFileName(filename)), true);
                }
                catch (Exception ex)
                {
                    Log.Error("Could not copy file to subdirectory: " + folder + " - " + ex.Message);
                }
            }
        }
    }
}

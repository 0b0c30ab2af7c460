/*
 * Copies a file into a target directory, creating the directory if needed, and writes the outcome
 * to a report. When subfolder saving is enabled, it repeats that copy for each active language
 * folder under the input folder. CopyFile catches any exception and returns false instead of
 * throwing.
 */
using System;
using System.Linq;
using Tellevio.Photoshop.Models;
using System.IO;
using System.Reflection;
using Tellevio.Photoshop.Language;

namespace Tellevio.Photoshop.Base
{
    public static class HelpersGeneral
    {

       private static readonly log4net.ILog m_TestsItem = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static bool CopyFile(string filePathComplete, string newPath, bool overwrite)
        {
             Tellevio.Base.MSWord.Reporting reporting = new Tellevio.Base.MSWord.Reporting();

            try
            {
                
                // Only the file name is kept, so the copy has the same name inside newPath.
                string name = Path.GetFileName(filePathComplete);

                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }

                // If overwrite is false and the destination exists, this throws, and the file is
                // reported as not copied.
                File.Copy(filePathComplete, Path.Combine(newPath, name), overwrite);
                reporting.AddText(Tellevio.Base.MSWord.Reporting.reportPath, string.Format(Environment.NewLine + "---> " + Language.Resources.HelpersGeneral_CopySubdirectory, name)+ Path.Combine(newPath, name) + Environment.NewLine);

                return true;

            }
            catch (Exception)
            {
                reporting.AddText(Tellevio.Base.MSWord.Reporting.reportPath, Environment.NewLine + Language.Resources.HelpersGeneral_NotCopySubdirectory+ Path.Combine(newPath, Path.GetFileName(filePathComplete))+ Environment.NewLine);
                // The failure is both logged and appended to the report.
                m_TestsItem.Error("Could not copy file to subdirectory: " + Path.Combine(newPath, Path.GetFileName(filePathComplete)));
                return false;
            }


        }


        public static void SaveinSubDirectories(string filename)
        {
            if (Settings.SettingsContainer.Instance.SaveSettingsCreateSubFolders)
            {
                foreach (var languageFolder in Settings.SettingsContainer.Instance.LanguageFolders.Where(ac=>ac.ActivateFolder==true).ToList())
                {
                    // The result is ignored, so a failed copy does not stop the remaining folders.
                    HelpersGeneral.CopyFile(filename, System.IO.Path.Combine(Settings.SettingsContainer.Instance.InputFolder, languageFolder.LanguageFolders.ToString()), true);
                }
            }
        }
    }
}

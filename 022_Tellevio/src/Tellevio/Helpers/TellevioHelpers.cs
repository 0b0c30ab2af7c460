using System;
using System.IO;

namespace Tellevio.Helpers
{
    /// <summary>
    /// Helpers of both programs' windows: file names typed by the user, and the licence file that
    /// the activation page copies into the common application data.
    /// </summary>
    public static class TellevioHelpers
    {
        /// <summary>
        /// Replaces each character that the system allows in no file name with '_'.
        /// </summary>
        public static string ReplaceInvalidCharsOfFilname(string text)
        {
            return string.Join("_", text.Split(Path.GetInvalidFileNameChars()));
        }

        /// <summary>
        /// Copies the file to the target path, making its folder first; false when the copy fails.
        /// </summary>
        public static bool CopyFile2ComAppData(string sourceFile, string targetFile, bool overwrite)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
                File.Copy(sourceFile, targetFile, overwrite);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

using System;
using System.Windows;
using Microsoft.Win32;

// The same file builds both programs' picker; PHOTOSHOP picks the Photoshop namespace.
#if PHOTOSHOP
namespace Tellevio.Photoshop.UI.Helper
#else
namespace Tellevio.CorelDraw.UI.Helper
#endif
{
    /// <summary>
    /// Folder dialog that opens at InputPath and holds the chosen folder in ResultPath.
    /// </summary>
    public class FolderPicker
    {
        public string InputPath { get; set; }

        public string ResultPath { get; private set; }

        /// <summary>
        /// True when a folder was chosen; null when the dialog failed and throwOnError is false.
        /// </summary>
        public bool? ShowDialog(Window owner, bool throwOnError = false)
        {
            var dialog = new OpenFolderDialog { InitialDirectory = InputPath };
            try
            {
                var result = dialog.ShowDialog(owner);
                if (result == true)
                    ResultPath = dialog.FolderName;
                return result;
            }
            catch (Exception) when (!throwOnError)
            {
                return null;
            }
        }
    }
}

using System;
using System.IO;

using Tellevio.Base.Settings;

namespace Tellevio.PDF.Settings
{
    /// <summary>
    /// User settings for OCR language packages that can be used in the GUI Preferences
    /// </summary>
    [Serializable]
    public class OCRLanguagePackagesforGriD : SettingsContainerBase
    {
        private bool activateFolderOCR;
        private string ocrLanguageName;
        private bool deleteEntryOCR;


        /// <summary>
        /// Exception List True or False OCR Language Packages
        /// </summary>
        public bool ActivateFolderOCR
        {

            get { return activateFolderOCR; }
            set { if (activateFolderOCR!=value) { activateFolderOCR = value; OnPropertyChanged("ActivateFolderOCR"); } }
        }

        /// <summary>
        /// Installed tessdata file name for Combo Selection
        /// </summary>
        public string OCRLanguageName
        {
            get { return ocrLanguageName; }
            // Also raises OCRLanguageDisplayName, which is derived from this name and has no
            // setter; without it the shown name would keep the old value.
            set { if (ocrLanguageName != value) { ocrLanguageName = value; OnPropertyChanged("OCRLanguageName"); OnPropertyChanged("OCRLanguageDisplayName"); } }
        }

        public string OCRLanguageDisplayName
        {
            get
            {
                // Null, empty or whitespace names show as empty text rather than null.
                if (string.IsNullOrWhiteSpace(OCRLanguageName))
                {
                    return string.Empty;
                }

                try
                {
                    // Drops any folder part and only the last extension, e.g. "eng.traineddata"
                    // gives "eng" and "a.b.traineddata" gives "a.b".
                    return Path.GetFileNameWithoutExtension(OCRLanguageName);
                }
                catch
                {
                    return OCRLanguageName;
                }
            }
        }

        /// <summary>
        /// Delete entry True or False OCR Language Packages
        /// </summary>
        public bool DeleteEntryOCR
        {
            get { return deleteEntryOCR; }
            set {if (deleteEntryOCR!=value) {deleteEntryOCR=value; OnPropertyChanged("DeleteEntryOCR"); } }
        }
    }
}

using System;
using System.Collections.Generic;

namespace Tellevio.PDF.Settings
{
    /// <summary>
    /// User settings for languages that can be used in the GUI languagefile Grid
    /// </summary>
    [Serializable]
    public class LanguageFoldersforGrid
    {
        /// <summary>
        /// Unlike the OCR package row, these setters raise no change notification, so values
        /// changed from code are not reported to a bound grid.
        /// </summary>
        private bool activateFolder;
        private string languageFolders;
        private bool deleteFolder;


        /// <summary>
        /// Exception List True or False Language Folders
        /// </summary>
        public bool ActivateFolder
        {

            get { return activateFolder; }
            set { activateFolder = value; }
        }

        /// <summary>
        /// Language folder name
        /// </summary>
        public string LanguageFolders
        {
            get { return languageFolders; }
            set { languageFolders = value; }
        }

        public bool DeleteFolder
        {
            get { return deleteFolder; }
            set { deleteFolder = value; }
        }
    }
}

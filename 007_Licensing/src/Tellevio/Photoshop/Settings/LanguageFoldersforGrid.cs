/*
 * A plain serializable row holding a language folder name and two flags. It raises no change
 * notifications, so views bound to a row are not told when code changes its values.
 */
namespace Tellevio.Photoshop.Settings {
    [System.SerializableAttribute()]
    public class LanguageFoldersforGrid {
        
        private bool _activateFolder;
        
        /// <summary>
        /// There is no constructor, so this is null until assigned, and both flags start false.
        /// </summary>
        private string _languageFolders;
        
        private bool _deleteFolder;

        public bool ActivateFolder
        {
            get
            {
                return this._activateFolder;
            }
            set
            {
                this._activateFolder = value;
            }
        }

        public string LanguageFolders
        {
            get
            {
                return this._languageFolders;
            }
            set
            {
                this._languageFolders = value;
            }
        }

        public bool DeleteFolder
        {
            get
            {
                return this._deleteFolder;
            }
            set
            {
                this._deleteFolder = value;
            }
        }
    }
}

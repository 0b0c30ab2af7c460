/*
 * Models one font-replacement rule: a font name to search for, the font to put in its place, and a
 * switch that turns the rule on or off. Every setter stores its value and then raises
 * PropertyChanged with the property's name, so bound views follow each change.
 */
namespace Tellevio.Photoshop.Settings {
    [System.SerializableAttribute()]
    public class FontMappingEntry : System.ComponentModel.INotifyPropertyChanged {
        
        private bool _enabled;
        
        private string _searchFont;
        
        private string _replaceFont;

        public bool Enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {
                this._enabled = value;
                // There is no equality check, so assigning the same value again still raises
                // PropertyChanged; the other two setters behave the same way.
                OnPropertyChanged(nameof(Enabled));
            }
        }

        public string SearchFont
        {
            get
            {
                return this._searchFont;
            }
            set
            {
                this._searchFont = value;
                OnPropertyChanged(nameof(SearchFont));
            }
        }

        public string ReplaceFont
        {
            get
            {
                return this._replaceFont;
            }
            set
            {
                this._replaceFont = value;
                OnPropertyChanged(nameof(ReplaceFont));
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// A new entry starts enabled, with both font names set to empty strings, so they read as
        /// empty rather than null until assigned; the setters themselves accept null.
        /// </summary>
        public FontMappingEntry() {
            _enabled = true;
            _searchFont = string.Empty;
            _replaceFont = string.Empty;
        }
    }
}
